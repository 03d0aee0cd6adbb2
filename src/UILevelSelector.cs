/*
 * Shows a paged grid of level cells with one page-indicator dot per page, and starts a level once
 * it is unlocked. Start clones the first dot under dotGrid until there is one per page, then
 * UpdateUI gives each cell a level number and its stored star count and highlights the current
 * page's dot. LeftPage and RightPage move pageID within range and redraw. SelectLevel checks
 * GameData.unlockLevelID before passing the level to the level manager.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UILevelSelector : MonoBehaviour
{
	public	List<LevelCell>	cellList;
	public	UIGrid			levelGrid;
	public	UIGrid			dotGrid;
	public	int				pageID = 0;
	
	private	UILevelManager	levelManager;
	private List<UISprite>	dotList = new List<UISprite>();
	
	void Start()
	{
		levelManager = UILevelManager.Instance;
		
		UISprite dot = dotGrid.transform.GetChild(0).GetComponent<UISprite>();
		dotList.Add(dot);
		
		// Page count is levelCount / cells + 1; for example, 20 levels and 8 cells give 3 dots,
		// for pages 0 to 2.
		int dotCount = GameLogic.levelCount / cellList.Count + 1;
		for (int i = 1; i < dotCount; i++)
		{
			GameObject tmp = Instantiate(dot.gameObject) as GameObject;
			tmp.transform.parent = dotGrid.transform;
			tmp.name = i.ToString();
			tmp.transform.localPosition = dot.transform.localPosition;
			UISprite dot2 = tmp.GetComponent<UISprite>();
			dot2.spriteName = "SelectLevelDot2";
			dotList.Add(dot2);
		}
		
		dotGrid.repositionNow = true;
		UpdateUI();
	}
	
	void UpdateUI()
	{
		int cellCount = cellList.Count;
		// A page's first level id is pageID times the cell count, so page 1 with 8 cells starts at
		// id 8; cells whose id passes GameLogic.levelCount are hidden.
		int levelID = pageID * cellCount;
		for (int i = 0; i < cellCount; i++)
		{
			int id = i + levelID;
			LevelCell cell = cellList[i];
			if (id > GameLogic.levelCount)
			{
				cell.gameObject.SetActive(false);
				continue;
			}
			cell.gameObject.SetActive(true);
			cell.levelID = id;
			cell.starCount = GameData.levelStar[cell.levelID].data;
			cell.UpdateUI();
		}
		
		levelGrid.Reposition();
		
		for (int i = 0; i < dotList.Count; i++)
		{
			if (i == pageID)
			{
				dotList[i].spriteName = "SelectLevelDot1";
			}
			else
			{
				dotList[i].spriteName = "SelectLevelDot2";
			}
		}
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		if (levelManager != null)
		{
			levelManager.guideBox.HideHands();
		}
		UpdateUI();
	}
	
	public void LeftPage()
	{
		if (pageID <= 0)
		{
			return;
		}
		pageID--;
		UpdateUI();
	}
	
	public void RightPage()
	{
		// Same bound as the dot count in Start, so the last reachable page matches the last dot.
		int max = GameLogic.levelCount / cellList.Count;
		if (pageID >= max)
		{
			return;
		}
		pageID++;
		UpdateUI();
	}
	
	public void OnClickBack()
	{
		Application.LoadLevel("Main");
	}
	
	public void SelectLevel(int levelID)
	{
		// A level above the unlocked id only shows a message box naming the level that must be
		// unlocked first (or the tutorial, for level 1) and does not start.
		if (levelID > GameData.unlockLevelID)
		{
			UIMsgBox msgBox = UISceneManager.instance.msgBox;
			if (levelID != 1)
			{
				msgBox.msg = "需要先解锁第[ff0000]" + (levelID - 1) + "[-]关才能解锁第[ff0000]" + levelID + "[-]关。";
				msgBox.Show1();
			}
			else if (levelID == 1)
			{
				msgBox.msg = "请先完成教学关";
				msgBox.Show1();
			}
			return;
		}
		
		UISceneManager.GetInstance().ClosePopupList();
		GameLogic.levelID = levelID;
		levelManager.NewGame();
	}
	
	public void OnSureUnlockLevel()
	{
		GameData.unlockLevelID++;
		GameData.Save();
		UpdateUI();
	}
}
