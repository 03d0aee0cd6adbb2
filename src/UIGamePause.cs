/*
 * Handles the pause popup buttons. Resume closes the popup list. Select-level and option close it,
 * then open the level selector or the options panel of the UILevelManager found in Start. Back
 * loads the editor scene in test mode and the main scene otherwise.
 */
using UnityEngine;

public class UIGamePause : MonoBehaviour
{

	UILevelManager levelManager;

	public UIButton selectLevel;

	// Use this for initialization
	void Start ()
	{
		levelManager = UISceneManager.FindObject ("UILevelManager") as UILevelManager;
		// The level-select button is enabled only in stage mode.
		if (GameLogic.gameMode == GameMode.stage) {
			selectLevel.isEnabled = true;
		} else {
			selectLevel.isEnabled = false;
		}
	}

	public void OnClickResume ()
	{
		UISceneManager.GetInstance ().ClosePopupList ();
	}

	public void OnClickSelectPass ()
	{
		UISceneManager.GetInstance ().ClosePopupList ();
		levelManager.levelSelector.Show ();
	}

	public void OnClickOption ()
	{
		UISceneManager.GetInstance ().ClosePopupList ();
		levelManager.gameOption.gameObject.SetActive (true);
	}

	public void OnClickBack ()
	{
		if (GameLogic.isTestMode) {
			Application.LoadLevel ("LevelEditor");
		} else {
			Application.LoadLevel ("Main");
		}
	}
}
