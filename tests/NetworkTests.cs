/*
 * GameClient runs against a game server started in the same process on port 0, and the port the
 * server reports is stored in PlayerPrefs before the client instance is made. A GameObject named
 * UISceneManager carries a disabled UISceneManager and a NetRecorder; the client's messages reach
 * the recorder as strings, and Until runs frames until the expected one appears. Each test gets
 * its own save folder and server from the constructor, and Dispose stops the server and deletes
 * the folder. ParsePack framing and AES are tested directly, with no connection.
 */
extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using com.lanleto.proto;
using Xunit;

/// <summary>
/// Records the OnNet... messages GameClient broadcasts from UISceneManager.
/// </summary>
public class NetRecorder : MonoBehaviour
{
	/// <summary>
	/// Messages are kept in arrival order, so tests can check which one came first.
	/// </summary>
	public readonly List<string> got = new List<string>();

	void OnNetConnectSuccess() { got.Add("ConnectSuccess"); }
	void OnNetConnectFail() { got.Add("ConnectFail"); }
	void OnNetLoginAccountResult(object r) { got.Add("Login " + ((NPLoginAccountResult)r).isOK); }
	void OnNetSetShowNameResult(object r) { got.Add("SetShowName " + ((NPSetShowNameResult)r).isOK); }
	void OnNetNPChallengeResult() { got.Add("ChallengeResult"); }
	void OnNetNewRankingList() { got.Add("NewRankingList"); }
}

public class NetworkTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test has its own server and save folder.
	/// </summary>
	readonly server::GameServer.Server server = new server::GameServer.Server();
	readonly string save = Path.Combine(Path.GetTempPath(), "NetworkTests" + Guid.NewGuid().ToString("N"));
	readonly int port;
	readonly NetRecorder rec;

	public NetworkTests()
	{
		Engine.Reset("src", save);
		// Port 0 lets the system pick a free port, and Start returns the one it bound.
		port = server.Start(0);
		PlayerPrefs.SetString("GameClient.address", "127.0.0.1");
		PlayerPrefs.SetInt("GameClient.port", port);
		GameObject go = new GameObject("UISceneManager");
		// Disabled so that its Start, which needs the scene's prefabs, does not run; messages still reach it.
		go.AddComponent<UISceneManager>().enabled = false;
		rec = go.AddComponent<NetRecorder>();
		// This comes last, after the address, the port and the receiving object are all in place.
		GameClient.InitInstance();
	}

	public void Dispose()
	{
		server.Stop();
		Engine.Reset("src", save);
		Directory.Delete(save, true);
	}

	bool Until(string message)
	{
		return GameRun.Until(() => rec.got.Contains(message));
	}

	[Fact]
	public void RankingFlowThroughGameClient()
	{
		GameClient gc = GameClient.instance;
		gc.Connect();
		Assert.True(Until("Login True"));
		Assert.Equal("ConnectSuccess", rec.got[0]);
		// Logging in stores an account in PlayerPrefs.
		Assert.NotEqual("", PlayerPrefs.GetString("GameClient.account"));

		UIChangeNameUI dialog = new GameObject("ChangeName").AddComponent<UIChangeNameUI>();
		dialog.nameInput = dialog.gameObject.AddComponent<UIInput>();
		dialog.ShowUI();
		// A player with no name yet sees this default name in the input.
		Assert.Equal("未命名", dialog.nameInput.value);
		dialog.nameInput.value = "Ann";
		dialog.OnClickOK();
		// OK hides the dialog at once, before the server's reply, which is waited for next.
		Assert.False(dialog.gameObject.activeSelf);
		Assert.True(Until("SetShowName True"));

		gc.SendChallengeComplete(900, 1234);
		Assert.True(Until("ChallengeResult"));
		gc.SendGetRankingList();
		Assert.True(Until("NewRankingList"));

		AccountInfo acc = gc.GetAccountInfo();
		Assert.Equal("Ann", PlayerPrefs.GetString("GameClient.showName"));
		Assert.Equal(900, acc.myChallengeScore);
		// The only entry holds place 0, while -1 on the stage board means no place at all.
		Assert.Equal(0, acc.myChallengeOrderID);
		Assert.Equal(-1, acc.myStageOrderID);
		Assert.Empty(acc.stageRankList);
		Assert.Equal("Ann", Assert.Single(acc.challengeRankList).showName);
		Assert.Equal(900, acc.challengeRankList[0].score);
		gc.Close();
	}

	[Fact]
	public void NothingListeningGivesConnectFail()
	{
		// The server stops before connecting, so nothing listens on the stored port.
		server.Stop();
		GameClient.instance.Connect();
		Assert.True(Until("ConnectFail"));
	}

	[Fact]
	public void ServerHangingUpEndsTheSession()
	{
		GameClient.instance.Connect();
		Assert.True(Until("Login True"));
		// The hang-up closes the session, so the next connect tries afresh and finds nothing.
		server.Stop();
		// Twenty frames with short sleeps give the client time to notice the closed connection.
		for (int i = 0; i < 20; i++)
		{
			Engine.RunFrame();
			Thread.Sleep(10);
		}
		GameClient.instance.Connect();
		Assert.True(Until("ConnectFail"));
	}

	// A MsgWrap holding only its head, field 1 { field 1 = msgID }, behind its 4-byte length.
	static byte[] Frame(int msgID)
	{
		byte[] f = { 0, 0, 0, 0, 0x0A, 2, 8, (byte)msgID };
		BitConverter.GetBytes(4).CopyTo(f, 0);
		return f;
	}

	[Fact]
	public void ParsePackJoinsSplitsAndResets()
	{
		Content cnt = new Content();
		byte[] f = Frame(11);
		// Six of the eight bytes are the length and two body bytes, so nothing is complete; the
		// last two bytes finish the message.
		Assert.Empty(cnt.ParsePack(f, 6));
		Assert.Equal(11, Assert.Single(cnt.ParsePack(f[6..], 2)).Head.MsgID);
		// A length header split across reads.
		Assert.Empty(cnt.ParsePack(f, 2));
		Assert.Equal(11, Assert.Single(cnt.ParsePack(f[2..], 6)).Head.MsgID);

		// Two whole frames in one read come back as two messages, in order.
		byte[] two = Frame(3).Concat(Frame(12)).ToArray();
		Assert.Equal(new[] { 3, 12 }, cnt.ParsePack(two, two.Length).Select(w => w.Head.MsgID));

		// A length past the limit drops the buffer; the next frame parses from a clean state.
		byte[] bad = Frame(5);
		BitConverter.GetBytes(Content.MaxMsgSize + 1).CopyTo(bad, 0);
		// The oversized length yields nothing, and a whole frame sent afterwards still parses.
		Assert.Empty(cnt.ParsePack(bad, bad.Length));
		Assert.Single(cnt.ParsePack(f, f.Length));
	}

	[Fact]
	public void AesRoundTrip()
	{
		byte[] plain = System.Text.Encoding.UTF8.GetBytes("未命名 900");
		byte[] sealedBytes = AES.Encrypt(plain);
		Assert.NotEqual(plain, sealedBytes);
		Assert.Equal(plain, AES.Decrypt(sealedBytes));
		// Null in gives null out, and empty input decrypts to an empty array.
		Assert.Null(AES.Encrypt(null));
		Assert.Empty(AES.Decrypt(new byte[0]));
	}
}
