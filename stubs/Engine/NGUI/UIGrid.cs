// Stand-in for NGUI (UI grid): lays out the active children of its transform in a row, cellWidth apart.
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;
	public bool repositionNow;

	void Update() {
		if(repositionNow) {
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition() {
		int n = 0;
		for(int i=0; i<transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if(!t.gameObject.activeSelf) {
				continue;
			}
			t.localPosition = new Vector3(n * cellWidth, 0, t.localPosition.z);
			++n;
		}
	}
}
