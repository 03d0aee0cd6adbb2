using UnityEngine;

/// <summary>
/// The stage share: the challenge share panel showing the stage place and star total instead.
/// </summary>
public class UIShareStage : UIShareChallenge
{
	public void ShowShareStage ()
	{
		ShowShareChallenge ();
		AccountInfo account = GameClient.instance.GetAccountInfo ();
		uiOrderID.text = (account.myStageOrderID + 1).ToString ();
		uiScore.text = account.myStageStar.ToString ();
	}
}
