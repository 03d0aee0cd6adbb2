/*
 * Shows the end-of-level result panel and reports the finished stage to the server. Show lays out
 * the heading, turns stars on, connects the game client and locks the share button. After a
 * successful login in stage mode, OnNetLoginAccountResult sends the level ID and the saved star
 * count. OnNetNPStageResult then unlocks sharing. Disabling the panel closes the client
 * connection, so each Show opens a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGameScore2 : MonoBehaviour {
    public const string wmKey = "UIGameOver";
    public UIGrid starGrid;
    [SerializeField]
    public List<UISprite> starList;
    public UILabel levelNum;
    public UISprite textD;
    public UISprite textG;
    public UISprite guideText;
    public UIButton uiShare;
    public UIChangeNameUI changeNameUI;
    public UIShareStage shareStage;

    UILevelManager levelManager;

    // Use this for initialization
    void Start()
    {
        levelManager = UISceneManager.FindObject("UILevelManager") as UILevelManager;
    }

	public void Show(int starCount)
    {
        gameObject.SetActive(true);
        if (GameLogic.isGuideLevel)
        {
            levelNum.gameObject.SetActive(false);
            textD.gameObject.SetActive(false);
            textG.gameObject.SetActive(false);
            guideText.gameObject.SetActive(true);
            
        }
        else 
        {
            levelNum.gameObject.SetActive(true);
            textD.gameObject.SetActive(true);
            textG.gameObject.SetActive(true);
            guideText.gameObject.SetActive(false);

            levelNum.text = string.Empty + GameLogic.levelID;
            // Half of the sprite width plus the printed label width, read after the text is set;
            // e.g. width 40 and label 60 give w = 50, placing the sprites at x = -50 and +50.
            var w = (textD.width + levelNum.printedSize.x) / 2;
            textD.transform.localPosition = new Vector3(-w, 0);
            textG.transform.localPosition = new Vector3(+w, 0);
        }

        // Starts at index 1, so starList[0] is never toggled here; starCount 2 shows entries 1 and
        // 2 and hides the rest.
        for (int i = 1; i < starList.Count; ++i )
        {
            if (i <= starCount)
            {
                starList[i].gameObject.SetActive(true);
            }
            else
            {
                starList[i].gameObject.SetActive(false);
            }
        }

        GameClient gameClient = GameClient.instance;
        gameClient.Connect();

        // Stays disabled until OnNetNPStageResult confirms the stage upload.
        uiShare.isEnabled = false;
	}

    public void OnClickShare()
    {
        GameClient client = GameClient.instance;
        AccountInfo accountInfo = client.GetAccountInfo();
        if (accountInfo.showName == "未命名")
        {
            // Pointing the rename callback back here re-runs the name check once the rename is
            // accepted.
            changeNameUI.onOK = OnClickShare;
            changeNameUI.ShowUI();
            return;
        }

        shareStage.ShowShareStage();
    }

    public void OnClickNextLevel()
    {
        UISceneManager.GetInstance().ClosePopupList();
        levelManager.StartNextLevel();
    }
    public void OnClickBack()
    {
        if(GameLogic.isTestMode)
        {
            Application.LoadLevelAsync("LevelEditor");
        }
        else
        {
            levelManager.levelSelector.Show();
        }
        
    }

    public void OnDisable()
    {
        GameClient gameClient = GameClient.instance;
        gameClient.Close();
    }

    

    void OnNetLoginAccountResult(object param)
    {
        // Only stage mode reports completion; other modes ignore the login result.
        if(GameLogic.gameMode != GameMode.stage)
        {
            return;
        }

        com.lanleto.proto.NPLoginAccountResult re = (com.lanleto.proto.NPLoginAccountResult)param;
        GameClient gameClient = GameClient.instance;
        
        if(re.isOK)
        {
            // Stars come from saved game data, not from the count passed to Show.
            int starCount = GameData.CountStageStar();
            gameClient.SendStageComplete(GameLogic.levelID, starCount);
        }

       
    }
    void OnNetNPStageResult()
    {
        uiShare.isEnabled = true;
    }
}
