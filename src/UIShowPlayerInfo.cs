using UnityEngine;

/// <summary>
/// Shows the stored high score; the rank is always shown as "?".
/// </summary>
public class UIShowPlayerInfo : MonoBehaviour {

	public UILabel hiScore;
	public UILabel Ranking;
	// Use this for initialization
	void Start () {
		hiScore.text = "最高积分：" + GameData.hiScore;
		Ranking.text = "当前排名：?";
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
