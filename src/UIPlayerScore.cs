/*
 * Shows the score and high score, moving the shown score a tenth of the gap toward GameLogic.score
 * each frame, or the whole gap once it is under 10. When the shown score passes the stored high
 * score, it also writes the new high score to GameData.
 */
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
		UpdateScore();
	}
	
	private void UpdateScore()
	{
		if (oldScore == GameLogic.score)
		{
			return;
		}
		
		int step = (GameLogic.score - oldScore)/10;
		if (step == 0)
		{
			step = GameLogic.score - oldScore;
		}
		
		oldScore += step;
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
