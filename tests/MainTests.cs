/*
 * Each test starts the Main scene through GameRun, either with a fresh save folder or with one
 * prepared by Saved, then clicks object paths and reads labels, music, PlayerPrefs and the save
 * folder back. Tests that check what persists keep the folder returned by one Start and pass it to
 * a later Start, which acts as a second launch. Tests that use the leaderboard run Player several
 * times against one server first, and each Player call is a complete run of its own, before the
 * run under test begins. Tests without a server pass down, so every connection fails.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the Main scene, and the stage select that starts a level.</summary>
public class MainTests
{
	// Nothing listens there.
	const string down = "127.0.0.1:1";

	/// <summary>A save folder holding these PlayerPrefs lines.</summary>
	static string Saved(params string[] prefs)
	{
		// Each call makes a new folder, and each line is a key and a value split by a tab, the
		// same form the music test later finds written back into this file.
		string save = Directory.CreateTempSubdirectory("save").FullName;
		File.WriteAllLines(Path.Combine(save, "PlayerPrefs.txt"), prefs);
		return save;
	}

	/// <summary>
	/// The music object is looked up by name in whichever run is current, so a reference from
	/// before a restart is never reused.
	/// </summary>
	static AudioSource Music()
	{
		return GameRun.Get<AudioSource>("AudioPlay(Clone)");
	}

	[Fact]
	public void LaunchShowsTheSavedBestScoreInTheSavedLanguage()
	{
		// The best score shown is the challenge one (GameMode 1), the mode at launch; language 2 is English.
		GameRun.Start("Main", down, null, Saved("GameData.hiScore1\t4321", "GameData.lang\t2"));
		Assert.Equal("最高积分：4321", GameRun.Text("Main/info/hiScore"));
		// These labels come out in English from the saved language, while the score label's prefix
		// is expected unchanged.
		Assert.Equal("Start", GameRun.Text("Main/menu/start/label"));
		Assert.Equal("How to play", GameRun.Text("Main/menu/teach/label"));
		Assert.Equal("Main", Music().clip.name);
		Assert.True(Music().isPlaying);
	}

	[Fact]
	public void StageModeStartsTheTutorialAndChallengeModeIsBoughtOnce()
	{
		// A fresh save has nothing unlocked, so stage mode goes straight into level 0 and starts
		// it, with no stage select; compare the test below, where a save with level 1 unlocked
		// stops at the selector with gameStatus none.
		GameRun.Start("Main", down);
		GameRun.Do("click Main/menu/start", "click Main/modeSelector/stageMode", "wait 0.2");
		Assert.Equal("Play", Application.loadedLevelName);
		Assert.Equal(GameMode.stage, GameLogic.gameMode);
		Assert.Equal(0, GameLogic.levelID);
		Assert.NotEqual(GameStatus.none, GameLogic.gameStatus);

		// This second run gets a new save, and its folder is kept so the purchase can be checked
		// after a relaunch.
		string save = GameRun.Start("Main", down);
		// Eliminate and versus do not leave the Main scene, as the next assertion shows.
		GameRun.Do("click Main/menu/start", "click Main/modeSelector/eliminateMode", "click Main/modeSelector/versusMode");
		Assert.Equal("Main", Application.loadedLevelName);
		GameRun.Do("click Main/modeSelector/challengeMode");
		Assert.False(GameRun.Shown("Main/modeSelector"));
		Assert.Equal("挑战模式需一次性花费￥10元购买，确定购买吗？", GameRun.Text("Main/msgBox/uiMsg"));
		// Confirming the purchase loads Play in challenge mode; the timer is what the challenge
		// mode shows.
		GameRun.Do("click Main/msgBox/uiOK", "wait 0.2");
		Assert.Equal(GameMode.challenge, GameLogic.gameMode);
		Assert.True(GameRun.Shown("Play/levelManager/gameTimer"));

		// Launched again: no box, straight into the challenge.
		GameRun.Start("Main", down, null, save);
		// The purchase was stored in the kept save, so the same click now loads Play without the
		// message box.
		GameRun.Do("click Main/menu/start", "click Main/modeSelector/challengeMode", "wait 0.2");
		Assert.Equal("Play", Application.loadedLevelName);
		Assert.Equal(GameMode.challenge, GameLogic.gameMode);
	}

	[Fact]
	public void MusicSliderSetsThePlayingVolumeAndIsSaved()
	{
		string save = GameRun.Start("Main", down);
		// Back closes the options panel; the volume is checked on the AudioSource that is playing,
		// not on the slider.
		GameRun.Do("click Main/menu/option", "set Main/option/music/slider 0.3", "click Main/option/back");
		Assert.Equal(0.3f, Music().volume, 3);
		Assert.True(Music().isPlaying);
		// The end of input quits the game, which saves the settings.
		Host.End();
		// The value is checked as text in the prefs file, so "0.3" must be written exactly in that
		// form.
		Assert.Contains("GameData.musicVolume\t0.3", File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt")));

		// A relaunch on the same save applies the stored volume at start, before the options panel
		// is ever opened.
		GameRun.Start("Main", down, null, save);
		Assert.Equal(0.3f, Music().volume, 3);
		GameRun.Do("click Main/menu/option", "wait 0.1");
		Assert.Equal(0.3f, GameRun.Get<UISlider>("Main/option/music/slider").value, 3);
	}

	[Fact]
	public void TeachingPagesSnapToTheNextPageAndBackCloses()
	{
		GameRun.Start("Main", down);
		// The drag of -700 is shorter than the 900-pixel page, yet the panel snaps fully to the
		// next page; the one-second wait lets the snap finish.
		GameRun.Do("click Main/menu/teach", "drag Main/teach -700", "wait 1");
		// A page is as wide as the screen at 600 high: 900 pixels.
		Assert.Equal(-900f, Host.Find("Main/teach").transform.localPosition.x);
		// The clip offset moves by the opposite amount, +900 against -900, so the panel's visible
		// window stays over the second page.
		Assert.Equal(900f, GameRun.Get<UIPanel>("Main/teach").clipOffset.x);
		GameRun.Do("key Escape");
		Assert.False(GameRun.Shown("Main/teach"));
	}

	[Fact]
	public void BackKeyAsksBeforeQuitting()
	{
		GameRun.Start("Main", down);
		// On the Main scene Escape opens the quit box instead of quitting.
		GameRun.Do("key Escape");
		Assert.Equal("您真的要退出游戏吗？", GameRun.Text("Main/msgBox/uiMsg"));
		GameRun.Do("click Main/msgBox/uiCancel");
		Assert.False(GameRun.Shown("Main/msgBox"));
		Assert.False(Engine.hasQuit);
		// A second Escape opens the box again, and only OK quits.
		GameRun.Do("key Escape", "click Main/msgBox/uiOK");
		Assert.True(Engine.hasQuit);
	}

	/// <summary>Another player: a save and a name of its own, its results sent once the boards came.</summary>
	internal static void Player(string server, string name, int score, int stars)
	{
		// The save holds only a name, so each call logs in as a separate player with its own
		// results.
		GameRun.Start("Main", server, null, Saved("GameClient.showName\t" + name));
		GameRun.Do("click Main/menu/ranking", "wait 0.1");
		// Sending waits until the tip box has gone, since the results are to be sent only once the
		// boards have arrived.
		Assert.True(GameRun.Until(() => !GameRun.Shown("Main/tipBox")));
		GameClient.instance.SendChallengeComplete(score, 0);
		GameClient.instance.SendStageComplete(1, stars);
		GameClient.instance.SendGetRankingList();
		// myStageOrderID stays -1 until a ranking reply places this player on the stage board, so
		// reaching zero or more shows that the stage result was counted.
		Assert.True(GameRun.Until(() => GameClient.instance.GetAccountInfo().myStageOrderID >= 0));
	}

	[Fact]
	public void LeaderboardRenamesFirstThenFillsAndPagesBothBoards()
	{
		GameRun.WithServer(address =>
		{
			// Six players with challenge scores of 100 to 600 and 1 to 6 stars, so P6 leads both
			// boards.
			for (int i = 1; i <= 6; i++) Player(address, "P" + i, i * 100, i);
			GameRun.Start("Main", address);
			GameRun.Do("click Main/menu/ranking");
			// The player here has no saved name, so the ranking button opens the rename dialog
			// first and not the list.
			Assert.False(GameRun.Shown("Main/rankingList"));
			GameRun.Do("set Main/changeName/nameInput Me", "click Main/changeName/ok", "wait 0.1");
			Assert.Equal("Me", PlayerPrefs.GetString("GameClient.showName"));
			Assert.True(GameRun.Until(() => !GameRun.Shown("Main/tipBox") && GameRun.Shown("Main/rankingList/challengeMode/challengeList1")));
			string list = "Main/rankingList/";
			// Six entries at five rows a page give two pages; page 2 shows only entry 6, P1 with
			// 100, and hides row 2.
			Assert.Equal("2", GameRun.Text(list + "uiPageCount"));
			Assert.Equal("P6", GameRun.Text(list + "challengeMode/challengeList1/showName"));
			Assert.Equal("600", GameRun.Text(list + "challengeMode/challengeList1/score"));
			// "Me" has sent no results, so it holds no place and "?" is shown.
			Assert.Equal("?", GameRun.Text(list + "myOrderID"));
			GameRun.Do("click " + list + "rightPage");
			Assert.Equal("2", GameRun.Text(list + "uiPageID"));
			Assert.Equal("6", GameRun.Text(list + "challengeMode/challengeList1/orderID"));
			Assert.Equal("P1", GameRun.Text(list + "challengeMode/challengeList1/showName"));
			Assert.False(GameRun.Shown(list + "challengeMode/challengeList2"));
			// Switching to the stage board goes back to page 1 and hides the challenge rows.
			GameRun.Do("click " + list + "stageRank");
			Assert.True(GameRun.Shown(list + "stageMode"));
			Assert.False(GameRun.Shown(list + "challengeMode/challengeList1"));
			Assert.Equal("1", GameRun.Text(list + "uiPageID"));
			Assert.Equal("P6", GameRun.Text(list + "stageMode/stageList1/showName"));
			Assert.Equal("6", GameRun.Text(list + "stageMode/stageList1/starCount"));
			GameRun.Do("click " + list + "back");
			Assert.False(GameRun.Shown("Main/rankingList"));
		});
	}

	[Fact]
	public void LeaderboardWithTheServerDownTipsThenCloses()
	{
		// A saved name skips the rename dialog, so the ranking button goes straight to connecting.
		GameRun.Start("Main", down, null, Saved("GameClient.showName\tMe"));
		GameRun.Do("click Main/menu/ranking");
		// The failure arrives some time after the click, so the test polls for it over frames.
		Assert.True(GameRun.Until(() => GameRun.Shown("Main/tipBox") && GameRun.Text("Main/tipBox/uiMsg") == "连接到服务器失败，请稍后重试"));
		Assert.True(GameRun.Shown("Main/rankingList"));
		// The tip box stays up for about three seconds, then closes together with the ranking
		// list.
		GameRun.Do("wait 3.1");
		Assert.False(GameRun.Shown("Main/tipBox"));
		Assert.False(GameRun.Shown("Main/rankingList"));
	}

	[Fact]
	public void ShareGameWritesTheScreenshotAndTellsSuccess()
	{
		string save = GameRun.Start("Main", down);
		GameRun.Do("click Main/menu/share", "click Main/shareGame/widgets/uiOK", "wait 0.1");
		// The screenshot is written into the save folder of this run; the first four bytes match
		// the PNG file signature.
		byte[] png = File.ReadAllBytes(Path.Combine(save, "Screenshot.png"));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[0..4]);
		Assert.False(GameRun.Shown("Main/shareGame/widgets"));
		Assert.Equal("分享成功", GameRun.Text("Main/msgBox/uiMsg"));
	}

	[Fact]
	public void StageSelectRefusesALockedLevelAndStartsAnUnlockedOne()
	{
		// With level 1 unlocked, stage mode stops at the level selector instead of starting the
		// tutorial.
		GameRun.Start("Main", down, null, Saved("GameData.unlockLevelID\t1"));
		GameRun.Do("click Main/menu/start", "click Main/modeSelector/stageMode", "wait 0.2");
		string sel = "Play/levelManager/levelSelector/";
		GameRun.Do("click " + sel + "right");
		Assert.Equal("6", GameRun.Text(sel + "levelGrid/cellList0/LevelNum2"));
		GameRun.Do("click " + sel + "left");
		Assert.True(GameRun.Shown(sel + "levelGrid/cellList2/locker"));
		// The locked cell does not sit where the unlocked one does.
		Assert.NotEqual(Host.Find(sel + "levelGrid/cellList1").transform.position, Host.Find(sel + "levelGrid/cellList2").transform.position);
		// Clicking a locked level gives only the message, and no level starts.
		GameRun.Do("click " + sel + "levelGrid/cellList2", "wait 0.2");
		Assert.Equal("需要先解锁第[ff0000]1[-]关才能解锁第[ff0000]2[-]关。", GameRun.Text("Play/msgBox/uiMsg"));
		Assert.Equal(GameStatus.none, GameLogic.gameStatus);

		// Once the box is closed, the unlocked level 1 starts and the selector hides.
		GameRun.Do("click Play/msgBox/uiOK1", "click " + sel + "levelGrid/cellList1", "wait 0.2");
		Assert.False(GameRun.Shown("Play/levelManager/levelSelector"));
		Assert.Equal(1, GameLogic.levelID);
		Assert.NotEqual(GameStatus.none, GameLogic.gameStatus);
		Assert.Equal("1", GameRun.Text("Play/levelManager/gameLevel/levelNum"));
	}
}
