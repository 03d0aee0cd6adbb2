/*
 * UIEntityInfo is the data record for one cell's entity. UIEntity's properties read and write
 * straight through that record, so every component holding the same info object sees each change.
 */
using UnityEngine;

public class UIEntityInfo
{
	public EntityType entityType;
	public int xIndex;
	public int yIndex;
	public int HP;
	public int guideID;

	public BoxType boxType;
	public HandType handType;
	public PropType propType;
}


public class UIEntity : MonoBehaviour {

	public UIEntityInfo entityInfo;

	public EntityType entityType {
		get {
			return entityInfo.entityType;
		}
		set {
			entityInfo.entityType = value;
		}
	}

	public int xIndex {
		get {
			return entityInfo.xIndex;
		}
		set {
			entityInfo.xIndex = value;
		}
	}

	public int yIndex {
		get {
			return entityInfo.yIndex;
		}
		set {
			entityInfo.yIndex = value;
		}
	}
}
