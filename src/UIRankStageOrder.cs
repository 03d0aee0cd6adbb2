using UnityEngine;

/// <summary>
/// One row of the stage leaderboard.
/// </summary>
public class UIRankStageOrder : MonoBehaviour {

	public UISprite cup;
	public UILabel orderID;
	public UILabel showName;
	public UILabel starCount;
}
