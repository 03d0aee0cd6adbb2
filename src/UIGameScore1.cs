/*
 * Game-over score panel. Show fills in the score and high score, sets a fixed ranking text,
 * disables sharing and connects GameClient, and disabling the panel closes that connection. After
 * a successful login result in challenge mode, the stored challenge high score is sent. A
 * challenge result then enables the share button.
 */
using UnityEngine;

public class UIGameScore1 : MonoBehaviour
{
	public const string wmKey = "UIGameOver";

	UILevelManager levelManager;
	public UILabel uiScore;
	public UILabel uiHiScore;
	public UILabel uiRanking;
	public UIButton uiShare;
	public UIChangeNameUI changeNameUI;
	public UIShareChallenge shareChallenge;

	// Use this for initialization
	void Start ()
	{
		levelManager = UISceneManager.FindObject ("UILevelManager") as UILevelManager;
	}

	public void Show ()
	{
		gameObject.SetActive (true);
		uiScore.text = string.Empty + GameLogic.score;
		uiHiScore.text = "历史最高分:" + GameData.hiScore;
		uiRanking.text = "排名:??????";
		uiShare.isEnabled = false;
		GameClient.instance.Connect ();
	}

	public void OnClickShare ()
	{
		GameClient gc = GameClient.instance;
		AccountInfo acc = gc.GetAccountInfo ();
		// When showName equals this literal, the name dialog opens first instead of sharing.
		if (acc.showName == "未命名") {
			// onOK points back to this method, so confirming the dialog runs the name check again.
			changeNameUI.onOK = OnClickShare;
			changeNameUI.ShowUI ();
			return;
		}
		shareChallenge.ShowShareChallenge ();
	}

	public void OnClickReplay ()
	{
		gameObject.SetActive (false);
		levelManager.NewGame ();
	}

	public void OnClickBack ()
	{
		if (GameLogic.isTestMode) {
			Application.LoadLevelAsync ("LevelEditor");
		} else {
			Application.LoadLevelAsync ("Main");
		}
	}

	/// <summary>
	/// Runs whenever the panel is deactivated, including by Replay, so the connection is closed
	/// each time.
	/// </summary>
	public void OnDisable ()
	{
		GameClient.instance.Close ();
	}

	void OnNetLoginAccountResult (object param)
	{
		// Results received outside challenge mode are ignored.
		if (GameLogic.gameMode != GameMode.challenge) {
			return;
		}
		
		com.lanleto.proto.NPLoginAccountResult result = (com.lanleto.proto.NPLoginAccountResult)param;
		GameClient gc = GameClient.instance;
		//提交记录
		if (result.isOK) {
			//已登录
			int hiScore = GameData.hiScoreList [(int)GameMode.challenge].data;
			//发送记录
			gc.SendChallengeComplete (hiScore, 1234);
		}
	}

	void OnNetNPChallengeResult ()
	{
		uiShare.isEnabled = true;
	}
}
