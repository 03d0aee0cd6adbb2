// Stand-in for NGUI (UI button): runs its onClick delegates on the OnClick message while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.gray;
	public Color disabledColor = Color.gray;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() {
		if(isEnabled) {
			EventDelegate.Execute(onClick);
		}
	}
}
