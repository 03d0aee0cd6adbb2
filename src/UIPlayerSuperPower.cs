/*
 * Shows the super power gauge as one sprite per level and lets the player buy one level for 500
 * HP.
 */
using UnityEngine;

public class UIPlayerSuperPower : MonoBehaviour
{
	private const	int		exchangeRatio = 500;
	public	UISprite	sp;
	public	UISprite	flare;
	
	private	int			oldSuperPower;
	private	UIPlayerHP	playerHP;
	private UILevelManager levelManager;
	private float showFlareTime;
	
	void Start()
	{
		playerHP = UISceneManager.FindObject("UIPlayerHP") as UIPlayerHP;
		levelManager = UISceneManager.FindObject("UILevelManager") as UILevelManager;
		flare.gameObject.SetActive(false);
		UpdateUI();
	}
	
	void Update()
	{
		if (oldSuperPower != GameLogic.superPower.data)
		{
			UpdateUI();
		}
		
		if (showFlareTime > 0)
		{
			showFlareTime -= Time.deltaTime;
			if (showFlareTime <= 0)
			{
				flare.gameObject.SetActive(false);
			}
		}
	}
	
	private void UpdateUI()
	{
		oldSuperPower = GameLogic.superPower.data;
		int spIndex = oldSuperPower;
		// The sprite name uses the level clamped to maxSuperPower, giving names like
		// "SuperPower3".
		if (spIndex > GameLogic.maxSuperPower)
		{
			spIndex = GameLogic.maxSuperPower;
		}
		sp.spriteName = "SuperPower" + spIndex;
	}
	
	/// <summary>
	/// Needs at least 500 HP and a gauge below the maximum; in an unfinished tutorial it works only
	/// at the super power step. Reaching the maximum starts a super jump through the level manager,
	/// and the flare shows for half a second.
	/// </summary>
	public void OnClickSuperPower()
	{
		if (GameLogic.HP < exchangeRatio)
		{
			return;
		}
		if (GameLogic.superPower.data >= GameLogic.maxSuperPower)
		{
			return;
		}
		
		if (GameLogic.isGuideLevel && !GameLogic.isGuideComplete)
		{
			if (GameLogic.guideType != GuideType.superPower)
			{
				return;
			}
			GameLogic.guideType = GuideType.jump;
			UILevelManager.Instance.guideBox.HideHands();
		}
		
		GameLogic.HP -= exchangeRatio;
		GameLogic.superPower.data ++;
		playerHP.ShowChangeHP(-exchangeRatio);
		
		if (GameLogic.superPower.data >= GameLogic.maxSuperPower)
		{
			levelManager.BeginSuperJump();
		}
		
		flare.gameObject.SetActive(true);
		showFlareTime = 0.5f;
	}
}
