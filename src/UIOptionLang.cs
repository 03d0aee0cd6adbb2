using UnityEngine;

/// <summary>
/// Has no behaviour; it only lives on its object as a component.
/// </summary>
public class UIOptionLang : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
