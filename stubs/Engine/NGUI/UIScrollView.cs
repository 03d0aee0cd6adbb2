// Stand-in for NGUI (scrolling): UIScrollView, moved by the host's Drag, and the clipping UIPanel on its object.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	public delegate void OnDragNotification();

	public OnDragNotification onDragStarted;
	public OnDragNotification onStoppedMoving;

	bool started;
	Vector3 startPos;

	void Awake() {
		Remember();
	}

	void Remember() {
		if(!started) {
			started = true;
			startPos = transform.localPosition;
		}
	}

	public void ResetPosition() {
		Remember();
		transform.localPosition = startPos;
		UIPanel panel = GetComponent<UIPanel>();
		if(panel != null) {
			panel.clipOffset = new Vector2(0, 0);
		}
	}

	// Host entry: a drag of dx pixels, then the release.
	public void Drag(float dx) {
		Remember();
		if(onDragStarted != null) {
			onDragStarted();
		}
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x + dx, p.y, p.z);
		UIPanel panel = GetComponent<UIPanel>();
		if(panel != null) {
			panel.clipOffset = new Vector2(panel.clipOffset.x - dx, panel.clipOffset.y);
		}
		if(onStoppedMoving != null) {
			onStoppedMoving();
		}
	}
}

public class UIPanel : MonoBehaviour {
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;

	public Vector4 finalClipRegion {
		get {
			Vector4 r = baseClipRegion;
			return new Vector4(r.x + clipOffset.x, r.y + clipOffset.y, r.z, r.w);
		}
	}
}
