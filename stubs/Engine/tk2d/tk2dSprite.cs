// Stand-in for tk2d (2D Toolkit sprites and text): tk2dSprite keeps the sprite name it was set to, tk2dTextMesh its text.
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	public Color color = Color.white;
	public bool FlipX;
	string current;

	// Host-facing: the last name set.
	public string spriteName {
		get { return current; }
	}

	public void SetSprite(string name) {
		current = name;
	}
}

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";

	// Nothing is drawn, so the text shows as soon as it is set.
	public void Commit() {
	}
}
