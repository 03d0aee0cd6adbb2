/*
 * Shows the level heading. In guide levels it shows a guide text. Otherwise it shows the level
 * number between two text sprites. The display refreshes in Start and when OnGameStart is called.
 */
using UnityEngine;

public class UIGameLevel : MonoBehaviour {

	public UILabel levelNum;
	public UISprite textD;
	public UISprite textG;
	public UISprite guideText;

	void OnGameStart () {
		UpdateUI ();
	}

	// Use this for initialization
	void Start () {
		UpdateUI ();
	}

	public void UpdateUI ()
	{
		if (GameLogic.isGuideLevel) {
			levelNum.gameObject.SetActive (false);
			textD.gameObject.SetActive (false);
			textG.gameObject.SetActive (false);
			guideText.gameObject.SetActive (true);
		} else {

			levelNum.gameObject.SetActive (true);
			textD.gameObject.SetActive (true);
			textG.gameObject.SetActive (true);
			guideText.gameObject.SetActive (false);

			levelNum.text = "" + GameLogic.levelID;
			// Both sprites sit at the same distance from the centre: half of the textD width plus
			// the printed number width. A width of 40 and a number of 20 place them at -30 and
			// +30.
			float pos = (textD.width + levelNum.printedSize.x) / 2;
			textD.transform.localPosition = new Vector3 (-pos, 0);
			textG.transform.localPosition = new Vector3 (pos, 0);
		}
	}
}
