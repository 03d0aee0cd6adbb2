/*
 * Keeps one connection to the game server alive across scene loads and relays its events to
 * whatever scene is loaded. InitInstance creates the object, and Awake then reads the saved
 * address, port and display name and registers a handler and decoder for each reply type. Update
 * asks the client to dispatch what it has received, and the handlers either forward it to the
 * scene's UISceneManager as an OnNet... broadcast or first copy ranking data into the shared
 * AccountInfo. Scenes read that AccountInfo through GetAccountInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using com.lanleto.proto;

/// <summary>
/// The player's name, own results and places, and both leaderboards as the server last sent them.
/// Places are 0-based, -1 while unranked.
/// </summary>
public class AccountInfo
{
	public string showName;
	public int myStageStar;
	public int myStageOrderID = -1;
	public int myChallengeScore;
	public int myChallengeOrderID = -1;
	public List<NPStageRankingInfo> stageRankList = new List<NPStageRankingInfo>();
	public List<NPChallengeRankingInfo> challengeRankList = new List<NPChallengeRankingInfo>();
}

/// <summary>
/// The one connection to the game server, kept across scenes. Its events reach the scene as
/// OnNet... messages broadcast from UISceneManager.
/// </summary>
public class GameClient : MonoBehaviour
{
	public static GameClient instance;

	NetClient client = new NetClient();
	AccountInfo accountInfo = new AccountInfo();

	public static void InitInstance()
	{
		// A second call leaves the first object in place, so there is never more than one
		// connection or one set of handlers.
		if (instance != null) return;
		GameObject obj = new GameObject("GameClient");
		DontDestroyOnLoad(obj);
		instance = obj.AddComponent<GameClient>();
	}

	void Awake()
	{
		// Without saved entries NetClient keeps its own address and port.
		client.mAddress = PlayerPrefs.GetString("GameClient.address", client.mAddress);
		client.mPort = PlayerPrefs.GetInt("GameClient.port", client.mPort);
		accountInfo.showName = PlayerPrefs.GetString("GameClient.showName", "未命名");

		// The handlers are set in Awake, which runs inside AddComponent in InitInstance, so they
		// exist before any Connect call.
		client.mConnectSuccess = OnConnectSuccess;
		client.mConnectFail = OnConnectFail;
		client.Register((int)MsgID.MILoginAccountResult, OnLoginAccountResult, new PackDecoder<NPLoginAccountResult>());
		client.Register((int)MsgID.MISetShowNameResult, OnSetShowNameResult, new PackDecoder<NPSetShowNameResult>());
		// The two results carry no body, so their decoder only ever sees null.
		client.Register((int)MsgID.MIStageResult, OnStageResult, new PackDecoder<MsgHead>());
		client.Register((int)MsgID.MIChallengeResult, OnChallengeResult, new PackDecoder<MsgHead>());
		client.Register((int)MsgID.MINewRankingList, OnNewRankingList, new PackDecoder<NPNewRankingList>());
	}

	void Update()
	{
		// Each frame asks the client to hand what it has received to the handlers registered in
		// Awake, so the OnNet... broadcasts go out from inside Update.
		client.DispatchEvent();
	}

	void OnDestroy()
	{
		client.Shutdown();
	}

	public AccountInfo GetAccountInfo()
	{
		return accountInfo;
	}

	public void Connect()
	{
		client.Connect();
	}

	public void Close()
	{
		client.Close();
	}

	public void SendSetShowName(string showName)
	{
		NPSetShowName msg = new NPSetShowName();
		msg.showName = showName;
		client.SendMsg((int)MsgID.MISetShowName, msg);
	}

	public void SendStageComplete(int levelID, int star)
	{
		NPStageComplete msg = new NPStageComplete();
		msg.levelID = levelID;
		msg.star = star;
		client.SendMsg((int)MsgID.MIStageComplete, msg);
	}

	public void SendChallengeComplete(int score, int code)
	{
		NPChallengeComplete msg = new NPChallengeComplete();
		msg.score = score;
		msg.code = code;
		client.SendMsg((int)MsgID.MIChallengeComplete, msg);
	}

	public void SendGetRankingList()
	{
		client.SendMsg((int)MsgID.MIGetRankingList);
	}

	static void Broadcast(string method, object param)
	{
		UISceneManager sm = UISceneManager.instance;
		// With no scene manager present, the event is dropped, not held for the next scene.
		if (sm == null) return;
		// A null param sends the message with no argument, so its receivers take no parameter.
		if (param == null)
		{
			sm.BroadcastMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			sm.BroadcastMessage(method, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnConnectSuccess()
	{
		Broadcast("OnNetConnectSuccess", null);
		// 帐号只生成一次，保存在本机
		string account = PlayerPrefs.GetString("GameClient.account", "");
		// An empty value means no account exists yet. A GUID in "N" form, 32 hex digits with no
		// dashes, is made and saved, so every later login sends the same account.
		if (account == "")
		{
			account = System.Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString("GameClient.account", account);
		}
		NPLoginAccount msg = new NPLoginAccount();
		msg.account = account;
		msg.showName = accountInfo.showName;
		client.SendMsg((int)MsgID.MILoginAccount, msg);
	}

	void OnConnectFail()
	{
		Broadcast("OnNetConnectFail", null);
	}

	void OnLoginAccountResult(ref MsgHead head, object msg)
	{
		// A reply that came back null, for example one that failed to decode, is not passed on to
		// the scene.
		if (msg != null) Broadcast("OnNetLoginAccountResult", msg);
	}

	void OnSetShowNameResult(ref MsgHead head, object msg)
	{
		if (msg != null) Broadcast("OnNetSetShowNameResult", msg);
	}

	void OnStageResult(ref MsgHead head, object msg)
	{
		Broadcast("OnNetNPStageResult", null);
	}

	void OnChallengeResult(ref MsgHead head, object msg)
	{
		Broadcast("OnNetNPChallengeResult", null);
	}

	void OnNewRankingList(ref MsgHead head, object msg)
	{
		NPNewRankingList list = msg as NPNewRankingList;
		if (list == null) return;
		accountInfo.myStageStar = list.stageStar;
		accountInfo.myStageOrderID = list.stageOrderID;
		accountInfo.myChallengeScore = list.challengeScore;
		accountInfo.myChallengeOrderID = list.challengeOrderID;
		// The lists from the message replace the previous ones. Receivers read them through
		// GetAccountInfo, since the broadcast below carries no argument.
		accountInfo.stageRankList = list.stageRankingList;
		accountInfo.challengeRankList = list.challengeRankingList;
		Broadcast("OnNetNewRankingList", null);
	}
}
