using UnityEngine;

public class UIBackground : MonoBehaviour
{
    /// <summary>
    /// Public so Unity serializes it and the Inspector can assign it.
    /// </summary>
    public GameObject clouds;

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
