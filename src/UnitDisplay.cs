using UnityEngine;

/// <summary>
/// Component with no logic of its own.
/// </summary>
public class UnitDisplay : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
