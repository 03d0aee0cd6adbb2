using UnityEngine;

/// <summary>
/// The wall view of a column; UIEntityGroup.ShowEntity hands it the cell's shared info.
/// </summary>
public class UIWall : MonoBehaviour {

	public UIEntityInfo entityInfo;
}
