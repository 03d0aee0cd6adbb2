using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the Play scene, driven through the scene as the host builds it.</summary>
public class PlayTests
{
	const string lm = "Play/levelManager/";

	static UIPlayer Player
	{
		get { return GameRun.All<UIPlayer>(lm + "entityRoot")[0]; }
	}

	static float X
	{
		get { return Player.transform.localPosition.x / 80f; }
	}

	static UIEntityGroup Column(int x)
	{
		return GameRun.All<UIEntityGroup>(lm + "entityRoot").Find(g => g.xIndex == x);
	}

	// A fixed seed keeps jump types, hands and columns the same from run to run.
	static void Stage(int level, string server = "127.0.0.1:1")
	{
		Random.InitState(level + 1);
		GameRun.Start("Main", server);
		GameData.unlockLevelID = level;
		GameRun.Do("click Main/menu/start", "click Main/modeSelector/stageMode", "wait 0.2");
		if (level > 0) GameRun.Do("click " + lm + "levelSelector/levelGrid/cellList" + level);
		GameRun.Do("wait 4");
	}

	static void Challenge(string server = "127.0.0.1:1")
	{
		Random.InitState(3);
		GameRun.Start("Play", server);
		GameRun.Do("wait 2");
	}

	// Taps the right half at the top of an auto jump, so the jump clears the next column, and waits
	// for the landing; returns the HP the jump costs.
	static int JumpRight()
	{
		for (int i = 0; i < 90 && (Player.status != PlayerStatus.autoJump || Player.jumpStatus != JumpStatus.drop); i++) GameRun.Do("wait 0.03");
		int cost = (int)Player.jumpType * 10;
		GameRun.Do("tap 700 320", "wait 1.5");
		return cost;
	}

	// Shares through the rename that an unnamed player meets first; the share panel then shows.
	static void ShareAs(string button, string name)
	{
		GameRun.Do("click " + lm + button, "set Play/changeName/nameInput " + name, "click Play/changeName/ok");
	}

	// Gives the top box of a column a hand and the player another.
	static UIEntityInfo Duel(int x, BoxType box, HandType hand)
	{
		UIEntityInfo info = Column(x).topBox.entityInfo;
		info.boxType = box;
		info.handType = GameLogic.GetBoxHand(box);
		info.propType = PropType.none;
		GameLogic.handType = hand;
		return info;
	}

	// Dies with the score kept: no HP left when the player next lands.
	static void StageDeath()
	{
		Stage(1);
		GameLogic.score = 1234;
		GameLogic.HP = 0;
		GameRun.Do("wait 2.5");
	}

	[Fact]
	public void TutorialJumpGuideOpensStepsOnClicksAndDeathThereRestartsIt()
	{
		Stage(0);
		string page = lm + "guideBox/page1/";
		Assert.Equal(GameStatus.gameGuide, GameLogic.gameStatus);
		Assert.True(GameRun.Shown(page + "step0"));
		Assert.False(GameRun.Shown(page + "step1"));
		GameRun.Do("tap 700 320", "wait 1");
		Assert.Equal(0, X);
		GameRun.Do("click " + page + "step0/text");
		Assert.True(GameRun.Shown(page + "step1"));
		GameRun.Do("click " + page + "step1/text");
		Assert.False(GameRun.Shown(lm + "guideBox"));
		Assert.Equal(GameStatus.gamePlay, GameLogic.gameStatus);
		GameRun.Do("wait 1.2", "tap 700 320", "wait 1.2");
		Assert.Equal(2, X);
		// The scissor guide met there; left alone the player wears out the box under it and falls.
		page = lm + "guideBox/page2/";
		GameRun.Do("click " + page + "step0/text", "click " + page + "step1/text");
		// The hint hand beside the scissor button shows once the lesson closes.
		Assert.True(GameRun.Shown(lm + "playerHand/hand2"));
		GameLogic.HP = 300;
		GameRun.Do("wait 5");
		Assert.Equal(GameLogic.maxHP / 2, GameLogic.HP);
		Assert.Equal(2, X);
		Assert.True(GameRun.Shown(page + "step0"));
		// The player stands on the box made again under it and lives on.
		GameRun.Do("click " + page + "step0/text", "click " + page + "step1/text", "wait 2.5");
		Assert.Equal(GameStatus.gamePlay, GameLogic.gameStatus);
		Assert.False(GameRun.Shown(lm + "guideBox"));
	}

	[Fact]
	public void TapJumpsTwoColumnsForHpAndTheBoxDuelIsWonLostOrDrawn()
	{
		Stage(1);
		UIEntityInfo won = Duel(2, BoxType.rock, HandType.paper);
		int hp = GameLogic.HP;
		int cost = JumpRight();
		Assert.Equal(2, X);
		Assert.Equal(hp - cost, GameLogic.HP);
		// The landing took 10 HP off the box; the win pushed a new box under it.
		Assert.Equal(20, won.HP);
		Assert.Equal(2, won.yIndex);
		Assert.Equal(2, Column(2).topBox.entityInfo.yIndex);
		Duel(4, BoxType.rock, HandType.scissor);
		JumpRight();
		Assert.Equal(0, Column(4).topBox.entityInfo.yIndex);
		UIEntityInfo drawn = Duel(6, BoxType.rock, HandType.rock);
		JumpRight();
		Assert.Equal(6, X);
		Assert.Equal(BoxType.empty, drawn.boxType);
		Assert.NotEqual(HandType.rock, GameLogic.handType);
		// A box pushed in under a stack carries each box above it up a row.
		UIEntityGroup stack = Column(8);
		UIEntityInfo low = stack.GetEntityEntry(0).entityInfo, high = stack.GetEntityEntry(1).entityInfo;
		stack.PushBox(0);
		Assert.Same(low, stack.GetEntityEntry(1).entityInfo);
		Assert.Same(high, stack.GetEntityEntry(2).entityInfo);
		Assert.Equal(2, high.yIndex);
	}

	[Fact]
	public void HandButtonCostsFiftyHpAndShowsTheNewHand()
	{
		Stage(1);
		GameLogic.handType = HandType.scissor;
		GameRun.Do("click " + lm + "playerHand/rock");
		Assert.Equal(HandType.rock, GameLogic.handType);
		Assert.Equal(950, GameLogic.HP);
		Assert.True(GameRun.Shown(lm + "playerHand/handList2"));
		Assert.False(GameRun.Shown(lm + "playerHand/handList1"));
		Assert.False(GameRun.Shown(lm + "playerHand/handList3"));
	}

	[Fact]
	public void ThirdSuperPowerStartsTheSuperJumpForThreeThousand()
	{
		Stage(1);
		GameLogic.HP = 2000;
		GameRun.Do("click " + lm + "playerSuperPower/superPower", "click " + lm + "playerSuperPower/superPower");
		Assert.Equal(2, GameLogic.superPower.data);
		Assert.Equal(1000, GameLogic.HP);
		Assert.Equal("SuperPower2", GameRun.Get<UISprite>(lm + "playerSuperPower/sp").spriteName);
		GameRun.Do("click " + lm + "playerSuperPower/superPower");
		Assert.Equal(PlayerStatus.superJump, Player.status);
		Assert.Equal(0, GameLogic.superPower.data);
		Assert.Equal(500, GameLogic.HP);
		Assert.Equal(3000, GameLogic.score);
	}

	[Fact]
	public void HudCountsToTheNewHpAndScore()
	{
		Stage(1);
		GameLogic.HP = 1234;
		GameLogic.score = 5678;
		GameRun.Do("wait 0.1");
		Assert.NotEqual("1234/2000", GameRun.Text(lm + "playerHP/hpTxt"));
		GameRun.Do("wait 3");
		Assert.Equal("1234/2000", GameRun.Text(lm + "playerHP/hpTxt"));
		Assert.Equal(1234f / 2000, GameRun.Get<UISprite>(lm + "playerHP/hpSpr").fillAmount, 3);
		Assert.Equal("5678", GameRun.Text("Play/playerScore/scoreText"));
		Assert.Equal("5678", GameRun.Text("Play/playerScore/hiScoreText"));
		// The level banner went with the intro.
		Assert.False(UILevelManager.Instance.gameStart.levelText.gameObject.activeInHierarchy);
	}

	[Fact]
	public void FlagColumnPassesTheStageAndTheServerEnablesShare()
	{
		GameRun.WithServer(address =>
		{
			// Another player ahead, so the player's place is not first by chance.
			MainTests.Player(address, "Ahead", 9999, 3);
			Stage(1, address);
			for (int i = 0; i < 12 && GameLogic.gameStatus != GameStatus.gamePassLevel; i++) JumpRight();
			Assert.Equal(GameStatus.gamePassLevel, GameLogic.gameStatus);
			Assert.Equal(16, X);
			Assert.Equal(2, GameData.unlockLevelID);
			int score = GameLogic.score;
			for (int i = 0; i < 400 && !GameRun.Shown(lm + "gameScore2"); i++) GameRun.Do("wait 0.03");
			Assert.True(GameRun.Shown(lm + "gameScore2"));
			Assert.Equal(0, GameLogic.HP);
			Assert.True(GameLogic.score > score);
			Assert.Equal("1", GameRun.Text(lm + "gameScore2/levelNum"));
			Assert.True(GameRun.Shown(lm + "gameScore2/starList1"));
			Assert.False(GameRun.Shown(lm + "gameScore2/starList2"));
			Assert.Equal(1, PlayerPrefs.GetInt("GameData.levelStar1"));
			Assert.Equal(2, PlayerPrefs.GetInt("GameData.unlockLevelID"));
			UIButton share = GameRun.Get<UIButton>(lm + "gameScore2/uiShare");
			Assert.True(GameRun.Until(() => share.isEnabled));
			ShareAs("gameScore2/uiShare", "Me");
			Assert.Equal("Me", GameRun.Text("Play/shareStage/uiShowName"));
			Assert.Equal("2", GameRun.Text("Play/shareStage/uiOrderID"));
			Assert.Equal("1", GameRun.Text("Play/shareStage/uiScore"));
		});
	}

	[Fact]
	public void StageDeathShowsReviveAndCancelOpensStageSelect()
	{
		StageDeath();
		Assert.Equal(GameStatus.gameOver, GameLogic.gameStatus);
		Assert.True(GameRun.Shown(lm + "gameRevive"));
		GameRun.Do("click " + lm + "gameRevive/cancel");
		Assert.False(GameRun.Shown(lm + "gameRevive"));
		Assert.True(GameRun.Shown(lm + "levelSelector"));
	}

	[Fact]
	public void ReviveKeepsTheScoreWithThousandHpAndPlayResumes()
	{
		StageDeath();
		GameRun.Do("click " + lm + "gameRevive/uiRevive");
		Assert.Equal(GameStatus.gameRevive, GameLogic.gameStatus);
		Assert.Equal(1000, GameLogic.HP);
		Assert.Equal(1234, GameLogic.score);
		GameRun.Do("wait 1.2");
		Assert.Equal(GameStatus.gamePlay, GameLogic.gameStatus);
		JumpRight();
		Assert.Equal(2, X);
	}

	[Fact]
	public void ChallengeClockEndsOnTheScoreScreenWithTheBestAndSharesIt()
	{
		GameRun.WithServer(address =>
		{
			MainTests.Player(address, "Ahead", 99999, 3);
			Challenge(address);
			GameData.hiScoreList[(int)GameMode.challenge].data = 9000;
			GameLogic.score = 4321;
			GameLogic.gameOverCountDown = 0;
			GameRun.Do("wait 3");
			Assert.Equal(":00", GameRun.Text(lm + "gameTimer/timerS"));
			Assert.Equal(GameStatus.gameOver, GameLogic.gameStatus);
			Assert.True(GameRun.Shown(lm + "gameScore1"));
			Assert.Equal("4321", GameRun.Text(lm + "gameScore1/uiScore"));
			Assert.Equal("历史最高分:9000", GameRun.Text(lm + "gameScore1/uiHiScore"));
			// The best score is submitted; the share shows the place and score the server holds.
			Assert.True(GameRun.Until(() => GameRun.Get<UIButton>(lm + "gameScore1/uiShare").isEnabled));
			ShareAs("gameScore1/uiShare", "Me");
			Assert.Equal("2", GameRun.Text("Play/shareChallenge/uiOrderID"));
			Assert.Equal("9000", GameRun.Text("Play/shareChallenge/uiScore"));
		});
	}

	[Fact]
	public void ChallengeRebuildClearsAndRefillsTheOtherColumns()
	{
		Challenge();
		UIEntityGroup own = Column(0);
		List<UIEntityGroup> others = Filled();
		Assert.NotEmpty(others);
		GameLogic.rebuildCountDown = 0;
		for (int i = 0; i < 90 && GameLogic.gameStatus != GameStatus.gameRebuild; i++) GameRun.Do("wait 0.03");
		Assert.Equal(GameStatus.gameRebuild, GameLogic.gameStatus);
		Assert.All(others, g => Assert.Null(g.topBox));
		Assert.NotNull(own.topBox);
		GameRun.Do("wait 3.5");
		Assert.Equal(GameStatus.gamePlay, GameLogic.gameStatus);
		Assert.True(GameLogic.rebuildCountDown > 29);
		Assert.Same(own, Column(0));
		List<UIEntityGroup> refilled = Filled();
		Assert.NotEmpty(refilled);
		Assert.DoesNotContain(refilled, others.Contains);
	}

	// The columns on screen, but the player's, that hold a box.
	static List<UIEntityGroup> Filled()
	{
		return GameRun.All<UIEntityGroup>(lm + "entityRoot").FindAll(g => g.xIndex != 0 && Mathf.Abs(g.xIndex) <= 7 && g.topBox != null);
	}

	[Fact]
	public void BackKeyPausesResumeResumesAndBackLoadsMain()
	{
		Challenge();
		GameRun.Do("key Escape");
		Assert.True(GameLogic.isGamePaused);
		Assert.True(GameRun.Shown(lm + "gamePause"));
		// No stage select in challenge mode.
		GameRun.Do("click " + lm + "gamePause/selectLevel");
		Assert.True(GameRun.Shown(lm + "gamePause"));
		Vector3 at = Player.transform.localPosition;
		GameRun.Do("wait 1");
		Assert.Equal(at, Player.transform.localPosition);
		GameRun.Do("click " + lm + "gamePause/resume", "wait 0.1");
		Assert.False(GameRun.Shown(lm + "gamePause"));
		Assert.False(GameLogic.isGamePaused);
		GameRun.Do("key Escape", "click " + lm + "gamePause/back");
		Assert.True(GameRun.Shown("Main/menu"));
		Assert.False(GameRun.Shown("Play"));
	}

	[Fact]
	public void BuyHpOutsideTheTutorialCannotBeConfirmedAndCancelResumes()
	{
		Stage(1);
		GameRun.Do("click " + lm + "playerHP/buyHP");
		Assert.True(GameRun.Shown("Play/msgBox"));
		Assert.True(GameLogic.isGamePaused);
		Assert.False(GameRun.Get<UIButton>("Play/msgBox/uiOK").isEnabled);
		GameRun.Do("click Play/msgBox/uiOK");
		Assert.True(GameRun.Shown("Play/msgBox"));
		GameRun.Do("click Play/msgBox/uiCancel", "wait 0.1");
		Assert.False(GameRun.Shown("Play/msgBox"));
		Assert.False(GameLogic.isGamePaused);
		Assert.Equal(1000, GameLogic.HP);
	}
}
