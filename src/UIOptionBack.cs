using UnityEngine;

/// <summary>
/// Closes the options panel when its object is clicked.
/// </summary>
public class UIOptionBack : MonoBehaviour
{
	public GameObject optionRoot;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick () {
		optionRoot.SetActive(false);
	}
}
