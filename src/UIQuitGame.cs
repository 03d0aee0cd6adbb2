/*
 * When no popup is open, the back key opens the shared message box to confirm quitting; OK quits
 * the app and Cancel does nothing.
 */
using UnityEngine;

public class UIQuitGame : MonoBehaviour {
	public UIMsgBox msgBox;

	void Start () {
	}
	
	void Update () {
		UISceneManager smgr = UISceneManager.GetInstance();
		if(smgr.HasShowPopup()) {
			return;
		}

		if(UIUtils.IsBackKey()) {
			UISceneManager.GetInstance().ClosePopupList();
			msgBox.title = "TextTCYX";
			msgBox.msg = "您真的要退出游戏吗？";
			msgBox.ok = OnClickOK;
			msgBox.cancel = OnClickCancel;
			msgBox.Show2();
		}
	}

	public void OnClickOK() {
		Application.Quit();
	}

	public void OnClickCancel() {
	}
}
