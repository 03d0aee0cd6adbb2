/*
 * Drives one button in the level-select grid. UpdateUI picks the label, background, lock icon and
 * stars from levelID, GameData.unlockLevelID and starCount. A click passes levelID on to the
 * selector.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCell : MonoBehaviour
{
	public UILabel LevelNum1;
	public UILabel LevelNum2;
	public UISprite text;
	public UISprite bg;
	public UISprite locker;
	public List<GameObject> starList;
	public UILevelSelector levelSelector;
	public int starCount = 0;

	public int levelID = 1;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void UpdateUI ()
	{
		// Level 0 shows the text sprite instead of a number and never shows the lock.
		if (levelID == 0) {
			LevelNum1.gameObject.SetActive (false);
			LevelNum2.gameObject.SetActive (false);
			text.gameObject.SetActive (true);
			bg.spriteName = "SelectLevelBG1";
			locker.gameObject.SetActive (false);
		} else {
			LevelNum1.text = string.Empty + levelID;
			LevelNum1.MakePixelPerfect ();

			LevelNum2.text = string.Empty + levelID;
			LevelNum2.MakePixelPerfect ();

			text.gameObject.SetActive (false);
			// Levels up to and including the unlocked ID use label 1 and the first background.
			// Later levels use label 2, the second background and the lock. With unlockLevelID 5,
			// level 5 is open and level 6 is locked.
			if (levelID <= GameData.unlockLevelID) {
				LevelNum1.gameObject.SetActive (true);
				LevelNum2.gameObject.SetActive (false);
				bg.spriteName = "SelectLevelBG1";
				locker.gameObject.SetActive (false);
			} else {
				LevelNum1.gameObject.SetActive (false);
				LevelNum2.gameObject.SetActive (true);
				bg.spriteName = "SelectLevelBG2";
				locker.gameObject.SetActive (true);
			}
		}

		// Only the element at index starCount is shown, starting from index 1. With starCount 0,
		// every element from 1 up is hidden.
		for (int i=1; i<starList.Count; i++) {
			if (starCount == i) {
				starList [i].SetActive (true);
			} else {
				starList [i].SetActive (false);
			}
		}


	}

	void OnClick ()
	{
		levelSelector.SelectLevel (levelID);
	}
}
