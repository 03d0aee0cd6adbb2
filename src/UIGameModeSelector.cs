/*
 * Mode-select popup that sets GameLogic.gameMode and loads the Play scene. Challenge mode is gated
 * by GameData.challengeModeEnabled: while locked, its button is drawn black. Clicking it then
 * hides this popup and opens the shared two-button UIMsgBox. OK unlocks, saves and starts
 * challenge mode; Cancel reopens this popup. The back key hides the popup.
 */
using UnityEngine;

public class UIGameModeSelector : MonoBehaviour {
	public UIButton stageMode;
	public UIButton challengeMode;
	public UIButton eliminateMode;
	public UIButton versusMode;
	public UISprite stageText;

	// Use this for initialization
	void Start () {
		if(!GameData.challengeModeEnabled) {
			// All four state colours are set, so the locked button looks the same in every state.
			challengeMode.disabledColor = Color.black;
			challengeMode.hover = Color.black;
			challengeMode.pressed = Color.black;
			challengeMode.defaultColor = Color.black;
		}

		eliminateMode.isEnabled = false;
		versusMode.isEnabled = false;

		stageText.spriteName = "TextCGMS";
		stageText.MakePixelPerfect();
	}
	
	// Update is called once per frame
	void Update () {
		if(UIUtils.IsBackKey()) {
			this.gameObject.SetActive(false);
		}
	}

	public void OnClickStartGame() {
		this.gameObject.SetActive(true);
	}

	public void OnClickStageMode() {
		GameLogic.gameMode = GameMode.stage;
		Application.LoadLevel("Play");
	}

	public void OnClickChallengeMode() {
		if(GameData.challengeModeEnabled) {
			GameLogic.gameMode = GameMode.challenge;
			Application.LoadLevel("Play");
		} else {
			// The popup is hidden while the message box is up; the cancel callback shows it again.
			this.gameObject.SetActive(false);

			UIMsgBox mb = UISceneManager.GetInstance().msgBox;
			mb.title = "TextTZMSGM";
			mb.msg = "挑战模式需一次性花费￥10元购买，确定购买吗？";
			mb.ok = OnSureBuyChallengeMode;
			mb.cancel = OnCancelBuyChallengeMode;
			mb.Show2();
		}
	}

	void OnSureBuyChallengeMode() {
		// The flag is saved before the scene change so the unlock persists.
		GameData.challengeModeEnabled = true;
		GameData.Save();

		GameLogic.gameMode = GameMode.challenge;
		Application.LoadLevel("Play");
	}

	void OnCancelBuyChallengeMode() {
		this.gameObject.SetActive(true);
	}

	public void OnClickEliminateMode() {
		GameLogic.gameMode = GameMode.eliminate;
		Application.LoadLevel("Play");
	}

	public void OnClickVersusMode() {
		GameLogic.gameMode = GameMode.versus;
		Application.LoadLevel("Play");
	}
}
