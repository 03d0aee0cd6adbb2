// Stand-in for NGUI (UI inputs): UISlider, a 0..1 value running onChange when it changes, and UIInput, a text field.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour {
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float current = 1f;

	public float value {
		get { return current; }
		set {
			float v = System.Math.Clamp(value, 0f, 1f);
			if(v == current) {
				return;
			}
			current = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIInput : MonoBehaviour {
	public string value = "";
}
