/*
 * Shows which of three hand shapes the player holds and lets the player switch, at 50 HP per
 * switch. Each ShowHand method ignores input outside gamePlay and ignores a switch to the current
 * hand. During an unfinished tutorial it accepts only the hand the guide asks for, then moves the
 * guide on to the jump step. SetHand stores the choice and broadcasts OnChangeHand from the scene
 * manager, which redraws this view.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPlayerHand : MonoBehaviour
{
	public List<UISprite> handList;
	private UIPlayerHP playerHP;
	
	void OnGameStart()
	{
		UpdateUI();
	}
	
	void Start ()
	{
		playerHP = UISceneManager.FindObject("UIPlayerHP") as UIPlayerHP;
	}
	
	void OnChangeHand()
	{
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		// handList is indexed by the HandType value, 1 to 3, so its element 0 is never touched.
		for (int i = 1; i <= 3; i++)
		{
			if (i == (int)GameLogic.handType)
			{
				handList[i].gameObject.SetActive(true);
			}
			else
			{
				handList[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void ShowHandScissor()
	{
		if (GameLogic.gameStatus != GameStatus.gamePlay)
		{
			return;
		}
		if (GameLogic.handType == HandType.scissor)
		{
			return;
		}
		
		if (GameLogic.isGuideLevel && !GameLogic.isGuideComplete)
		{
			if (GameLogic.guideType != GuideType.scissor)
			{
				return;
			}
			GameLogic.guideType = GuideType.jump;
			UILevelManager.Instance.guideBox.HideHands();
		}
		
		// HP is taken before the hand changes, and the loss appears as a -50 label on the HP bar.
		int subHP = 50;
		GameLogic.HP -= subHP;
		playerHP.ShowChangeHP(-subHP);
		
		SetHand(HandType.scissor);
	}
	
	public void ShowHandRock()
	{
		if (GameLogic.gameStatus != GameStatus.gamePlay)
		{
			return;
		}
		if (GameLogic.handType == HandType.rock)
		{
			return;
		}
		
		if (GameLogic.isGuideLevel && !GameLogic.isGuideComplete)
		{
			if (GameLogic.guideType != GuideType.rock)
			{
				return;
			}
			GameLogic.guideType = GuideType.jump;
			UILevelManager.Instance.guideBox.HideHands();
		}
		
		int subHP = 50;
		GameLogic.HP -= subHP;
		playerHP.ShowChangeHP(-subHP);
		
		SetHand(HandType.rock);
	}
	
	public void ShowHandPaper()
	{
		if (GameLogic.gameStatus != GameStatus.gamePlay)
		{
			return;
		}
		if (GameLogic.handType == HandType.paper)
		{
			return;
		}
		
		if (GameLogic.isGuideLevel && !GameLogic.isGuideComplete)
		{
			if (GameLogic.guideType != GuideType.paper)
			{
				return;
			}
			GameLogic.guideType = GuideType.jump;
			UILevelManager.Instance.guideBox.HideHands();
		}
		
		int subHP = 50;
		GameLogic.HP -= subHP;
		playerHP.ShowChangeHP(-subHP);
		
		SetHand(HandType.paper);
	}
	
	public void SetHand(HandType handType)
	{
		GameLogic.handType = handType;
		UISceneManager.GetInstance().BroadcastMessage("OnChangeHand", SendMessageOptions.DontRequireReceiver);
	}
}
