/*
 * Manages one vertical column of the play grid. Entries sit in entityList indexed by row, and an
 * optional wall entry is kept apart at row -1. CreateBox, CreateProp, CreateWall and CreateGuide
 * only record data. Show instantiates prefabs from Resources for the stored entries, and Hide or
 * DestroyGroup destroys them. DestroyEntity removes a row and drops the boxes stacked above it by
 * one. PushBox inserts a random box and pushes the entries above it up, and UpdateRise then
 * animates that shift.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-row record. entityInfo holds the data. While the row is shown, entity and the field matching
/// its type point at the spawned object. HideEntity clears all of these references.
/// </summary>
public class UIEntityEntry
{
	public GameObject entity;
	public UIBox box;
	public UIProp prop;
	public UIWall wall;
	public UIGuideItem guide;
	public UIEntityInfo entityInfo = new UIEntityInfo ();
}

public class UIEntityGroup : MonoBehaviour
{
	#region 方块生成规则

	/// <summary>
	/// Pairs of box type and prop type that PushBox picks from by row index. The 15 rows match its
	/// Random.Range(0, 15) bound.
	/// </summary>
	static int[,] pushBoxInfo = new int[,] {
		{ (int)BoxType.scissor, (int)PropType.none },
		{ (int)BoxType.rock, (int)PropType.none },
		{ (int)BoxType.paper, (int)PropType.none },
		{ (int)BoxType.none, (int)PropType.biscuit },
		{ (int)BoxType.none, (int)PropType.milk },
		{ (int)BoxType.none, (int)PropType.hamSausage },
		{ (int)BoxType.none, (int)PropType.can },
		{ (int)BoxType.none, (int)PropType.tennisBall },
		{ (int)BoxType.none, (int)PropType.slipper },
		{ (int)BoxType.none, (int)PropType.frisbee },
		{ (int)BoxType.none, (int)PropType.football },
		{ (int)BoxType.none, (int)PropType.chicken },
		{ (int)BoxType.none, (int)PropType.mop },
		{ (int)BoxType.none, (int)PropType.sock },
		{ (int)BoxType.none, (int)PropType.bone },
	};

	/// <summary>
	/// Weight and box type pairs for GameLogic.RandomOne; the value is cast to BoxType, and unknow
	/// is the question-mark box that SureBoxType resolves.
	/// </summary>
	int[,] handRandomList = new int[,] {
		{ 30, (int)BoxType.scissor },
		{ 30, (int)BoxType.rock },
		{ 30, (int)BoxType.paper },
		{ 10, (int)BoxType.unknow },
	};

	/// <summary>
	/// Two-stage weighted roll. First it picks a category with weights 40, 40 and 20. Then it picks
	/// a prop inside that category with equal weights, and the result is cast straight to PropType.
	/// A roll of category 3 returns superBone without a second roll.
	/// </summary>
	PropType RandomProp ()
	{
		int[,] randomData = new int[,] {
			{ 40, 1 },
			{ 40, 2 },
			{ 20, 3 },
		};
		
		int ran = GameLogic.RandomOne (randomData);
		
		switch (ran) {
		case 1:
			int[,] particularList = new int[,] {
				{ 20, 1 },
				{ 20, 2 },
				{ 20, 3 },
				{ 20, 4 },
				{ 20, 5 },
			};
			return (PropType)GameLogic.RandomOne (particularList);
		case 2:
			int[,] normalList = new int[,] {			
				{ 20, 6 },
				{ 20, 7 },
				{ 20, 8 },
				{ 20, 9 },
				{ 20, 10 },
				{ 20, 12 },
				{ 20, 13 },
			};
			return (PropType)GameLogic.RandomOne (normalList);
		case 3:
			return PropType.superBone;
		default:
			return PropType.none;
		}
	}
	#endregion

	#region 规则生成

	/// <summary>
	/// Column height in rows. entityList has one slot per row, and a null slot means an empty cell.
	/// </summary>
	const int maxCount = GameLogic.vertEntityCount;

	public int xIndex = 0;
	UIEntityEntry[] entityList = new UIEntityEntry[maxCount];
	/// <summary>
	/// The wall entry is kept outside entityList, so row lookups and row shifts never touch it.
	/// </summary>
	UIEntityEntry wall;

	// Use this for initialization
	void Start ()
	{

	}

	/// <summary>
	/// Scans from the top row down, skipping empty rows and non-box entities, and returns the
	/// highest box entry. It returns null if the column holds no box.
	/// </summary>
	public UIEntityEntry topBox {
		get {
			for (int i=entityList.Length-1; i>=0; i--) {
				UIEntityEntry item = entityList [i];
				if (item == null) {
					continue;
				}
				if (item.entityInfo.entityType == EntityType.box) {
					return item;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Instantiates the prefab for the entry's type, parents it to this column at the row's pixel
	/// height and activates it. The UIEntity and the type-specific component get the same
	/// UIEntityInfo object, so edits made through any of them are shared. Entity types other than
	/// these four spawn nothing.
	/// </summary>
	void ShowEntity (UIEntityEntry entityEntry)
	{
		UIEntityInfo entityInfo = entityEntry.entityInfo;
		switch (entityEntry.entityInfo.entityType) {
		case EntityType.box:
			GameObject boxInstance = (Instantiate (Resources.Load ("Play/Box")) as GameObject);
			boxInstance.transform.parent = transform;
			boxInstance.transform.localPosition = new Vector3 (0, GameLogic.LogicToPixelY (entityInfo.yIndex));
			UIEntity ue = boxInstance.GetComponent<UIEntity> ();
			ue.entityInfo = entityInfo;
			UIBox box = boxInstance.GetComponent<UIBox> ();
			box.entityInfo = entityInfo;
			entityEntry.box = box;
			entityEntry.entity = boxInstance;
			boxInstance.SetActive (true);
			break;
		case EntityType.prop:
			GameObject propInstance = (Instantiate (Resources.Load ("Play/Prop")) as GameObject);
			propInstance.transform.parent = transform;
			propInstance.transform.localPosition = new Vector3 (0, GameLogic.LogicToPixelY (entityInfo.yIndex));
			ue = propInstance.GetComponent<UIEntity> ();
			ue.entityInfo = entityInfo;
			UIProp prop = propInstance.GetComponent<UIProp> ();
			prop.entityInfo = entityInfo;
			entityEntry.prop = prop;
			entityEntry.entity = propInstance;
			propInstance.SetActive (true);
			break;
		case EntityType.wall:
			GameObject wallInstance = (Instantiate (Resources.Load ("Play/Wall")) as GameObject);
			wallInstance.transform.parent = transform;
			wallInstance.transform.localPosition = new Vector3 (0, GameLogic.LogicToPixelY (entityInfo.yIndex));
			ue = wallInstance.GetComponent<UIEntity> ();
			ue.entityInfo = entityInfo;
			UIWall wallComp = wallInstance.GetComponent<UIWall> ();
			wallComp.entityInfo = entityInfo;
			entityEntry.wall = wallComp;
			entityEntry.entity = wallInstance;
			wallInstance.SetActive (true);
			break;
		case EntityType.guide:
			GameObject guideItemInstance = (Instantiate (Resources.Load ("Play/GuideItem")) as GameObject);
			guideItemInstance.transform.parent = transform;
			guideItemInstance.transform.localPosition = new Vector3 (0, GameLogic.LogicToPixelY (entityInfo.yIndex));
			ue = guideItemInstance.GetComponent<UIEntity> ();
			ue.entityInfo = entityInfo;
			UIGuideItem guideItem = guideItemInstance.GetComponent<UIGuideItem> ();
			guideItem.entityInfo = entityInfo;
			entityEntry.guide = guideItem;
			entityEntry.entity = guideItemInstance;
			guideItemInstance.SetActive (true);
			break;
		}
	}

	/// <summary>
	/// Shows the entity of a single row. An empty row is ignored.
	/// </summary>
	public void ShowEntity (int yIndex)
	{
		UIEntityEntry item = entityList [yIndex];
		if (item == null) {
			return;
		}
		ShowEntity (item);
	}

	/// <summary>
	/// Removes the spawned object, but a prop with isDisappear is handed to UIProp.Disappear
	/// instead of being destroyed. In both cases the entry drops all its object references and
	/// keeps its data, so Show can spawn it again.
	/// </summary>
	void HideEntity (UIEntityEntry entityEntry, bool isDisappear)
	{

		GameObject entityInstance = entityEntry.entity;
		// An entry that is not shown has no object, so nothing is cleared.
		if (entityInstance == null) {
			return;
		}

		if (isDisappear && entityEntry.entityInfo.entityType == EntityType.prop) {
			entityEntry.prop.Disappear ();
		} else {
			// Detaching first takes the object out of this column's children at once, because
			// Destroy only takes effect at the end of the frame.
			entityInstance.transform.parent = null;
			Destroy (entityInstance);
		}
				entityEntry.entity = null;
				entityEntry.box = null;
				entityEntry.prop = null;
				entityEntry.wall = null;
				entityEntry.guide = null;
	}

	/// <summary>
	/// Returns null for both an out-of-range row and an empty row.
	/// </summary>
	public UIEntityEntry GetEntityEntry (int yIndex)
	{
		if (yIndex < 0 || yIndex >= entityList.Length) {
			return null;
		}
		return entityList [yIndex];		
	}

	/// <summary>
	/// Clears the row. If it held a box, each box directly above moves down one row and starts
	/// falling. The shift stops at the first empty row or non-box. With boxes at rows 0 to 3,
	/// destroying row 1 moves rows 2 and 3 to rows 1 and 2, and row 3 ends up empty.
	/// </summary>
	public void DestroyEntity (int yIndex, bool isDisappear)
	{
		UIEntityEntry entityEntry = GetEntityEntry (yIndex);
		if (entityEntry == null) {
			return;
		}
		EntityType entityType = entityEntry.entityInfo.entityType;
		HideEntity (entityEntry, isDisappear);
		entityList [yIndex] = null;

		if (entityType == EntityType.box) {
			for (int i=yIndex+1; i<entityList.Length; i++) {
				entityEntry = entityList [i];
				if (entityEntry == null)
					break;
				
				if (entityEntry.entityInfo.entityType != EntityType.box)
					break;
				
				entityList [i] = null;
				// Row index is lowered before BeginFall, which falls toward this row.
				entityEntry.entityInfo.yIndex = i - 1;
				entityList [i - 1] = entityEntry;
				entityEntry.box.BeginFall ();
			}
		}
	}

	public void CreateBox (int yIndex, BoxType boxType, PropType propType)
	{
		// Clears the row first through DestroyEntity. The new record starts with 30 HP and a
		// handType derived from boxType. No object is spawned here.
		DestroyEntity (yIndex, false);
		UIEntityEntry entry = new UIEntityEntry ();
		UIEntityInfo info = new UIEntityInfo ();
		entry.entityInfo = info;
		info.entityType = EntityType.box;
		info.xIndex = xIndex;
		info.yIndex = yIndex;
		info.boxType = boxType;
		info.handType = GameLogic.GetBoxHand (boxType);
		info.propType = propType;
		info.HP = 30;
		entityList [yIndex] = entry;
	}

	public void CreateProp (int yIndex, PropType propType)
	{
		// Clears the row through DestroyEntity, then stores a prop record with no spawned object.
		DestroyEntity (yIndex, false);
		UIEntityEntry entry = new UIEntityEntry ();
		UIEntityInfo info = new UIEntityInfo ();
		entry.entityInfo = info;
		info.entityType = EntityType.prop;
		info.xIndex = xIndex;
		info.yIndex = yIndex;
		info.propType = propType;
		entityList [yIndex] = entry;
	}

	/// <summary>
	/// The wall record uses row -1 and goes into wall, not entityList.
	/// </summary>
	public void CreateWall ()
	{
		UIEntityEntry entry = new UIEntityEntry ();
		UIEntityInfo info = new UIEntityInfo ();
		entry.entityInfo = info;
		info.entityType = EntityType.wall;
		info.xIndex = xIndex;
		info.yIndex = -1;
		wall = entry;
	}

	/// <summary>
	/// Row 0 becomes a metal box, which UIBox draws with its own sprite and no icon.
	/// </summary>
	void CreateBorder ()
	{
		DestroyEntity (0, false);
		CreateBox (0, BoxType.metal, PropType.none);
	}

	/// <summary>
	/// Stores a guide record at the row with the given guideID and writes the slot directly.
	/// </summary>
	void CreateGuide (int yIndex, int guideID)
	{
		UIEntityEntry entry = new UIEntityEntry ();
		UIEntityInfo info = new UIEntityInfo ();
		entry.entityInfo = info;
		info.entityType = EntityType.guide;
		info.xIndex = xIndex;
		info.yIndex = yIndex;
		info.guideID = guideID;
		entityList [yIndex] = entry;
	}

	/// <summary>
	/// Spawns an explosion effect at the row's height at once. The effect is not tracked in
	/// entityList.
	/// </summary>
	public void CreateExplode (int yIndex)
	{
		GameObject entityInstance = (Instantiate (Resources.Load ("Play/Explode")) as GameObject);
		entityInstance.transform.parent = transform;
		entityInstance.transform.localPosition = new Vector3 (0, GameLogic.LogicToPixelY (yIndex));
	}

	#endregion

	#region 推新方块

	/// <summary>
	/// riseBoxDown to riseBoxUp is the inclusive range of rows that PushBox shifted up and
	/// UpdateRise animates. riseDis goes from 0 to 1 over the rise.
	/// </summary>
	public int riseBoxUp;
	public int riseBoxDown;
	float riseDis = 0;
	public bool isRise = false;

	/// <summary>
	/// Inserts a random box at yIndex and moves the old occupant up one row. Each box directly
	/// above moves up one row as well. A non-box entity found in the way is destroyed, the carried
	/// entry takes its row, and the chain ends there. With boxes at rows 0 to 2, PushBox(0) puts a
	/// new box at row 0 and moves the old rows to 1 to 3, giving riseBoxDown 1 and riseBoxUp 3.
	/// </summary>
	public void PushBox (int yIndex)
	{
		UIEntityEntry entry = entityList [yIndex];
		// The old occupant is taken out first. That makes CreateBox's DestroyEntity find an empty
		// row, so it neither destroys the occupant nor shifts the boxes above.
		entityList [yIndex] = null;

		isRise = true;
		riseBoxDown = yIndex + 1;
		riseBoxUp = riseBoxDown;
		riseDis = 0;

		// The integer Range excludes 15, so each of the 15 rows is equally likely.
		int boxIndex = UnityEngine.Random.Range (0, 15);
		BoxType boxType = (BoxType)pushBoxInfo [boxIndex, 0];
		PropType propType = (PropType)pushBoxInfo [boxIndex, 1];
		CreateBox (yIndex, boxType, propType);

		UIEntityEntry newBoxEntry = entityList [yIndex];

		// With an empty row nothing shifts, and riseBoxUp stays equal to riseBoxDown.
		if (entry != null) {
			for (int i=riseBoxDown; i<entityList.Length; i++) {
				newBoxEntry = entityList [i];
				if (newBoxEntry != null) {
					if (newBoxEntry.entityInfo.entityType != EntityType.box) { //是box以上的非法道具
						DestroyEntity (i, false);
						newBoxEntry = null;
					}
				}
				riseBoxUp = i;
				entry.entityInfo.yIndex = i;
				entityList [i] = entry;
				if (newBoxEntry == null) {
					break;
				}
				entry = newBoxEntry;
			}
		}
	}

	/// <summary>
	/// Each call adds boxRiseSpeed * dt to riseDis, clamped to 1, and the rise ends at 1. Shifted
	/// rows are drawn at their row height plus LogicToPixelY(-1 + riseDis). At riseDis 0 the offset
	/// is LogicToPixelY(-1), and at 1 it is LogicToPixelY(0). The new box at the pushed row itself
	/// is outside this range.
	/// </summary>
	public void UpdateRise (float dt)
	{
		if (!isRise)
			return;
		riseDis += GameLogic.boxRiseSpeed * dt;
		if (riseDis >= 1) {
			riseDis = 1;
			isRise = false;
		}
		float increaseY = GameLogic.LogicToPixelY (-1 + riseDis);

		for (int i=riseBoxDown; i<=riseBoxUp; i++) {
			SetEntityY (i, GameLogic.LogicToPixelY (i) + increaseY);
		}
	}

	/// <summary>
	/// Skips empty rows and entries that have no spawned object.
	/// </summary>
	void SetEntityY (int yIndex, float y)
	{
		UIEntityEntry entityEntry = entityList [yIndex];
		if (entityEntry == null)
			return;
		if (entityEntry.entity == null)
			return;
		
		entityEntry.entity.transform.localPosition = new Vector3 (0, y);
	}
	#endregion

	#region 新的组合道具

	/// <summary>
	/// Tracks whether this column's objects have been spawned. Show and Hide return early when the
	/// column is already in the state they would set.
	/// </summary>
	bool isShow = false;

	public EntityGroupType groupType;

	/// <summary>
	/// Rebuilds the column from column xIndex of the level config, rows 0 to height-1. Only box,
	/// prop and guide cells create records, and other cell types leave the row empty.
	/// </summary>
	public void NewGroup (int xIndex, EntityGroupType egt, LevelConfig levelConfig)
	{
		DestroyGroup ();
		
		this.xIndex = xIndex;
		this.groupType = egt;
		
		for (int yIndex=0; yIndex<levelConfig.height; yIndex++) {
			LevelUnitInfo unit = levelConfig.unitList [xIndex, yIndex];
			switch (unit.entityType) {
			case EntityType.box:
				CreateBox (yIndex, unit.boxType, unit.propType);
				break;
			case EntityType.prop:
				CreateProp (yIndex, unit.propType);
				break;
			case EntityType.guide:
				CreateGuide (yIndex, unit.guideID);
				break;
			}
		}
	}

	/// <summary>
	/// Builds the column from rules. A start point gets one box at row 0: empty in challenge mode,
	/// metal otherwise. An end point stays empty. Wall and border use their helpers. Any other type
	/// gets a random stack.
	/// </summary>
	public void NewGroup (int xIndex, EntityGroupType egt)
	{
		DestroyGroup ();
		
		this.xIndex = xIndex;
		
		int minBoxCount = 2;
		int maxBoxCount = 4;
		this.groupType = egt;
		switch (egt) {
		case EntityGroupType.startPoint:
			if (GameLogic.gameMode == GameMode.challenge) {
				CreateBox (0, BoxType.empty, PropType.none);
			} else {
				CreateBox (0, BoxType.metal, PropType.none);
			}
			break;
		case EntityGroupType.endPoint:
			break;
		case EntityGroupType.wall:
			CreateWall ();
			break;
		case EntityGroupType.border:
			CreateBorder ();
			break;
		default:
			//产生box
			int boxCount = UnityEngine.Random.Range (minBoxCount, maxBoxCount);
			for (int i=0; i<boxCount; i++) {
				if (i + 1 == boxCount) {
					//最后一层使用石头剪刀布
					BoxType boxType = (BoxType)GameLogic.RandomOne (handRandomList);
					CreateBox (i, boxType, PropType.none);
				} else if (UnityEngine.Random.Range (0, 100) < 30) {
					BoxType boxType = (BoxType)GameLogic.RandomOne (handRandomList);
					CreateBox (i, boxType, PropType.none);
				} else {
					PropType prop = RandomProp ();
					CreateBox (i, BoxType.none, prop);
				}
			}
			//随机出现道具
			int rng1 = UnityEngine.Random.Range (0, 100);
			int rng2 = 50; //概率出现道具
			if (rng1 < rng2) {
				PropType prop = RandomProp ();
				if (prop != PropType.none) {
					// The loose prop lands 0 to 2 rows above the stack. With boxCount 3 it goes to
					// row 3, 4 or 5.
					int propYIndex = UnityEngine.Random.Range (0, 3) + boxCount;
					CreateProp (propYIndex, prop);
				}
			}

			break;
		}
	}

	/// <summary>
	/// Destroys all spawned objects, clears every row and the wall, and resets xIndex to 0. isShow
	/// is left unchanged.
	/// </summary>
	public void DestroyGroup ()
	{
		xIndex = 0;
		for (int i=0; i<entityList.Length; i++) {
			UIEntityEntry entry = entityList [i];
			if (entry != null) {
				HideEntity (entry, false);
				entityList [i] = null;
			}
		}

		if (wall != null) {
			HideEntity (wall, false);
			wall = null;
		}
	}

	/// <summary>
	/// Spawns objects for every stored row and for the wall.
	/// </summary>
	public void Show ()
	{
		if (isShow)
			return;
		isShow = true;
		foreach (UIEntityEntry entry in entityList) {
			if (entry != null)
				ShowEntity (entry);
		}

		if (wall != null) {
			ShowEntity (wall);
		}
	}

	/// <summary>
	/// Adds a BoxIcon only when the box carries a prop or is scissor, rock or paper. Any other box
	/// type without a prop gets nothing.
	/// </summary>
	public void ShowBoxIcon (UIBox box)
	{
		UIEntityInfo entityInfo = box.entityInfo;
		if (entityInfo.propType == PropType.none && 
			entityInfo.boxType != BoxType.scissor &&
			entityInfo.boxType != BoxType.rock &&
			entityInfo.boxType != BoxType.paper) {
			return;
		}
		
		GameObject instance = (Instantiate (Resources.Load ("Play/BoxIcon")) as GameObject);
		BoxIcon boxIcon = instance.GetComponent<BoxIcon> ();
		boxIcon.boxType = entityInfo.boxType;
		boxIcon.propType = entityInfo.propType;
		instance.transform.parent = box.transform;
		instance.transform.localPosition = new Vector3 (0, 0, 0);
	}

	/// <summary>
	/// Destroys the spawned objects but keeps the row records and the wall. A later Show rebuilds
	/// the same column.
	/// </summary>
	public void Hide ()
	{
		if (!isShow)
			return;
		isShow = false;
		foreach (UIEntityEntry entry in entityList) {
			if (entry != null)
				HideEntity (entry, false);
		}
		
		if (wall != null) {
			HideEntity (wall, false);
		}
	}

	public bool IsShow ()
	{
		return isShow;
	}

	#endregion
}
