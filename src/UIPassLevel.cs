/*
 * Runs the level-complete sequence. Show unlocks the next level, resets the star sprites and sets
 * isShow, which gates Update. Update first drains the remaining HP into score, then reveals the
 * stars earned one at a time with a shrinking scale, then waits stayTime seconds. At the end it
 * saves a better star record and hands the star count to the level manager's score screen,
 * clearing isShow.
 */
using UnityEngine;
using cn.sharesdk.unity3d;

public class UIPassLevel : MonoBehaviour
{
	public GameObject star;
	public GameObject text;
	public	System.Collections.Generic.List<UISpriteList>	starList;
	public	GameObject	starUI;
	
	UIPlayerScore	playerScore;
	private float playSoundTime;
	private float stayTime;
	// 显示中
	private bool isShow;
	// 当前正在显示的星星数
	private int displayStar;
	private int HPScoreRatio = 10;
	
	private float starScale = 1;
	private float maxStarScale = 5;
	void Start()
	{
		playerScore = UISceneManager.FindObject("UIPlayerScore") as UIPlayerScore;
		text.SetActive(false);
		star.SetActive(false);
		starUI.SetActive(false);
	}
	
	/// <summary>
	/// Star thresholds on the final score: below 40000 gives 1, each further 20000 adds one, and
	/// 100000 or more gives 5.
	/// </summary>
	int GetStarCount()
	{
		int score = GameLogic.score;
		if (score < 40000)
		{
			return 1;
		}
		else if (score < 60000)
		{
			return 2;
		}
		else if (score < 80000)
		{
			return 3;
		}
		else if (score < 100000)
		{
			return 4;
		}
		return 5;
	}
	
	void Update()
	{
		if (!isShow)
		{
			return;
		}
		
		// 按照体力兑换飞吻
		if (GameLogic.HP > 0)
		{
			playSoundTime -= Time.deltaTime;
			if (playSoundTime <= 0)
			{
				playSoundTime = 0.1f;
				UIAudioPlay.PlaySound("UseProp");
			}
			
			// Each frame drains a thirtieth of the remaining HP, at least 1, worth HPScoreRatio
			// points per HP; 300 HP drains 10 and adds 100 score.
			int num = GameLogic.HP / 30;
			if (num < 1)
			{
				num = 1;
			}
			GameLogic.HP -= num;
			GameLogic.score += num * HPScoreRatio;
			
			if (GameLogic.HP <= 0)
			{
				star.SetActive(false);
				text.SetActive(false);
				starUI.SetActive(true);
			}
			return;
		}
		
		int starCount = GetStarCount();
		if (displayStar <= starCount)
		{
			// starList is indexed by the star count, so each count has its own row of sprites, and
			// displayStar walks that row from 1 up to the count.
			UISpriteList starContainer = starList[starCount];
			starContainer.gameObject.SetActive(true);
			Transform tmpStar = starContainer.spriteList[displayStar].transform;
			if (!tmpStar.gameObject.activeSelf)
			{
				UIAudioPlay.PlaySound("PassLevelStar");
				tmpStar.gameObject.SetActive(true);
			}
			// Scale falls from maxStarScale at twice that per second, so each star takes about 0.4
			// seconds (5 down to 1 at 10 per second) before the next one starts.
			starScale -= Time.deltaTime * maxStarScale * 2;
			if (starScale <= 1)
			{
				starScale = maxStarScale;
				tmpStar.localScale = new Vector3(1, 1, 1);
				displayStar ++;
				if (displayStar > starCount)
				{
					star.SetActive(true);
				}
			}
			else
			{
				tmpStar.localScale = new Vector3(starScale, starScale, 1);
			}
			return;
		}
		
		stayTime -= Time.deltaTime;
		if (stayTime <= 0)
		{
			playerScore.scoreText.transform.localScale = new Vector3(1, 1, 1);
			starUI.SetActive(false);
			star.SetActive(false);
			isShow = false;
			
			// The saved star record for a level only rises; a lower result leaves it as it is.
			if (starCount > GameData.levelStar[GameLogic.levelID].data)
			{
				GameData.levelStar[GameLogic.levelID].data = starCount;
				GameData.Save();
			}
			
			UILevelManager.Instance.gameScore2.Show(starCount);
		}
	}
	
	public void Show()
	{
		// Unlocks the following level, clamped to the last level, and saves only when that raises
		// the unlock point.
		int next = GameLogic.levelID + 1;
		if (next > GameLogic.levelCount)
		{
			next = GameLogic.levelCount;
		}
		if (next > GameData.unlockLevelID)
		{
			GameData.unlockLevelID = next;
			GameData.Save();
		}
		
		star.SetActive(true);
		text.SetActive(true);
		starUI.SetActive(false);
		stayTime = 3f;
		isShow = true;
		displayStar = 1;
		starScale = maxStarScale;
		playerScore.scoreText.transform.localScale = new Vector3(1.2f, 1.2f, 1);
		
		foreach (UISpriteList li in starList)
		{
			if (li == null)
			{
				continue;
			}
			foreach (UISprite si in li.spriteList)
			{
				if (si == null)
				{
					continue;
				}
				si.gameObject.SetActive(false);
				si.transform.localScale = new Vector3(starScale, starScale, 1);
			}
		}
	}
}
