/*
 * Hides the options panel at start and shows it when clicked.
 */
using UnityEngine;

public class UIShowOption : MonoBehaviour {

	public GameObject optionRoot;
	
	void Start ()
	{
		optionRoot.SetActive(false);
	}
	
	void OnClick ()
	{
		optionRoot.SetActive(true);
	}
}
