/*
 * Editor panel for the selected unit, which Show and Hide swap with the level UI. Show displays
 * the guide ID field and OK button only for guide units, prefilled with the current ID. Clear
 * resets the unit to none, and OK stores the typed ID. Each action returns through
 * LevelEditor.ShowUnitDisplay, which calls Hide.
 */
using UnityEngine;

public class UnitSelector : MonoBehaviour {
	public GameObject selectorUI;
	public GameObject LevelUI;

	public UIInput guideText;
	public GameObject ok;

	// Use this for initialization
	void Start () {
	}

	public void OnClickClear() {
		LevelEditor.selUnit.unitInfo.entityType = EntityType.none;
		LevelEditor.selUnit.unitInfo.boxType = BoxType.none;
		LevelEditor.selUnit.unitInfo.propType = PropType.none;
		LevelEditor.selUnit.UpdateImage();

		LevelEditor.instance.ShowUnitDisplay();
	}

	public void OnClickCancel() {
		LevelEditor.instance.ShowUnitDisplay();
	}

	public void OnClickOK() {
		// int.Parse throws on empty or non-numeric text, and then the panel stays open.
		LevelEditor.selUnit.unitInfo.guideID = int.Parse(guideText.value);
		LevelEditor.instance.ShowUnitDisplay();
	}

	public void Show() {
		selectorUI.SetActive(true);
		this.gameObject.SetActive(true);
		LevelUI.SetActive(false);

		if(LevelEditor.selUnit != null
			&& LevelEditor.selUnit.unitInfo.entityType == EntityType.guide) {
			guideText.value = LevelEditor.selUnit.unitInfo.guideID.ToString();
			guideText.gameObject.SetActive(true);
			ok.gameObject.SetActive(true);
		} else {
			guideText.gameObject.SetActive(false);
			ok.gameObject.SetActive(false);
		}
	}

	public void Hide() {
		selectorUI.SetActive(false);
		guideText.gameObject.SetActive(false);
		ok.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
		LevelUI.SetActive(true);
	}
}
