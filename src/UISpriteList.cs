using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A group of sprites shown together, such as one row of stars on the pass-level screen.
/// </summary>
public class UISpriteList : MonoBehaviour {

	public List<UISprite> spriteList;
}
