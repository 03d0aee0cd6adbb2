/*
 * Tags a trigger collider with a bump role. When a player-role entity enters another tagged
 * trigger, it passes the other entity's bumpTarget to the level manager method that matches that
 * entity's role. Shine tints the sprite gray for half a second, and Update restores white when
 * that time runs out.
 */
using UnityEngine;

public class EntityBump : MonoBehaviour {
	public GameObject bumpTarget;
	public BumpType bumpType;
	public tk2dSprite spr;
	UILevelManager levelManager;

	float bumpTime = 0;
	
	// Use this for initialization
	void Start ()
	{
		levelManager = UISceneManager.FindObject("UILevelManager") as UILevelManager;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A bumpTime of zero or less means no tint is active, so the frame does nothing.
		if (bumpTime <= 0) return;
		bumpTime -= Time.deltaTime;
		if (bumpTime <= 0)
		{
			SetColor(Color.white);
		}
	}
	
	void SetColor(Color cr)
	{
		if (spr != null)
		{
			spr.color = cr;
		}
	}
	
	public void Shine()
	{
		bumpTime = 0.5f;
		SetColor(Color.gray);
	}
	
	void OnTriggerEnter(Collider other)
	{
		// The manager is looked up once in Start; if the lookup fails, every collision is ignored.
		if (levelManager == null) return;
		
		EntityBump targetBump = other.gameObject.GetComponent<EntityBump>();
		if (targetBump == null)
		{
			return;
		}
		// Only the player role reacts. Other roles, and colliders without an EntityBump, do
		// nothing here.
		switch(bumpType)
		{
		case BumpType.player:
			switch(targetBump.bumpType)
				{
				case BumpType.floor:
				levelManager.BumpFloor(targetBump.bumpTarget);
					break;
				case BumpType.box:
					levelManager.BumpBox(targetBump.bumpTarget);
					break;
				case BumpType.prop:
					levelManager.UseProp(targetBump.bumpTarget);
					break;
				case BumpType.wall:
					levelManager.BumpWall(targetBump.bumpTarget);
					break;
				case BumpType.guideWall:
					levelManager.BumpGuideWall(targetBump.bumpTarget);
					break;
				case BumpType.guideBody:
					levelManager.BumpGuideBody(targetBump.bumpTarget);
					break;
				}
			break;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (levelManager == null) return;
		EntityBump targetBump = other.gameObject.GetComponent<EntityBump>();
		if (targetBump == null)
		{
			return;
		}
	}
}
