/*
 * Runs the assigned onStop delegate when this object receives an OnClick message.
 */
using UnityEngine;

public class UIGuideText : MonoBehaviour {

    public EventDelegate onStop;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        
    }

    void OnClick()
    {
        onStop.Execute();
    }
}
