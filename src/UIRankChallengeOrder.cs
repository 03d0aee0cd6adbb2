using UnityEngine;

/// <summary>
/// One row of the challenge leaderboard.
/// </summary>
public class UIRankChallengeOrder : MonoBehaviour {

	public UISprite cup;
	public UILabel orderID;
	public UILabel showName;
	public UILabel score;
}
