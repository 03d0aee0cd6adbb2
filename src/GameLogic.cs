/*
 * Holds game-wide static constants and state, plus helpers for pixel-to-cell conversion, jump
 * tables, weighted random choice and the hand rule. The state covers HP, score, super power, mode,
 * level, hand and countdowns. ResetGame starts a game: it refills HP, clears score and super
 * power, and restarts the countdowns. ReviveGame refills HP but keeps score. HP and score are kept
 * in SecureInt and clamped by their setters.
 */
using UnityEngine;

public class GameLogic
{
	public const int cellHeight = 80;
	public const int cellWidth = 80;
	public const int vertEntityCount = 10;
	
	public const int maxSuperPower = 3;
	public const float superTop = 4;


	public const float moveSpeed = 4.0f;
	public const float flySpeed = 8.0f;
	public const float bumpStayTime = 0.25f;
	public const float rebuildLevelTime = 30;
	public const float boxRiseSpeed = 2;

	public const int gameOverTime = 180;

	public const int HPScoreRatio = 100;

	public const int levelCount = 50;

	/// <summary>
	/// Level 0 of stage mode is the guide level; ResetGame and ReviveGame skip drawing a random
	/// hand there.
	/// </summary>
	public static bool isGuideLevel
	{
		get
		{
			return gameMode == GameMode.stage && levelID == 0;
		}
	}

	// 同LogicCell一致
	public static Vector3 PixelToLogic(Vector3 pos)
	{
		// A cell is 80 pixels each way, so pixel (160, 240) maps to cell (2, 3); z passes through
		// unchanged.
		return new Vector3(pos.x / cellWidth, pos.y / cellHeight, pos.z);
	}
	
	public static Vector3 LogicToPixel(Vector3 pos)
	{
		return new Vector3(pos.x * cellWidth, pos.y * cellHeight, pos.z);
	}
	
	// 不支持Vector2, 改为float
	public static float PixelToLogicX(float x)
	{
		return x / cellWidth;
	}
	
	public static float LogicToPixelX(float x)
	{
		return x * cellWidth;
	}
	
	public static float PixelToLogicY(float y)
	{
		return y / cellHeight;
	}
	
	public static float LogicToPixelY(float y)
	{
		return y * cellHeight;
	}

	static SecureInt HP_;
	/// <summary>
	/// The setter clamps to 0..maxHP, so 2500 stores 2000 and -5 stores 0. maxHP is only read when
	/// HP is set, so changing maxHP does not reclamp the current HP.
	/// </summary>
	public static int HP { get { return HP_.data; } set { HP_.data = value; if (HP_.data < 0) HP_.data = 0; if(HP_.data > maxHP) HP_.data = maxHP; } }
	public static int maxHP = 2000;

	static SecureInt score_;
	/// <summary>
	/// Score is clamped below at 0 and has no upper bound.
	/// </summary>
	public static int score { get { return score_.data; } set { score_.data = value; if (score_.data < 0) score_.data = 0; } }

	public static bool enhancedJump = false;
	public static SecureInt superPower;

	public static bool isGamePaused = false;
	public static bool allowAutoRebuildLevel = true;
	public static GameMode gameMode = GameMode.challenge;
	public static int levelID = 0;
	
	public static GameStatus gameStatus = GameStatus.none;
	public static float rebuildCountDown = 0;
	public static HandType handType = HandType.scissor;
	public static float gameOverCountDown = 0;
	public static bool isCompleteLevel = false;
	public static int guideID = 1;
	public static bool isGuideComplete
	{
		get
		{
			return guideType == GuideType.complete;
		}
	}
	public static int guideX = 0;
	public static GuideType guideType = GuideType.none;
	public static bool isTestMode = false;

	public static int GetSigX(RoleDirection dir)
	{
		switch(dir)
		{
		case RoleDirection.left:
            return -1;
		case RoleDirection.right:
            return 1;
		default:
			return 0;
		}
	}

	public static HandType GetBoxHand(BoxType boxType)
	{
		switch(boxType)
		{
		case BoxType.scissor:
			return HandType.scissor;
		case BoxType.rock:
			return HandType.rock;
		case BoxType.paper:
			return HandType.paper;
		default:
			return HandType.none;
		}
	}

	/// <summary>
	/// Damage grows by 10 per level; superJump and any other type deal 0.
	/// </summary>
	public static int GetJumpDamage(JumpType jt)
	{
		switch(jt)
		{
		case JumpType.level1:
			return 10;
		case JumpType.level2:
			return 20;
		case JumpType.level3:
			return 30;
		}				
		return 0;
	}

	public static int GetJumpDistance(JumpType jumpType)
	{
		// 新版跳起“暂时”为固定高度，相应步数也为固定高度
		switch(jumpType)
		{
		case JumpType.level1:
			return 2;
		case JumpType.level2:
			return 2;
		case JumpType.level3:
			return 2;
		case JumpType.superJump:
            return 20;
		default:
			return 0;
		}
	}

	public static int GetJumpHeight(JumpType jumpType)
	{
		switch(jumpType)
		{
		case JumpType.level1:
			return 2;
		case JumpType.level2:
			return 3;
		case JumpType.level3:
			return 4;
		case JumpType.superJump:
            return 5;
        default:
			return 0;
		}
	}

	// 规则数组
	static int[,] rules = new int[,]{ {0, -1, 1}, {1, 0, -1}, {-1, 1, 0} };

	// 清除方块随机配置表
	public static int[,] fruitEffect = new int[,]
	{
		{0, 0, 0, 0},
		{50, 0, 0, 0},
		{80, 0, 0, 0},
		{100, 0, 0, 0},
		{150, 0, 0, 0},
		{200, 0, 0, 0},
		
		{0, 500, 0, 0},
		{0, 1000, 0, 0},
		{0, 1300, 0, 0},
		{0, 1500, 0, 0},
		{0, 1800, 0, 0},
		{0, 2000, 0, 1},
		{0, 2000, 0, 0},
		{0, 800, 0, 0},
		{0, 0, 0, 0},
	};

	/// <summary>
	/// Column 0 of each row is a weight and column 1 is the value returned. A roll in 0..sum-1
	/// walks the rows, subtracting each weight. With weights 50 and 80, a roll of 60 passes the
	/// first row (60-50=10) and returns the second row's value.
	/// </summary>
	public static int RandomOne(int[,] randList)
	{
		int sigNum = 0;
		int count = randList.GetLength(0);
		for(int i = 0; i < count; i++)
		{
			sigNum += randList[i, 0];
		}
		
		// The integer Random.Range excludes its upper bound, so when the weights sum above zero
		// every roll lands in some row.
		int rr = Random.Range(0, sigNum);
		for(int i=0; i < count; i++)
		{
			int curNum = randList[i, 0];
			if (rr < curNum)
			{
				return randList[i, 1];
			}
			rr -= curNum;
		}

		Debug.Log(randList);
		
		// Reached only when no row wins, such as when every weight is zero; it then returns the
		// first row's column-0 entry.
		return randList[0, 0];
	}

	/// <summary>
	/// Swaps two random positions once per element; a and b may be equal, and then that step
	/// changes nothing.
	/// </summary>
	public static void Shuffle(int[] list)
	{
		int count = list.Length;
		int tr = 0;
		for (int i=0; i<list.Length; i++)
		{
			int a = Random.Range(0, count);
			int b = Random.Range(0, count);
			
			tr = list[a];
			list[a] = list[b];
			list[b] = tr;
		}
	}

	public static void InitGameLogic()
	{
		gameStatus = GameStatus.none;
		ResetGame();
	}
	
	/// <summary>
	/// Draws from 1..3 until the result differs from the current hand, so the hand always changes;
	/// if the current hand is outside 1..3, the first draw is kept.
	/// </summary>
	public static void RandomHand()
	{
		HandType ori = handType;
		do
		{
			handType = (HandType)Random.Range(1, 4);
		}
		while(handType == ori);
	}

	public static void ResetGame()
	{
		superPower.data = 0;
		// Challenge mode starts at maxHP (2000 unless changed); every other mode starts at 1000.
		if (gameMode == GameMode.challenge)
		{
			HP = maxHP;
		}
		else
		{
			HP = 1000;
		}
		score = 0;
		enhancedJump = false;
		rebuildCountDown = rebuildLevelTime;
		gameOverCountDown = gameOverTime;
		isGamePaused = false;
		gameStatus = GameStatus.none;
		isCompleteLevel = false;
        if (GameLogic.isGuideLevel == false)
        {
			RandomHand();
		}
	}

	public static void ReviveGame()
	{
		HP = 1000;
		enhancedJump = false;
		rebuildCountDown = rebuildLevelTime;
		gameOverCountDown = gameOverTime;
		isGamePaused = false;
		// Sets the revive status and leaves score and super power as they were.
		gameStatus = GameStatus.gameRevive;
        if (GameLogic.isGuideLevel == false)
        {
            RandomHand();
		}
	}
	
	/// <summary>
	/// Hands outside scissor..paper give 0. Otherwise each hand's integer value minus 1 indexes
	/// rules, giving 1, 0 or -1. Values 1 against 3 read rules[0,2] = 1, and 1 against 2 read -1.
	/// </summary>
	public static int JudgePower(HandType man, HandType box)
	{
		if (man < HandType.scissor || box < HandType.scissor || man > HandType.paper || box > HandType.paper)
		{
			return 0;
		}		
		return rules[(int)man - 1, (int)box - 1];
	}
	
	public static bool NextLevel()
	{
		// Refuses once levelID reaches levelCount (50), so the highest ID it can produce is 50.
		if (levelID >= GameLogic.levelCount) return false;
		levelID++;
		return true;
	}
}
