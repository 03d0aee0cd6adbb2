/*
 * Palette entry in the editor's selector: a click copies its three types into
 * LevelEditor.selUnit's info, redraws that unit and returns to the grid view.
 */
using UnityEngine;

public class UnitCell : MonoBehaviour {
	public EntityType entityType;
	public BoxType boxType;
	public PropType propType;

	void Start () {
	}
	
	void Update () {
	}

	void OnMouseDown() {
		LevelUnit unit = LevelEditor.selUnit;
		if(unit != null) {
			unit.unitInfo.entityType = entityType;
			unit.unitInfo.boxType = boxType;
			unit.unitInfo.propType = propType;
			unit.UpdateImage();
			LevelEditor.instance.ShowUnitDisplay();
		}
	}

	void OnMouseEnter() {

	}

	void OnMouseExit() {
	}
}
