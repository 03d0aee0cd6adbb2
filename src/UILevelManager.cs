/*
 * Runs one play scene as a state machine keyed on GameLogic.gameStatus: Update sends each frame to
 * a handler, and during play the player moves on a logical grid. Collision callbacks (BumpBox,
 * BumpWall, BumpFloor, BumpGuideBody) change player and game state. The level is a set of column
 * groups in entityList, keyed by integer x. NewGame clears them, rebuilds them (LoadLevel for
 * stage, RebuildEntityGroup otherwise), shows the columns around the player, stands the player and
 * calls GameStart. Play itself begins only when GamePlay is called. Jumps are planned in
 * BeginJump, which sets start and end points and initialises the shared JumpFormula, and are
 * advanced each frame by UpdateJump.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILevelManager : MonoBehaviour
{
	/// <summary>
	/// Key under which OnInitScene registers this instance with UISceneManager. Instance looks it
	/// up with an "as" cast, so it yields null if a different kind of object is stored under the
	/// key.
	/// </summary>
	public const string wmKey = "UILevelManager";
	public GameObject entityRoot;
    public UIGameStart gameStart;
	public UIGameRevive gameRevive;
	public UIGameScore1 gameScore1;
	public UIGameScore2 gameScore2;
	public UIGamePause gamePause;
	public GameObject gameOption;
	public UIGameTimer gameTimer;
	public UIGameLevel gameLevel;
	public UIPassLevel passLevel;
	public JumpSpring jumpSpring;
	public ClickTrace clickTrace;
	public GameText gameText;
	public UIPlayerHand playerHand;
    public UIPlayerHP playerHP;
	public UIPlayerSuperPower playerSuperPower;
	public UILevelSelector levelSelector;
	public UIGuideBox guideBox;
	/// <summary>
	/// Created on the first NewPlayer call and reused by every later new game or revive.
	/// </summary>
	UIPlayer player;
	/// <summary>
	/// One group per built column. An x index with no entry is a gap, and GetEntityGroup returns
	/// null for it.
	/// </summary>
	Dictionary<int, UIEntityGroup> entityList = new Dictionary<int, UIEntityGroup>();
	/// <summary>
	/// createLeft and createRight hold the outermost built columns. Revive searches up to
	/// createRight for a landing column.
	/// </summary>
	int createLeft;
	int createRight;
	/// <summary>
	/// The inclusive column window shown by the last RefreshEntityGroup. ExplodeLevel and
	/// UpdateRebuild iterate over it.
	/// </summary>
	int visibleLeft;
	int visibleRight;
	/// <summary>
	/// Counts manual jumps since the last BeginStand. BeginManualJump doubles the HP cost for each
	/// one.
	/// </summary>
	int doubleJumpCount;
	/// <summary>
	/// In stage mode, the column holding the flag, set by LoadLevel. PassLevel puts the player on
	/// top of it.
	/// </summary>
	int endPoint;
	float reviveTime;
	/// <summary>
	/// True during the first, waiting phase of a rebuild. UpdateRebuild clears it after one second.
	/// </summary>
	bool isExplodeLevel;
	float rebuildTime;
	/// <summary>
	/// Vertical offset in logical units applied to rebuilt columns while they rise back to 0.
	/// </summary>
	float rebuildRise;
	/// <summary>
	/// Grid cell of the last box hit, stored by BumpBox. UpdateSureBox, AddBox and UpdateAddBox
	/// read it later, after the hit has returned.
	/// </summary>
	int bumpBoxX;
	int bumpBoxY;
	/// <summary>
	/// Set when a guide trigger is hit while the guide cannot be shown yet. BeginStand or GamePlay
	/// consumes it.
	/// </summary>
	bool isFireGuide;
	JumpFormula formula = new JumpFormula();
	
	void OnInitScene()
	{
		UISceneManager.RegisterObject(wmKey,this);
	}
	
	public static UILevelManager Instance
	{
		get
		{
			return UISceneManager.FindObject(wmKey) as UILevelManager;
		}
	}
	
	/// <summary>
	/// Tests and non-stage modes start a game after a 0.01 second delay via Invoke. Stage mode
	/// starts level 0 directly only when GameData.unlockLevelID is below 1. Otherwise it only shows
	/// the level selector and starts no game here.
	/// </summary>
	void Start ()
	{
		GameLogic.InitGameLogic();
		InitUI();
		if(GameLogic.isTestMode)
		{
			Invoke("NewGame",0.01f);
		}
		else
		{
			if(GameLogic.gameMode == GameMode.stage)
			{
				if(GameData.unlockLevelID < 1)
				{
				    GameLogic.levelID = 0;
					Invoke("NewGame",0.01f);
				}
				else
				{
					levelSelector.Show();
				}
			}
			else
			{	
				Invoke("NewGame",0.01f);
			}
		}
	}
	
	/// <summary>
	/// Challenge mode shows the timer and stage mode shows the level label. Any other mode leaves
	/// both objects as they are in the scene.
	/// </summary>
	void InitUI()
	{
		switch (GameLogic.gameMode)
		{
		case GameMode.challenge:
			gameTimer.gameObject.SetActive(true);
			gameLevel.gameObject.SetActive(false);
			break;
		case GameMode.stage:
			gameTimer.gameObject.SetActive(false);
			gameLevel.gameObject.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Statuses without a case here, such as gameGuide, get no per-frame update, so player movement
	/// and countdowns stop while they last.
	/// </summary>
	void Update ()
	{
		switch(GameLogic.gameStatus)
		{
		case GameStatus.gameStart:
			UpdateGameStart();
			break;
		case GameStatus.gamePlay:
			UpdateGamePlay();
			break;
		case GameStatus.gameSureBox:
			UpdateSureBox();
			break;
		case GameStatus.gameOver:
			UpdateGameOver();
			break;
		case GameStatus.gameRebuild:
			UpdateRebuild();
			break;
		case GameStatus.gamePassLevel:
			UpdatePassLevel();
			break;
		case GameStatus.gameRevive:
			UpdateRevive();
			break;
		case GameStatus.gameAddBox:
			UpdateAddBox();
			break;
		}
	}
	
	void UpdateGameStart()
	{
	}
	
	/// <summary>
	/// While paused, play resumes by itself as soon as no popup is open. Columns are refreshed only
	/// when the player's rounded x index changes. For example, x moving from 2.4 to 2.6 changes the
	/// index from 2 to 3.
	/// </summary>
	void UpdateGamePlay()
	{
		if(GameLogic.isGamePaused)
		{
            if(!UISceneManager.GetInstance().HasShowPopup())
			{
				ResumeGame();
			}
		}
		else
		{
			if(UIUtils.IsBackKey())
			{
				PauseGame();
				return;
			}
			int oldIndex = GetPlayerIndexX();
			UpdatePlayer();
			int newIndex = GetPlayerIndexX();
			
			if(oldIndex != newIndex)
			{
				RefreshEntityGroup();
			}
		}
	}
	
	/// <summary>
	/// Rebuilds in two phases after ExplodeLevel. First it waits one second, then regenerates every
	/// column except the player's, refreshes visibility and drops the visible columns to -10.
	/// Second, it raises them at 5 units per second, so they take two seconds to reach 0. It then
	/// restarts rebuildCountDown and returns to gamePlay. The player's column is skipped in both
	/// phases, so the ground under the player never moves.
	/// </summary>
	void UpdateRebuild()
	{
		float RiseSpeed = 5f;
		int playerIndexX = GetPlayerIndexX();
		if(isExplodeLevel)
		{
			rebuildTime += Time.deltaTime;
			if(rebuildTime > 1f)
			{
				isExplodeLevel = false;
				RebuildEntityGroup(false);
				RefreshEntityGroup();
				UIAudioPlay.PlaySound("Rebuild");
				rebuildRise = -10f;
				for(int i=visibleLeft; i<=visibleRight; i++)
				{
					if(i == playerIndexX)
					{
						continue;
					}
					UIEntityGroup group = GetEntityGroup(i);
					if(null == group)
					{
						continue;
					}
					Vector3 pos = group.transform.localPosition;
					pos.y = GameLogic.LogicToPixelY(rebuildRise);
					group.transform.localPosition = pos;
				}
			}
		}
		else
		{
			rebuildRise += RiseSpeed * Time.deltaTime;
			// Clamped to exactly 0 before the loop below runs, so the last frame places every
			// column at its resting height.
			if(rebuildRise > 0)
			{
				rebuildRise = 0;
				GameLogic.rebuildCountDown = GameLogic.rebuildLevelTime;
                GameLogic.gameStatus = GameStatus.gamePlay;
			}
			for(int i=visibleLeft; i<=visibleRight; i++)
			{
				if(i == playerIndexX)
				{
					continue;
				}
				UIEntityGroup group = GetEntityGroup(i);
				if(group == null)
				{
					continue;
				}
				Vector3 pos = group.transform.localPosition;
				pos.y = GameLogic.LogicToPixelY(rebuildRise);
				group.transform.localPosition = pos;
			}
		}
	}
	
	/// <summary>
	/// reviveTime is set to 1 by Revive, so this status lasts one second before play resumes.
	/// </summary>
	void UpdateRevive()
	{
		reviveTime -= Time.deltaTime;
		if(reviveTime <= 0f)
		{
			GameLogic.gameStatus = GameStatus.gamePlay;
		}
	}
	
	/// <summary>
	/// Replays the stored hit after half a second. The status goes back to gamePlay first, because
	/// BumpBox handles a hit only during gamePlay and otherwise just stands the player.
	/// </summary>
	void UpdateSureBox()
	{
		player.actionTime += Time.deltaTime;
		if(player.actionTime > 0.5f)
		{
			player.actionTime = 0f;
			GameLogic.gameStatus = GameStatus.gamePlay;
			UIEntityGroup group = GetEntityGroup(bumpBoxX);
			UIEntityEntry entry = group.GetEntityEntry(bumpBoxY);
			BumpBox(entry.entity);
		}
	}
	
	void UpdateGameOver()
	{
	}
	
	/// <summary>
	/// After half a second standing, the player does a level2 auto jump in place and spins the body
	/// at 2000 degrees per second while rising, if isJumpReady is set. If the landing reaches
	/// BumpBox, it calls BeginStand because the status is not gamePlay, so the stand and jump cycle
	/// repeats.
	/// </summary>
	void UpdatePassLevel()
	{
		float dt = Time.deltaTime;
		player.actionTime += dt;
		float lx = GetPlayerX();
		float ly = GetPlayerY();
		switch (player.status)
		{
		case PlayerStatus.stand:
			if(player.actionTime > 0.5f)
			{
				player.jumpType = JumpType.level2;
				BeginAutoJump();
			}
			break;
		case PlayerStatus.autoJump:
			bool isPeak = false;
			bool crossY = false;
			switch (player.jumpStatus)
			{
			case JumpStatus.rise:
				ly = formula.UpdateTime(dt, out isPeak, out crossY);
				SetPlayerXY(lx,ly);
				if(isPeak)
				{
					BeginDrop();
				}
				else
				{
					if(player.jumpType == JumpType.level2 && player.isJumpReady)
					{
						Vector3 euler2 = player.body.transform.localEulerAngles;
						euler2.z += dt * 2000f;
						player.body.transform.localEulerAngles = euler2;
					}
				}
				break;
			case JumpStatus.drop:
				ly = formula.UpdateTime(dt, out isPeak, out crossY);
				SetPlayerXY(lx,ly);
				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// Pauses only during unpaused gamePlay with no popup open. Broadcasts OnGamePause to this
	/// object's children, closes the popup list and then shows the pause panel.
	/// </summary>
	public void PauseGame()
	{
		if(UISceneManager.GetInstance().HasShowPopup())
		{
			return;
		}
		
		if(GameLogic.gameStatus != GameStatus.gamePlay)
		{
			return;
		}
		
		if(GameLogic.isGamePaused)
        {
            return;
        }
		
		GameLogic.isGamePaused = true;
		BroadcastMessage("OnGamePause",SendMessageOptions.DontRequireReceiver);
		UISceneManager.GetInstance().ClosePopupList();
		gamePause.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Does nothing unless paused, and waits while any popup is still open. UpdateGamePlay retries
	/// this every frame.
	/// </summary>
	public void ResumeGame()
	{
		if(!GameLogic.isGamePaused)
        {
            return;
        }
		
		if(UISceneManager.GetInstance().HasShowPopup())
		{
			return;
		}
		
		GameLogic.isGamePaused = false;
		BroadcastMessage("OnGameResume",SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// rebuildCountDown does not run during a super jump, but gameOverCountDown always runs.
	/// BumpBox checks both when the player lands in challenge mode.
	/// </summary>
	void UpdatePlayer()
	{
		if (null == player)
			return;
		
		if(GameLogic.isGamePaused)
		{
			return;
		}

		if(player.status != PlayerStatus.superJump)
		{
			GameLogic.rebuildCountDown -= Time.deltaTime;
		}
		GameLogic.gameOverCountDown -= Time.deltaTime;
		
		switch (player.status)
		{
		case PlayerStatus.stand:
			UpdateStand();
			break;
		case PlayerStatus.autoJump:
		case PlayerStatus.manualJump:
		case PlayerStatus.superJump:
			UpdateJump();
			break;
		}
	}
	
	/// <summary>
	/// Horizontal position is left unchanged. Only the formula's height is applied, so the player
	/// falls straight down.
	/// </summary>
	void UpdateFreeFall()
	{
		float dt = Time.deltaTime;
		player.actionTime += dt;
		float lx = GetPlayerX();
		float ly = GetPlayerY();
		bool isPeak = false;
		bool crossY = false;
		ly = formula.UpdateTime(dt, out isPeak, out crossY);
		SetPlayerXY(lx,ly);
	}
	
	/// <summary>
	/// Drives the column rise started by AddBox. While the player is at or above riseBoxDown, the
	/// player is carried to one unit above the riseBoxUp box's current height. When the rise ends,
	/// the hit box is revealed with a shine. The player then falls if that box is at or above the
	/// player's row, and stands otherwise.
	/// </summary>
	void UpdateAddBox()
	{
		float dt = Time.deltaTime;
		player.actionTime += dt;
		int indexX = GetPlayerIndexX();
		int indexY = GetPlayerIndexY();
		UIEntityGroup group = GetEntityGroup(indexX);
		group.UpdateRise(dt);
		if(indexY >= group.riseBoxDown)
		{
			UIEntityEntry entry = group.GetEntityEntry(group.riseBoxUp);
			float ry = GameLogic.PixelToLogicY(entry.box.transform.localPosition.y);
			ry += 1;
			SetPlayerXY(GetPlayerX(),ry);
		}
		if(group.isRise == false)
		{
			GameLogic.gameStatus = GameStatus.gamePlay;
			group.ShowEntity(bumpBoxY);
			group.GetEntityEntry(bumpBoxY).box.ShowShine();
			if(bumpBoxY >= indexY)
			{
				FreeFall();
			}
			else
			{
				BeginStand();
			}
		}
	}
	
	/// <summary>
	/// The reward text appears 40 pixels above the prop. A super jump starts only if the reward
	/// fills the super power during gamePlay.
	/// </summary>
	public void UsePropComplete(GameObject other)
	{
		UIProp prop = other.GetComponent<UIProp>();
		PropType propType = prop.entityInfo.propType;
		RewardProp(propType,other.transform.position + new Vector3(0,40,0));
		if(GameLogic.gameStatus == GameStatus.gamePlay)
		{
			if(GameLogic.superPower.data >= GameLogic.maxSuperPower)
			{
				BeginSuperJump();
			}
		}
	}
	
	public void UseProp(GameObject other)
	{
		UIAudioPlay.PlaySound("UseProp");
		UIEntity entity = other.GetComponent<UIEntity>();
		UIEntityGroup group = GetEntityGroup(entity.xIndex);
		group.DestroyEntity(entity.yIndex,true);
	}
	
	/// <summary>
	/// Each prop type selects a row of GameLogic.fruitEffect. Column 0 is added to HP, column 1 to
	/// score, column 3 to super power, and a value of 1 in column 2 turns on enhancedJump.
	/// </summary>
	void RewardProp(PropType propType,Vector3 pos)
	{
		if(propType == PropType.none)
		{
			return;
		}
		
		int effect = GameLogic.fruitEffect[(int)propType,0];
		GameLogic.HP += effect;
		gameText.ShowHP(player.transform.position + new Vector3(0,GameLogic.cellHeight,0),effect);
		
		effect = GameLogic.fruitEffect[(int)propType,1];
		GameLogic.score += effect;
		gameText.ShowScore(pos,effect);
		
		effect = GameLogic.fruitEffect[(int)propType,2];
		if(effect == 1)
		{
			GameLogic.enhancedJump = true;
		}
		
		effect = GameLogic.fruitEffect[(int)propType,3];
		GameLogic.superPower.data += effect;
	}
	
	/// <summary>
	/// Resolves a hit on a box. A hit in the player's own column is a landing or a head hit, and
	/// the result depends on the box's remaining HP, content and hand type. A hit from another
	/// column is a side hit: it breaks a box with no HP left, rewards its prop and bounces the
	/// player back. Outside gamePlay the player only stands.
	/// </summary>
	public void BumpBox(GameObject other)
	{
		if(GameLogic.gameStatus != GameStatus.gamePlay)
		{
			BeginStand();
			return;
		}
		if(player.status == PlayerStatus.superJump &&
			player.jumpStatus == JumpStatus.rise)
		{
			return;
		}
		int playerIndexX = GetPlayerIndexX();
		int playerIndexY = GetPlayerIndexY();
		
		UIEntity hitEntity = other.GetComponent<UIEntity>();
		UIBox hitBox = other.GetComponent<UIBox>();
		
		UIEntityGroup group = GetEntityGroup(hitEntity.xIndex);
		UIEntityInfo entityInfo = hitBox.entityInfo;
		// A column still rising from AddBox ignores hits until the rise finishes.
		if(group.isRise)
		{
			return;
		}
		
		bumpBoxX = entityInfo.xIndex;
		bumpBoxY = entityInfo.yIndex;
		BoxType boxType = entityInfo.boxType;
		PropType propType = entityInfo.propType;
        // During a super jump's flight, each box hit is destroyed with an explosion and the player
        // keeps flying.
        if(player.status == PlayerStatus.superJump )
		{
			if(player.jumpStatus == JumpStatus.rise ||
			   player.jumpStatus == JumpStatus.fly)
			{
				UIAudioPlay.PlaySound("BoxExplode");
				group.DestroyEntity(entityInfo.yIndex,false);
				
				group.CreateExplode(entityInfo.yIndex);
				return;
			}
        }
		
		// Metal boxes never lose HP. Other boxes lose 10 per hit, so HP 30 breaks on the third
		// hit.
		if(hitBox.entityInfo.boxType!=BoxType.metal)
		{
			hitBox.entityInfo.HP -= 10;
			hitBox.UpdateUI();
			UIAudioPlay.PlaySound("BoxCraze");
		}
		
		if(playerIndexX == hitEntity.xIndex)
		{
			// In stage mode, any hit in an end-point column finishes the level before HP or box
			// state is checked.
			if(GameLogic.gameMode == GameMode.stage&&group.groupType==EntityGroupType.endPoint)
			{
				PassLevel();
				return;
			}
			if(GameLogic.HP <= 0)
			{
			    GameOver(true);
			}
			else
			{
				if(hitEntity.entityInfo.HP <= 0)
				{
					// The box is gone, so the player falls from the current height instead of
					// bouncing.
					player.jumpStatus = JumpStatus.freeFall;
					formula.Init(GetPlayerY());
					ExplodeBox(hitBox);
				}
				else
				{
					UIEntityInfo info = hitBox.entityInfo;
					// Only boxes with content are consumed. An unknown box has its real type
					// resolved and shown first. The box then becomes empty and its prop is
					// cleared, so a second hit finds nothing. The local boxType and propType keep
					// the values from before the reset.
					if((info.boxType != BoxType.empty && info.boxType != BoxType.metal) || info.propType != PropType.none)
					{
						if(info.boxType == BoxType.unknow)
						{
							hitBox.SureBoxType();
							group.ShowBoxIcon(hitBox);
							boxType = hitBox.entityInfo.boxType;
							propType = hitBox.entityInfo.propType;
						}
					    HandType handType = hitBox.entityInfo.handType;
						info.propType = PropType.none;
						hitBox.SetBoxType(BoxType.empty);
						
						if(propType == PropType.none)
						{
							if(boxType != BoxType.empty)
							{
								// Compares the player's current hand with the box's hand. A
								// positive result pushes a new box under the player. A negative
								// result explodes the box. A draw gives the player a new random
								// hand and tells listeners with OnChangeHand.
								int result = GameLogic.JudgePower(GameLogic.handType,handType);
								if(result > 0)
								{
									AddBox();
									return;
								}
								else if(result < 0)
								{
									ExplodeBox(hitBox);
									if(entityInfo.yIndex >= playerIndexY)
									{
										BeginBump(true);
									}
									return;
								}
								else
								{
									UIAudioPlay.PlaySound("draw");
									GameLogic.RandomHand();
									UISceneManager.GetInstance().BroadcastMessage("OnChangeHand",SendMessageOptions.DontRequireReceiver);
								}
							}
						}
						else
						{
							RewardProp(propType,hitBox.transform.position + new Vector3(0,40,0));
							
							if(GameLogic.superPower.data >= GameLogic.maxSuperPower)
							{
								BeginSuperJump();
								return;
							}
						}
					}
					
					// A box in the player's row or above means a head hit, so the player bounces.
					// Otherwise the player has landed. In challenge mode a landing then checks the
					// countdowns, and game over takes priority over exploding the level.
					if(entityInfo.yIndex >= playerIndexY)
					{
						BeginBump(true);
					}
					else
					{
						BeginStand();
						if(GameLogic.gameMode == GameMode.challenge)
						{
							if(GameLogic.gameOverCountDown <= 0f)
							{
								GameOver(false);
							}
							else
							if(GameLogic.rebuildCountDown <= 0f)
							{
								ExplodeLevel();
							}
						}
					}
				}
			}
		}
		else
		{
			if(hitEntity.entityInfo.HP <= 0)
			{
				ExplodeBox(hitBox);
				if(propType != PropType.none)
				{
					RewardProp(propType,hitBox.transform.position + new Vector3(0,40,0));
				}
			}
			BeginBump(false);
		}
	}
	
	public void BumpWall(GameObject other)
	{
		FreeFall();	
	}
	
	/// <summary>
	/// Snaps x to the nearest column and y to 0 before ending the game as a death.
	/// </summary>
	public void BumpFloor(GameObject other)
	{
		UIAudioPlay.PlaySound("BumpFloor");
		SetPlayerXY(GetPlayerIndexX(),0);
		GameOver(true);
	}
	
	public void BumpGuideWall(GameObject other)
	{
		FreeFall();
	}
	
	
	/// <summary>
	/// Records the guide id and removes the trigger. The guide is shown at once only when the
	/// player stands during play; otherwise it is deferred through isFireGuide.
	/// </summary>
	public void BumpGuideBody(GameObject other)
	{
		UIGuideItem gi = other.GetComponent<UIGuideItem>();
		GameLogic.guideID = gi.entityInfo.guideID;
		UIEntityGroup group = GetEntityGroup(gi.entityInfo.xIndex);
		group.DestroyEntity(gi.entityInfo.yIndex,false);
		if(GameLogic.gameStatus == GameStatus.gamePlay && player.status == PlayerStatus.stand)
		{
			ShowGuide();
		}
		else
		{
			isFireGuide = true;
		}
	}
	
	/// <summary>
	/// Switching to gameAddBox hands the next frames to UpdateAddBox, which waits for the pushed
	/// column to finish rising.
	/// </summary>
	void AddBox()
	{
		GameLogic.gameStatus = GameStatus.gameAddBox;
        player.bodyAnimator.Play("Stand");
        int playerIndexX = GetPlayerIndexX();
		UIEntityGroup group = GetEntityGroup(playerIndexX);
		group.PushBox(bumpBoxY);
	}
	
	public void ExplodeBox(UIBox box)
	{
		UIAudioPlay.PlaySound("BoxExplode");
		UIEntityInfo info = box.entityInfo;
		UIEntityGroup group = GetEntityGroup(info.xIndex);
		group.DestroyEntity(info.yIndex,false);
		
		group.CreateExplode(info.yIndex);
	}
	
	/// <summary>
	/// Converts the mouse position through the tk2d camera and shows the tap marker at that world
	/// point.
	/// </summary>
	void UpdateTrace()
	{
		Vector3 mousePos = Input.mousePosition;
		Vector3 worldPos = UISceneManager.GetInstance().tk2dCamera.ScreenToWorldPoint(mousePos);
		clickTrace.Show(worldPos.x,worldPos.y);
	}
	
	/// <summary>
	/// The player jumps automatically after standing for half a second. A tap before then starts a
	/// manual jump. Taps are ignored in an unfinished guide level whose guide is not a jump guide.
	/// Here a ray hitting any collider counts as a UI tap and is ignored. A tap with negative world
	/// x jumps left, otherwise right.
	/// </summary>
	void UpdateStand()
	{
		player.actionTime += Time.deltaTime;
		if(player.actionTime > 0.5f)
        {
            BeginAutoJump();
        }
        else
		{
			if(GameLogic.isGuideLevel && !GameLogic.isGuideComplete 
			   && GameLogic.guideType != GuideType.jump)
			{
				return;
			}
			if(Input.GetMouseButtonDown(0))
			{
				Vector3 mousePos = Input.mousePosition;
				Ray ray = UISceneManager.GetInstance().uiCamera.ScreenPointToRay(mousePos);
				if (Physics.Raycast(ray))
					return;
				UpdateTrace();
				if(UISceneManager.GetInstance().tk2dCamera.ScreenToWorldPoint(mousePos).x < 0)
				{
					player.jumpDirection = RoleDirection.left;
					BeginManualJump();
				}
				else
				{
					player.jumpDirection = RoleDirection.right;
					BeginManualJump();
				}
			}
		}
	}
	
	void ResetPlayerRotate()
	{
        Vector3 euler = player.body.transform.localEulerAngles;
		euler.z = 0;
		player.body.transform.localEulerAngles = euler;
	}
	
	/// <summary>
	/// A second bump while one is active is ignored. OnBumpComplete runs after
	/// GameLogic.bumpStayTime seconds.
	/// </summary>
	void BeginBump(bool isUp)
	{
		if(player.jumpStatus == JumpStatus.bump)
		{
			return;
		}

		UIAudioPlay.PlaySound("Bump");
		ResetPlayerRotate();
		player.jumpStatus = JumpStatus.bump;
        player.bodyAnimator.Play("Bump");
		player.ShowBump(isUp);
		player.trace.gameObject.SetActive(false);
		player.isBump = true;
		Invoke("OnBumpComplete",GameLogic.bumpStayTime);
	}

    /// <summary>
    /// Snaps x to the nearest column index and restarts the formula from the current height, so the
    /// fall is straight down into that column.
    /// </summary>
    void FreeFall()
    {
        ResetPlayerRotate();
        player.jumpStatus = JumpStatus.freeFall;
        player.bodyAnimator.Play("Land");
        float lx = GetPlayerIndexX();
		float ly = GetPlayerY();
		SetPlayerXY(lx,ly);
		formula.Init(ly);
    }
	
	/// <summary>
	/// If super power is full when the bump ends, a super jump starts from the current spot.
	/// Otherwise the player falls. Nothing happens if a super jump is already under way.
	/// </summary>
	void OnBumpComplete()
	{
		player.HideBump();
		if(player.status == PlayerStatus.superJump)
		{
			return;
		}
		
		if(GameLogic.superPower.data >= GameLogic.maxSuperPower)
		{
			SetPlayerXY(GetPlayerIndexX(), GetPlayerY());
			BeginSuperJump();
			return;
		}
		
		FreeFall();
	}
	
	/// <summary>
	/// Returns the first free row above a column's top box, or 0 for a gap or an empty column. For
	/// example, a top box at yIndex 2 gives 3.
	/// </summary>
	float GetTop(int xIndex)
	{
		float top = 0;
        UIEntityGroup group = GetEntityGroup(xIndex);
        if (group != null)
		{
            UIEntityEntry entry = group.topBox;
            if (entry != null)
			{
                top = entry.entityInfo.yIndex + 1;
            }
        }
		return top;
	}
	
	/// <summary>
	/// Moves x toward endPoint at flySpeed during a super jump and at moveSpeed otherwise. Once the
	/// distance from the start exceeds the planned span, x is clamped to endPoint exactly. For
	/// example, with start 2 and end 4, x 4.1 becomes 4. That exact equality is what UpdateX,
	/// CheckDoubleJump and the fly case use to detect arrival.
	/// </summary>
	float UpdateX(float dt, int sig)
	{
		float ox = GetPlayerX();
		if(sig == 0)
			return ox;
		if(ox == player.endPoint.x)
			return ox;
		if(player.status == PlayerStatus.superJump)
		{
			ox += sig * dt * GameLogic.flySpeed;
		}
		else
		{
			ox += sig * dt * GameLogic.moveSpeed;
		}
		if(Mathf.Abs(ox - player.startPoint.x) > Mathf.Abs(player.endPoint.x - player.startPoint.x))
		{
			ox = player.endPoint.x;
		}
		return ox;
	}

    int GetSig(float x1, float x2)
	{
	
		float _value = x2 - x1;
		if(_value > 0)
		{
			return 1;
		}
		else if(_value < 0)
		{
			return -1;
		}
		return 0;
	}

    void BeginDrop()
    {
        player.jumpStatus = JumpStatus.drop;
        player.bodyAnimator.Play("Land");
		player.trace.gameObject.SetActive(false);
        ResetPlayerRotate();
    }
	
	/// <summary>
	/// Fires a queued tap as a new manual jump only when all of these hold: x has reached the end
	/// column, crossY is reported, the player has not bumped, and HP is above 0. It consumes the
	/// queued tap, so one tap gives at most one extra jump.
	/// </summary>
	bool CheckDoubleJump(bool crossY)
	{
		if(GameLogic.isGuideLevel && !GameLogic.isGuideComplete && GameLogic.guideType != GuideType.jump)
		{
			return false;
		}
		float ox = GetPlayerX();
		if(!player.isBump && crossY && ox==player.endPoint.x && player.isDoubleJump && GameLogic.HP > 0)
		{
			player.isDoubleJump = false;
			player.jumpDirection = player.doubleJumpDirection;
			BeginManualJump();
			return true;
		}
		return false;
	}
	
	void UpdateJump()
	{
		// Capping the step at 0.1 seconds keeps a long frame from moving the jump too far in one
		// update.
		float dt = Time.deltaTime;
		if(dt > 0.1f)
		{
			dt = 0.1f;
		}
		player.actionTime += dt;
		float lx = GetPlayerX();
		float ly = GetPlayerY();
		bool isPeak = false;
		bool crossY = false;
		
		int sig = GetSig(player.startPoint.x,player.endPoint.x);
		switch (player.jumpStatus)
		{
		case JumpStatus.rise:
			ly = formula.UpdateTime(dt, out isPeak, out crossY);
			if(player.status == PlayerStatus.superJump)
			{
				SetPlayerXY(lx,ly);
                if (isPeak)
                {
                    player.jumpStatus = JumpStatus.fly;
					player.trace.gameObject.SetActive(true);
                }
			}
			else
			{
				lx = UpdateX(dt, sig);
				SetPlayerXY(lx,ly);
				if(isPeak)
				{
					BeginDrop();
				}
				else
				{
					if(player.jumpType == JumpType.level2 && player.isJumpReady)
					{
						Vector3 euler = player.body.transform.localEulerAngles;
						euler.z += dt * 2000f;
						player.body.transform.localEulerAngles = euler;
					}
					
					if(CheckDoubleJump(crossY))
						break;
				}
			}
			break;
		case JumpStatus.drop:
			if(player.status == PlayerStatus.superJump)
			{
				ly = formula.UpdateTime(dt, out isPeak, out crossY);
				SetPlayerXY(lx,ly);
			}
			else
			{
				ly = formula.UpdateTime(dt, out isPeak, out crossY);
				lx = UpdateX(dt, sig);
				SetPlayerXY(lx,ly);
				if(CheckDoubleJump(crossY))
					break;
				// Landing over a gap or empty column, with no tap queued, plays the struggle
				// animation. isStruggled limits this to once per jump.
				if(crossY &&  lx == player.endPoint.x 
				   && !player.isDoubleJump && !player.isStruggled && GetTop(GetPlayerIndexX()) < 1)
				{
					player.isStruggled = true;
					player.bodyAnimator.Play("Struggle");
					break;
				}
			}
			break;
		case JumpStatus.struggle:
			if(!player.bodyAnimator.Playing)
			{
				BeginDrop();
			}
			else
			{
				if(CheckDoubleJump(true))
					break;
			}
			break;
		case JumpStatus.bump:
			break;
        case JumpStatus.fly:
            lx = UpdateX(dt, sig);
            SetPlayerXY(lx,ly);
            if (lx == player.endPoint.x)
            {
                player.trace.gameObject.SetActive(false);
                BeginDrop();
            }
            break;
		case JumpStatus.freeFall:
			UpdateFreeFall();
			return;
		}
		
		// During auto and manual jumps, a tap that does not hit the UI layer queues a double jump
		// in the side of the tap. CheckDoubleJump fires it later. Super jumps take no taps.
		switch (player.status)
		{
		case PlayerStatus.autoJump:
		case PlayerStatus.manualJump:
			if(Input.GetMouseButtonDown(0))
			{
				Vector3 mousePos = Input.mousePosition;
				Ray ray = UISceneManager.GetInstance().uiCamera.ScreenPointToRay(mousePos);
				RaycastHit hit;
				if (Physics.Raycast(ray,out hit))
				{
					if(hit.collider.gameObject.layer == LayerMask.NameToLayer("UI"))
					{
						return;
					}
				}
				
				UpdateTrace();
				
				player.isDoubleJump = true;				
				Vector3 worldPos = UISceneManager.GetInstance().tk2dCamera.ScreenToWorldPoint(mousePos);
				if(worldPos.x < 0)
				{
					player.doubleJumpDirection = RoleDirection.left;
				}
				else
				{
					player.doubleJumpDirection = RoleDirection.right;
				}
			}
			break;
		}
	}
	
	void SetGroupX(float x)
	{
		Vector3 pos = entityRoot.transform.localPosition;
		pos.x = x;
		entityRoot.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Returns null for a gap, so callers must expect missing columns.
	/// </summary>
	UIEntityGroup GetEntityGroup(int xIndex)
	{
		UIEntityGroup eg = null;
		if (entityList.TryGetValue(xIndex, out eg))
		{
			return eg;
		}
		return null;
	}
	
	/// <summary>
	/// Snaps the player to a grid cell: x is rounded and y is ceiled, so y 2.3 stands on row 3. It
	/// also clears per-jump state and resets the double-jump HP multiplier. Outside gamePlay it
	/// stops there. Otherwise a deferred guide is shown first, and only without one does full super
	/// power start a super jump.
	/// </summary>
	public void BeginStand()
	{
		ResetPlayerRotate();
		int indexX = GetPlayerIndexX();
		int indexY = GetPlayerIndexY();
		SetPlayerXY(indexX,indexY);
		doubleJumpCount = 0;
		
		player.trace.gameObject.SetActive(false);
		player.status = PlayerStatus.stand;
		player.actionTime = 0f;
		player.NewJump();
		player.bodyAnimator.Play("Stand");
        player.isBump = false;
		player.isDoubleJump = false;

		if(GameLogic.gameStatus != GameStatus.gamePlay)
		{
			return;
		}
		
		// A guide trigger hit in mid-air is held in isFireGuide until the player lands here, or
		// until GamePlay starts.
		if(isFireGuide)
		{
			isFireGuide = false;
			ShowGuide();
			return;
		}
		
        if(GameLogic.superPower.data >= GameLogic.maxSuperPower)
		{
			BeginSuperJump();
			return;
		}
	}
	
	/// <summary>
	/// Remembers the player's column as guideX. GameOver respawns the player there while the guide
	/// level is unfinished.
	/// </summary>
	public void ShowGuide()
	{
		GameLogic.guideX = GetPlayerIndexX();
		guideBox.ShowGuide(GameLogic.guideID);
		GameLogic.gameStatus = GameStatus.gameGuide;
	}
	
	/// <summary>
	/// guideBox.hands is indexed by guide id, and a null entry is skipped.
	/// </summary>
	public void HideGuide()
	{	
		guideBox.HideGuide();
		GameLogic.gameStatus = GameStatus.gamePlay;
		GameObject hand = guideBox.hands[GameLogic.guideID];
		if(hand != null)
		{
			hand.SetActive(true);
		}
	}
	
	/// <summary>
	/// Destroys rows 9 down to 0, with explosions, in each visible column except the player's. Rows
	/// above 9 are left in place. Sets gameRebuild, so UpdateRebuild takes over, waits one second
	/// and then regenerates the columns.
	/// </summary>
	void ExplodeLevel()
	{
		GameLogic.gameStatus = GameStatus.gameRebuild;
		
		rebuildTime = 0f;
		int playerIndexX = GetPlayerIndexX();
		for(int i=visibleLeft; i<=visibleRight; i++)
		{
			UIEntityGroup group = GetEntityGroup(i);
			if(null == group)
			{
				continue;
			}
			if(i == playerIndexX)
			{
				continue;
			}
			
			for(int y=9; y>=0; y--)
			{
				group.DestroyEntity(y,false);
				group.CreateExplode(y);
			}
		}
		isExplodeLevel = true;
		
		UIAudioPlay.PlaySound("BoxExplode");
	}
	
    /// <summary>
    /// Empties the super power, awards 3000 points and shows the score one cell above the player.
    /// </summary>
    public void BeginSuperJump()
    {
        GameLogic.superPower.data = 0;
        player.status = PlayerStatus.superJump;
        player.jumpType = JumpType.superJump;
        BeginJump();
		int effect = 3000;
		GameLogic.score += effect;
		gameText.ShowScore(player.transform.position + new Vector3(0,GameLogic.cellHeight,0),effect);
    }
	
	/// <summary>
	/// Left faces the body by turning it 180 degrees around y. Right restores zero rotation.
	/// </summary>
	void TurnPlayer()
	{
		switch (player.jumpDirection)
		{
		case RoleDirection.left:
			player.body.transform.localEulerAngles = new Vector3(0,180,0);
			break;
		case RoleDirection.right:
			player.body.transform.localEulerAngles = new Vector3(0,0,0);
			break;
		}
	}
	
	/// <summary>
	/// Plans a jump from the player's current pixel position. Sounds play only during gamePlay, and
	/// the animation is "Jump" plus the numeric jump type. An auto jump goes straight up by
	/// GetJumpHeight. A super jump picks a landing column and a peak. Any other jump lands distance
	/// columns away in the facing direction.
	/// </summary>
	void BeginJump()
	{
		if (GameLogic.gameStatus == GameStatus.gamePlay)
        {
            switch (player.jumpType)
            {
                case JumpType.superJump:
					UIAudioPlay.PlaySound("SuperJump");
                    break;
                case JumpType.level3:
					UIAudioPlay.PlaySound("JumpReady");
				    if(player.status == PlayerStatus.autoJump)
				    {
					    jumpSpring.Show(player.transform.localPosition);
				    }
                    break;
                default:
					UIAudioPlay.PlaySound("JumpReady");
                    break;

            }
        }
		ResetPlayerRotate();
		TurnPlayer();
		player.bodyAnimator.Stop();
		player.actionTime = 0f;
		player.jumpStatus = JumpStatus.rise;
		player.bodyAnimator.Play("Jump" + (int)(player.jumpType));
		player.isDoubleJump = false;
		player.isBump = false;
		player.isStruggled = false;
		int sig = GameLogic.GetSigX(player.jumpDirection);
		int playerIndexX = GetPlayerIndexX();
		
		player.startPoint = GameLogic.PixelToLogic(player.transform.localPosition);
		
		if(player.status == PlayerStatus.autoJump)
		{
			player.endPoint.x = playerIndexX;
			player.endPoint.y = 0;
			formula.Init(player.startPoint.y, player.startPoint.y + player.GetJumpHeight());
		}
		else
		{
			int distance = player.GetJumpDistance();
			if(player.jumpType == JumpType.superJump)
			{
				// The peak is superTop plus a random integer from 0 to 2, and never below the
				// player's height rounded up.
				float ly = Mathf.Ceil(GetPlayerY());
				float peakTop = GameLogic.superTop + Random.Range(0,3);
				if(peakTop < ly)
				{
					peakTop = ly;
				}
				player.endPoint.x = playerIndexX;
				player.endPoint.y = GetPlayerIndexY();
				// Integer division truncates toward zero. With x 3 the scan starts at column 4 for
				// sig 1 and at column 2 for sig -1. It then visits distance/2 columns two apart.
				// In each column it takes the highest box below the peak, and later columns
				// override earlier ones, so the farthest such column wins. Wall and border columns
				// are skipped. If no column qualifies, the player lands back in the same column.
				int superStepIndex = ((playerIndexX + sig)/2) * 2; 
				for(int i=0; i<distance/2; i++)
				{
					int indexX = superStepIndex+i*(sig*2);
					UIEntityGroup group = GetEntityGroup(indexX);
					if (group != null)
			        {
						if(group.groupType == EntityGroupType.wall || group.groupType == EntityGroupType.border)
						{
							continue;
						}
						for(int y=(int)peakTop-1; y>=0; y--)
						{
							UIEntityEntry entry = group.GetEntityEntry(y);
							if(entry!=null)
							{
								if(entry.entityInfo.entityType == EntityType.box)
								{
									player.endPoint.x = indexX;
									player.endPoint.y = y+1;
									break;
								}
							}
						}
					}
					
				}
				
				formula.Init(player.startPoint.y, peakTop);
			}
			else
			{
				player.endPoint.x = playerIndexX + distance * sig;
				player.endPoint.y = 0;
				
				// distance/2 is integer division before dividing by 4. For example, distance 4
				// gives 2, then 0.5.
				float height = formula.GetFallHeight(distance/2/4f);
				formula.Init(player.startPoint.y, player.startPoint.y + height);

			}
		}
				
		player.BeginJump();
	}
	
	void BeginAutoJump()
	{
		player.status = PlayerStatus.autoJump;

		BeginJump();
	}
	
	float GetPlayerX()
	{
		return GameLogic.PixelToLogicX(player.transform.localPosition.x);
	}
	
	int GetPlayerIndexX()
	{
		return GetIndexX(GetPlayerX());
	}
	
	int GetPlayerIndexY()
	{
		return GetIndexY(GetPlayerY());
	}
	
	/// <summary>
	/// Columns are found by rounding x. Rows are found by ceiling y, so a player slightly above a
	/// row counts as the next row.
	/// </summary>
	public int GetIndexX(float x)
	{
		return Mathf.RoundToInt(x);
	}
	
	public int GetIndexY(float y)
	{
		return Mathf.CeilToInt(y);
	}

    float GetPlayerY()
    {
        return GameLogic.PixelToLogicY(player.transform.localPosition.y);
    }

    /// <summary>
    /// Places the player at z -1 and moves entityRoot to minus the player's pixel x. Because the
    /// player is a child of entityRoot, this keeps the player's horizontal screen position fixed
    /// while the columns scroll.
    /// </summary>
    void SetPlayerXY(float lx, float ly)
    {
		Vector3 pos = player.transform.localPosition;
		pos.x = GameLogic.LogicToPixelX(lx);
		pos.y = GameLogic.LogicToPixelY(ly);
		pos.z = -1;
		player.transform.localPosition = pos;
		
		Vector3 groupPos = entityRoot.transform.localPosition;
		groupPos.x = -pos.x;
		entityRoot.transform.localPosition = groupPos;
    }

    /// <summary>
    /// HP cost is the jump type's value times 10, doubled for each earlier jump since standing.
    /// With a value of 2, the costs are 20, then 40, then 80.
    /// </summary>
    void BeginManualJump()
    {
        player.status = PlayerStatus.manualJump;
        BeginJump();
        float jumpHP = (float)(player.jumpType) * 10;
        float factor = Mathf.Pow(2, doubleJumpCount);
        float xHP = jumpHP * factor;
        ++doubleJumpCount;

        GameLogic.HP -= (int)(xHP);
        gameText.ShowHP(player.transform.position, (int)(-xHP));
    }
	
	/// <summary>
	/// Shows the start panel and broadcasts OnGameStart. It does not enter gamePlay; GamePlay does
	/// that.
	/// </summary>
	public void GameStart()
	{
		if(GameLogic.gameStatus == GameStatus.gameStart)
		{
			return;
		}
		
		GameLogic.gameStatus = GameStatus.gameStart;
		gameStart.Show();
		UISceneManager.GetInstance().BroadcastMessage("OnGameStart",SendMessageOptions.DontRequireReceiver);
	}
    /// <summary>
    /// Any guide deferred while the game was not playing is shown as soon as play begins.
    /// </summary>
    public void GamePlay()
    {
        if(GameLogic.gameStatus == GameStatus.gamePlay)
		{
			return;
		}
		GameLogic.gameStatus = GameStatus.gamePlay;

		if(isFireGuide)
		{
		    isFireGuide = false;
		    ShowGuide();
		}
    }
	
	/// <summary>
	/// The status changes before BeginStand, so BeginStand returns early and neither shows a guide
	/// nor starts a super jump. Playing Cheer afterwards replaces the Stand animation that
	/// BeginStand starts.
	/// </summary>
	public void PassLevel()
	{
		SetPlayerXY(endPoint, GetTop(endPoint));
        UIAudioPlay.PlaySound("NextLevel");
		passLevel.Show();
		GameLogic.gameStatus = GameStatus.gamePassLevel;
		BeginStand();
		player.bodyAnimator.Play("Cheer");
	}
	
    /// <summary>
    /// A guide level never ends. When its guide is complete it revives. When unfinished, it
    /// restores half HP, makes sure the guide column has a box, puts the player back there and
    /// shows the guide again. Other levels end only once. Challenge mode then shows the score after
    /// one second, and stage mode shows the revive panel.
    /// </summary>
    public void GameOver(bool isDie)
    {
		if(GameLogic.isGuideLevel)
		{
			if(GameLogic.isGuideComplete)
			{
				Revive();
			}
			else
			{
				UIAudioPlay.PlaySound("Revive");
				GameLogic.HP = GameLogic.maxHP/2;
				UIEntityGroup group = GetEntityGroup(GameLogic.guideX);
				if(group.topBox == null)
				{
					group.CreateBox(0,BoxType.empty,PropType.none);
					// Drops the shown views, so the refresh below shows the new box too.
					group.Hide();
				}
				SetPlayerXY(GameLogic.guideX,GetTop(GameLogic.guideX));
				RefreshEntityGroup();
				BeginStand();
				ShowGuide();
			}
			return;
		}
		
		if (GameLogic.gameStatus == GameStatus.gameOver)
        {
            return;
        }
        GameLogic.gameStatus = GameStatus.gameOver;
		player.status = PlayerStatus.none;
		player.actionTime = 0;
		UISceneManager.GetInstance().BroadcastMessage("OnGameOver",SendMessageOptions.DontRequireReceiver);
		if(isDie)
		{
			player.bodyAnimator.Play("Die");
			UIAudioPlay.PlaySound("Faint");
			player.haloAnimator.gameObject.SetActive(true);
		}
		
		if(GameLogic.gameMode == GameMode.challenge)
		{
		    Invoke("ShowScoreUI",1.0f);
		}
		else
		{
            Invoke("ShowReviveUI",1.0f);
		}
    }
	
	void ShowReviveUI()
	{
		gameRevive.Show();
	}
	
	public void SureRevive()
	{
		Revive();
	}
	
	public void CancelRevive()
	{
		levelSelector.Show();
	}

	void ShowScoreUI()
	{
		gameScore1.Show();
	}

    /// <summary>
    /// The player prefab is loaded from Resources only once. Each call resets position to column 0,
    /// row 1, facing right, with effects and flags cleared.
    /// </summary>
    void NewPlayer()
    {
        if (null == player)
        {
			GameObject obj = Instantiate(Resources.Load("Play/Player")) as GameObject;
            obj.transform.parent = entityRoot.transform;
			player = obj.GetComponent<UIPlayer>();
        }
		SetPlayerXY(0,1);
        player.status = PlayerStatus.stand;
		player.jumpDirection = RoleDirection.right;
		player.actionTime = 0;
		player.UpdateDirection();
		player.haloAnimator.gameObject.SetActive(false);
        player.HideBump();
		player.trace.gameObject.SetActive(false);
        player.bodyAnimator.Play("Stand");
		player.isDoubleJump = false;
		player.isBump = false;
		ResetPlayerRotate();
		TurnPlayer();
    }

    /// <summary>
    /// Any group already at this index is destroyed first, so an index never has two groups.
    /// </summary>
    void CreateEntityGroup(int xIndex,EntityGroupType egt)
    {
        DestroyEntityGroup(xIndex);
		
		GameObject obj = Instantiate(Resources.Load("Play/EntityGroup")) as GameObject;
        obj.transform.parent = entityRoot.transform;
		obj.transform.localPosition = new Vector3(GameLogic.LogicToPixelX(xIndex),0);
        UIEntityGroup group = obj.GetComponent<UIEntityGroup>();
        group.NewGroup(xIndex, egt);
        entityList[xIndex] = group;
    }
	
	/// <summary>
	/// Removes the entry before destroying the object, so the dictionary never holds a destroyed
	/// group.
	/// </summary>
	void DestroyEntityGroup(int xIndex)
	{
		UIEntityGroup group = null;
		if (!entityList.TryGetValue(xIndex, out group))
		{
			return;
		}
		
		entityList.Remove(xIndex);
		group.DestroyGroup();
		group.transform.parent = null;
		Destroy(group.gameObject);
	}
	
	void ShowEntityGroup(int xIndex)
	{
		UIEntityGroup group = GetEntityGroup(xIndex);
		if(null == group)
		{
			return;
		}
		group.Show();
	}
	
	void HideEntityGroup(int xIndex)
	{
		UIEntityGroup group = GetEntityGroup(xIndex);
		if(null == group)
		{
			return;
		}
		group.Hide();
	}
	
	/// <summary>
	/// Builds a 12-entry pattern: three runs of 1 whose lengths are a shuffle of 1, 2 and 3, each
	/// followed by a run of 0 from a second shuffle. For example, counts 2,1,3 and gaps 3,1,2 give
	/// 1,1,0,0,0,1,0,1,1,1,0,0.
	/// </summary>
	int[] FillBuildList()
	{
		int[] counts = {1,2,3};
		int[] notCounts = {1,2,3};
		int[] list = new int[12];
		int index = 0;
		
		GameLogic.Shuffle(counts);
		GameLogic.Shuffle(notCounts);
		for(int i=0;i<3;i++)
		{
			int c = counts[i];
			for(int j=0;j<c;j++)
			{
				list[index] = 1;
				index++;
			}
			
			int n = notCounts[i];
			for(int j=0;j<n;j++)
			{
				list[index] = 0;
				index++;
			}
		}
		return list;
	}
	
	/// <summary>
	/// Builds the stage level from LevelConfig into columns 0 to width-1, with a wall at -1 and
	/// three end-point columns to the right. With width 10 these are: column 10 with one metal box,
	/// column 11 with two metal boxes and the flag, and column 12 with a metal box and a wall.
	/// endPoint becomes 11. The player starts on top of column 0.
	/// </summary>
	void LoadLevel()
	{
		LevelConfig lc = new LevelConfig();
		lc.levelID = GameLogic.levelID;
		lc.Load();
		createLeft = 0;
        createRight = 0;
        visibleLeft = 0;
        visibleRight = 0;
		if (entityList.Count > 0)
		{
			// Keys are copied first because DestroyEntityGroup removes entries, and a dictionary
			// cannot be changed while it is being enumerated.
			int[] all = new int[entityList.Keys.Count];
			entityList.Keys.CopyTo(all, 0);
			
			foreach (int key in all)
			{
				UIEntityGroup value = null;
				if (!entityList.TryGetValue(key, out value))
				{
					continue;
				}
				DestroyEntityGroup(value.xIndex);
			}
		}
		
		for(int i=0;i<lc.width;i++)
		{
			createRight = i;
			DestroyEntityGroup(createRight);
			GameObject obj = Instantiate(Resources.Load("Play/EntityGroup")) as GameObject;
            obj.transform.parent = entityRoot.transform;
			obj.transform.localPosition = new Vector3(GameLogic.LogicToPixelX(createRight),0);
            UIEntityGroup group = obj.GetComponent<UIEntityGroup>();
            group.NewGroup(createRight, EntityGroupType.none,lc);
            entityList[createRight] = group;
		}
		
		createLeft--;
        CreateEntityGroup(createLeft, EntityGroupType.wall);
		createRight++;
		CreateEntityGroup(createRight, EntityGroupType.endPoint);
        UIEntityGroup endGroup = GetEntityGroup(createRight);
        endGroup.CreateBox(0,BoxType.metal,PropType.none);
		createRight++;
		CreateEntityGroup(createRight, EntityGroupType.endPoint);
        endGroup = GetEntityGroup(createRight);
        endGroup.CreateBox(0,BoxType.metal,PropType.none);
        endGroup.CreateBox(1,BoxType.metal,PropType.none);
        endGroup.CreateProp(2,PropType.flag);
		endPoint = createRight;
		createRight++;
		CreateEntityGroup(createRight, EntityGroupType.endPoint);
        endGroup = GetEntityGroup(createRight);
        endGroup.CreateBox(0,BoxType.metal,PropType.none);
        endGroup.CreateWall();
		
		SetPlayerXY(0,GetTop(0));
	}
	
	/// <summary>
	/// Regenerates the level for challenge mode (columns -10 to 10) or stage mode (0 to 100). A new
	/// game makes a start column under the player. A mid-game rebuild keeps the player's column.
	/// Other columns follow FillBuildList, refilled every 12 columns, with 0 entries left as gaps.
	/// Each side is then closed with a border and a wall, at -11 and -12 and at 11 and 12 in
	/// challenge mode.
	/// </summary>
	void RebuildEntityGroup(bool isNewGame)
    {
        int playerIndexX = GetPlayerIndexX();
        
        createRight = 0;
        createLeft = 0;
        visibleLeft = 0;
        visibleRight = 0;
		
        switch(GameLogic.gameMode)
        {
            case GameMode.challenge:
                createRight = 10;
                createLeft = -10;
                break;
            case GameMode.stage:
                createRight = 100;
                createLeft = 0;
                break;
        }

        if (entityList.Count > 0)
        {
            int[] all = new int[entityList.Keys.Count];
            entityList.Keys.CopyTo(all, 0);
            foreach (int key in all)
            {
                UIEntityGroup value = null;
                if (!entityList.TryGetValue(key, out value))
                {
                    continue;
                }
				if(!isNewGame && key == playerIndexX)
				{
					continue;
				}
                DestroyEntityGroup(value.xIndex);
            }
        }
		
		if(isNewGame)
		{
			CreateEntityGroup(playerIndexX, EntityGroupType.startPoint);
		    ShowEntityGroup(playerIndexX);
			SetPlayerXY(playerIndexX,GetTop(playerIndexX));
		}
		int[] list = FillBuildList();
		int index = 0;
		for(int i=createLeft; i<=createRight;i++)
		{
			if(i == playerIndexX)
			{
				continue;
			}
			if(index >= list.Length)
			{
				list = FillBuildList();
				index = 0;
			}
			if(list[index] > 0)
			{
			    CreateEntityGroup(i,EntityGroupType.none);
			}
			index++;
		}
		
		createLeft--;
        CreateEntityGroup(createLeft, EntityGroupType.border);
		createLeft--;
		CreateEntityGroup(createLeft, EntityGroupType.wall);
		createRight++;
        CreateEntityGroup(createRight, EntityGroupType.border);
		createRight++;
		CreateEntityGroup(createRight, EntityGroupType.wall);
    }
	
	/// <summary>
	/// The window is Screen.width divided by cellWidth, plus 2 columns. For example, 960 / 80 gives
	/// 14, so a player at column 5 shows -2 through 12. The loop covers the old and new windows
	/// together, so columns that leave the view are hidden.
	/// </summary>
	void RefreshEntityGroup()
	{
		int width = Screen.width / GameLogic.cellWidth + 2;
		int playerIndexX = GetPlayerIndexX();
		int offLeft = playerIndexX - width / 2;
		int offRight = playerIndexX + width / 2;
		int vl = visibleLeft;
		visibleLeft = offLeft;
		if(vl > offLeft)
		{
			vl = offLeft;
		}
		int vr = visibleRight;
		visibleRight = offRight;
		if(vr < offRight)
		{
			vr = offRight;
		}
		for(int i=vl; i<= vr; i++)
		{
			if(i >= offLeft && i <= offRight)
			{
				ShowEntityGroup(i);
			}
			else
			{
				HideEntityGroup(i);
			}
		}
	}
	
	void SetY(GameObject obj,float y)
	{
		Vector3 pos = obj.transform.localPosition;
		pos.y = y;
		obj.transform.localPosition = pos;
	}
	
	void SetX(GameObject obj,float x)
	{
		Vector3 pos = obj.transform.localPosition;
		pos.x = x;
		obj.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Destroys every column, then moves entityRoot back to x 0.
	/// </summary>
	public void ClearGame()
	{
		Dictionary<int, UIEntityGroup> buffEntity = new Dictionary<int, UIEntityGroup>(entityList);
		foreach (KeyValuePair<int, UIEntityGroup> kv in buffEntity)
		{
			DestroyEntityGroup(kv.Key);
		}
        SetX(entityRoot, 0);
	}

	public void StartNextLevel()
	{
		GameLogic.NextLevel();
		NewGame();
	}
	
	/// <summary>
	/// The order matters. Columns are cleared before the player is reset, and the level is built
	/// before RefreshEntityGroup and BeginStand read the player's column. GameStart runs last, so
	/// BeginStand still sees the previous status.
	/// </summary>
	public void NewGame()
	{
		ClearGame();
		
		GameLogic.ResetGame();
		UISceneManager.GetInstance().BroadcastMessage("OnChangeHand",SendMessageOptions.DontRequireReceiver);
		
		NewPlayer();
		
		if(GameLogic.gameMode == GameMode.stage)
		{
			LoadLevel();
		}
		else
		{
			RebuildEntityGroup(true);
		}
		RefreshEntityGroup();
		
		BeginStand();
        GameStart();
	}
	
	/// <summary>
	/// Searches even columns from the one at or right after the player until createRight, and picks
	/// the first with a box. For example, x 3 and x 4 both start at 4. If none has a box, the index
	/// ends past createRight and the player is placed at row 0 there. Afterwards reviveTime is set
	/// to one second.
	/// </summary>
	public void Revive()
	{
		UIAudioPlay.PlaySound("Revive");
		GameLogic.ReviveGame();
		UISceneManager.GetInstance().BroadcastMessage("OnChangeHand",SendMessageOptions.DontRequireReceiver);
		int playerIndexX = GetPlayerIndexX();
		int indexX;
		for(indexX=(playerIndexX+1)/2*2 ; indexX<=createRight;indexX += 2)
		{
			if(GetTop(indexX) > 0)
			{
				break;
			}
		}
		
		NewPlayer();
		SetPlayerXY(indexX,GetTop(indexX));
		RefreshEntityGroup();
		BeginStand();
		
		player.ShowEffect();
		reviveTime = 1f;
		UISceneManager.GetInstance().BroadcastMessage("OnGameStart",SendMessageOptions.DontRequireReceiver);
	}
}
