// Stand-in for NGUI (UI widgets): UIWidget, the base with a width, and its UILabel and UISprite.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public int width = 100;

	// Puts the widget on whole pixels.
	public virtual void MakePixelPerfect() {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}

	// The stand-in has no anchors: nothing to follow.
	public void ResetAndUpdateAnchors() {
	}
}

public class UILabel : UIWidget {
	// Placeholder font: every character is one square cell of this many pixels.
	const int charSize = 20;

	public string text = "";

	public Vector2 printedSize {
		get { return new Vector2((text == null ? 0 : text.Length) * charSize, charSize); }
	}

	// Also fits the width to the printed text.
	public override void MakePixelPerfect() {
		base.MakePixelPerfect();
		width = (int)printedSize.x;
	}
}

public class UISprite : UIWidget {
	public string spriteName;
	float fill = 1f;

	public float fillAmount {
		get { return fill; }
		set { fill = System.Math.Clamp(value, 0f, 1f); }
	}
}
