using UnityEngine;

public class UIPlayerScore : MonoBehaviour
{
	public const string wmKey = "UIPlayerScore";
	
	public UILabel scoreText;
	public UILabel hiScoreText;
	public int oldScore;
	public int oldHiScore;
	
	void OnInitScene()
	{
		UISceneManager.RegisterObject(wmKey, this);
	}
	
	void Start ()
	{
		oldScore = GameLogic.score;
		oldHiScore = GameData.hiScore;
		UpdateUI();
	}
	
	void OnGameStart()
	{
		oldScore = GameLogic.score;
		oldHiScore = GameData.hiScore;
		UpdateUI();
	}
	
	void Update ()
	{
		UpdateHP();
	}
	
	private void UpdateHP()
	{
		if (oldScore == GameLogic.score)
		{
			return;
		}
		
		int detail = (GameLogic.score - oldScore)/10;
		if (detail == 0)
		{
			detail = GameLogic.score - oldScore;
		}
		
		oldScore += detail;
		oldHiScore = GameData.hiScore;
		if (oldScore > oldHiScore)
		{
			oldHiScore = oldScore;
			GameData.hiScore = oldHiScore;
		}
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		scoreText.text = oldScore.ToString();
		hiScoreText.text = oldHiScore.ToString();
	}
}
