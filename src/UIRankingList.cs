/*
 * Drives a two-tab leaderboard, challenge scores and stage stars, paged five rows at a time from
 * the account info GameClient holds. ShowRankingList first requires a display name other than the
 * default and then connects. The network callbacks report progress in the shared tip box, request
 * the lists after login, and finally open the challenge tab. The connection waits for Start if the
 * object was inactive, and hiding the list closes the client.
 */
using UnityEngine;
using System.Collections.Generic;
using com.lanleto.proto;

public class UIRankingList : MonoBehaviour {
    /// <summary>
    /// Rows per page, which is also the number of item slots filled on each page.
    /// </summary>
    private const int itemPerPage = 5;

    /// <summary>
    /// Index 0 of each list is never written here; rows use indices 1 to 5, so each list needs at
    /// least six entries.
    /// </summary>
    public List<UIRankChallengeOrder> challengeList;
    public List<UIRankStageOrder> stageList;

    public GameObject stageMode;
    public GameObject challengeMode;

    public UILabel myStar;
    public UILabel myScore;
    public UILabel myOrderID;

    public UILabel uiPageID;
    public UILabel uiPageCount;

    public UIChangeNameUI changeNameUI;

    public RankType rankType = RankType.challenge;
    int pageCount = 1;
    int pageID = 0;
    /// <summary>
    /// Defers _Connect until Start has run when ShowRankingList activates this object for the first
    /// time.
    /// </summary>
    bool needConnect = false;
    bool isStart = false;

    void Start() {
        isStart = true;
        if (needConnect) {
            needConnect = false;
            _Connect();
        }
    }

    void UpdateUI() {
        // pageID is zero-based and is shown one-based.
        uiPageID.text = "" + (pageID + 1);
        switch (rankType) {
            case RankType.challenge:
                UpdateChallengeMode();
                break;
            case RankType.stage:
                UpdateStageMode();
                break;
        }
    }

    void UpdateStageMode() {
        GameClient client = GameClient.instance;
        AccountInfo accInfo = client.GetAccountInfo();
        int offset = pageID * itemPerPage;
        for (int i = 0; i < itemPerPage; i++) {
            int curIndex = offset + i;
            UIRankStageOrder item = stageList[i+1];
            // Slots past the end of the list are hidden, so the last page can show fewer than five
            // rows.
            if (curIndex >= accInfo.stageRankList.Count) {
                item.gameObject.SetActive(false);
                continue;
            }
            item.gameObject.SetActive(true);
            NPStageRankingInfo rankInfo = accInfo.stageRankList[curIndex];
            // Cups go by absolute position, so only the first three rows of the first page get
            // them.
            switch (curIndex) {
                case 0:
                    item.cup.spriteName = "Cup1";
                    item.cup.gameObject.SetActive(true);
                    break;
                case 1:
                    item.cup.spriteName = "Cup2";
                    item.cup.gameObject.SetActive(true);
                    break;
                case 2:
                    item.cup.spriteName = "Cup3";
                    item.cup.gameObject.SetActive(true);
                    break;
                default:
                    item.cup.gameObject.SetActive(false);
                    break;
            }
            item.orderID.text = "" + (curIndex + 1);
            item.showName.text = rankInfo.showName;
            item.starCount.text = "" + rankInfo.star;
        }

        myStar.text = "" + accInfo.myStageStar;
        // A negative order ID means the player has no rank and shows a question mark; otherwise it
        // is shown one-based.
        if (accInfo.myStageOrderID >= 0) {
            myOrderID.text = "" + (accInfo.myStageOrderID + 1);
        } else {
            myOrderID.text = "?";
        }
    }

    void UpdateChallengeMode() {
        GameClient client = GameClient.instance;
        AccountInfo accInfo = client.GetAccountInfo();
        int offset = pageID * itemPerPage;
        for (int i = 0; i < itemPerPage; i++) {
            int curIndex = offset + i;
            UIRankChallengeOrder item = challengeList[i + 1];
            if (curIndex >= accInfo.challengeRankList.Count) {
                item.gameObject.SetActive(false);
                continue;
            }
            item.gameObject.SetActive(true);
            NPChallengeRankingInfo rankInfo = accInfo.challengeRankList[curIndex];
            switch (curIndex) {
                case 0:
                    item.cup.spriteName = "Cup1";
                    item.cup.gameObject.SetActive(true);
                    break;
                case 1:
                    item.cup.spriteName = "Cup2";
                    item.cup.gameObject.SetActive(true);
                    break;
                case 2:
                    item.cup.spriteName = "Cup3";
                    item.cup.gameObject.SetActive(true);
                    break;
                default:
                    item.cup.gameObject.SetActive(false);
                    break;
            }

            item.orderID.text = "" + (curIndex + 1);
            item.showName.text = rankInfo.showName;
            item.score.text = "" + rankInfo.score;
        }

        myScore.text = "" + accInfo.myChallengeScore;
        if (accInfo.myChallengeOrderID >= 0) {
            myOrderID.text = "" + (accInfo.myChallengeOrderID + 1);
        } else {
            myOrderID.text = "?";
        }
    }

    void _Connect() {
        GameClient client = GameClient.instance;
        client.Connect();

        UISceneManager sm = UISceneManager.instance;
        UITipBox tipBox = sm.tipBox;
        tipBox.msg = "正在连接服务器中......";
        tipBox.Show();
    }

    public void ShowRankingList() {
        GameClient client = GameClient.instance;
        AccountInfo accInfo = client.GetAccountInfo();
        // While the name is still the default, the rename dialog opens first with this method as
        // its OK callback, so the list opens after renaming.
        if (accInfo.showName == "未命名") {
            changeNameUI.onOK = ShowRankingList;
            changeNameUI.ShowUI();
            return;
        }

        gameObject.SetActive(true);

        // Before Start has run, the connection is left for Start to make.
        if (isStart) {
            _Connect();            
        } else {
            needConnect = true;
        }
    }

    public void HideRankingList() {
        gameObject.SetActive(false);
        // Closes the client whatever the connection state; the failure callbacks also use this
        // method as the tip box's auto-hide action.
        GameClient client = GameClient.instance;
        client.Close();
    }

    public void OnClickBack() {
        HideRankingList();
    }

    public void OnClickChallengeRank() {
        SwitchMode(RankType.challenge);
    }

    public void OnClickLeftPage() {
        // Paging stops at the first and last pages. With an empty list pageCount is 0, and the
        // right arrow is blocked because 0 >= -1.
        if (pageID <= 0) return;
        pageID--;
        UpdateUI();
    }

    public void OnClickRightPage() {
        if (pageID >= pageCount - 1) return;
        pageID++;
        UpdateUI();
    }

    public void SwitchMode(RankType rt) {
        GameClient client = GameClient.instance;
        AccountInfo accInfo = client.GetAccountInfo();
        pageID = 0;
        rankType = rt;
        switch (rt) {
            case RankType.challenge:
                // Ceiling division: 11 entries give (11 + 4) / 5 = 3 pages, and an empty list
                // gives 0.
                pageCount = (accInfo.challengeRankList.Count + itemPerPage - 1) / itemPerPage;
                pageID = 0;
                uiPageCount.text = "" + pageCount;
                stageMode.SetActive(false);
                challengeMode.SetActive(true);
                break;
            case RankType.stage:
                pageCount = (accInfo.stageRankList.Count + itemPerPage - 1) / itemPerPage;
                pageID = 0;
                uiPageCount.text = "" + pageCount;
                stageMode.SetActive(true);
                challengeMode.SetActive(false);
                break;
        }

        UpdateUI();
    }

    public void OnClickStageRank() {
        SwitchMode(RankType.stage);
    }

    void OnNetConnectSuccess() {
        UISceneManager sm = UISceneManager.instance;
        UITipBox tipBox = sm.tipBox;
        tipBox.msg = "连接服务器成功，正在登录帐号";
        tipBox.Show();       
    }

    void OnNetConnectFail() {
        UISceneManager sm = UISceneManager.instance;
        UITipBox tipBox = sm.tipBox;
        tipBox.msg = "连接到服务器失败，请稍后重试";
        // On failure, HideRankingList is registered to run when the tip box auto-hides, which
        // closes the list and the client.
        tipBox.onAutoHide = HideRankingList;
        tipBox.Show(3);        
    }

    void OnNetLoginAccountResult(object param) {
        NPLoginAccountResult result = (NPLoginAccountResult)param;
        GameClient client = GameClient.instance;

        if (result.isOK) {
            UITipBox tipBox = UISceneManager.instance.tipBox;
            tipBox.msg = "登录帐号成功，正在获取排行信息";
            tipBox.Show();
            client.SendGetRankingList();
        } else {
            UITipBox tipBox = UISceneManager.instance.tipBox;
            tipBox.msg = result.msg;
            tipBox.onAutoHide = HideRankingList;
            tipBox.Show(3);
        }
    }

    void OnNetSetShowNameResult(object param) {
        NPSetShowNameResult result = (NPSetShowNameResult)param;
    }

    /// <summary>
    /// Hides the tip box and resets to the first page of the challenge tab with the latest lists.
    /// </summary>
    void OnNetNewRankingList() {
        UISceneManager sm = UISceneManager.instance;
        UITipBox tipBox = sm.tipBox;
        tipBox.Hide();
        SwitchMode(RankType.challenge);
    }
}
