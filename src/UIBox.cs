/*
 * Displays one box in a column and animates it. Body and icon sprites come from the shared
 * UIEntityInfo. After BeginFall the box drops along a JumpFormula curve until it reaches its row,
 * and ShowShine makes it blink. The box type can be set directly, or rolled at random by
 * SureBoxType while it is still unknown. Update returns at once while the game is paused, so falls
 * and blinks freeze with it.
 */
using UnityEngine;

public class UIBox : MonoBehaviour {

	const float shineInterval = 0.1f;

	public UIEntityInfo entityInfo;

	public tk2dSprite body;
	public tk2dSprite icon;
	public tk2dSprite icon2;

	/// <summary>
	/// BeginFall seeds this curve with the current height in logic units. UpdateTime then returns
	/// the new height each frame.
	/// </summary>
	JumpFormula formula = new JumpFormula ();

	bool isFall = false;

	// Use this for initialization
	void Start () {
		UpdateUI ();
	}
	
	// Update is called once per frame
	void Update () {
		if (GameLogic.isGamePaused) {
			return;
		}

		if (isFall) {
			
			float dt = Time.deltaTime;
			bool bumpTop = false;
			bool crossY = false;
			float y = formula.UpdateTime (dt, out bumpTop, out crossY);
			
			// The fall stops when it reaches the row already set in entityInfo.yIndex, which the
			// group lowers before calling BeginFall.
			if (y < entityInfo.yIndex) {
				y = entityInfo.yIndex;
				isFall = false;
			}
			transform.localPosition = new Vector3 (0, GameLogic.LogicToPixelY (y));
		}

		// Each blink is shineInterval visible, then shineInterval hidden. With shineCount 3 the
		// box flashes three times over about 0.6 s and ends visible.
		if (shineCount > 0) {
			shineTime -= Time.deltaTime;
			if (shineTime > 0) {
				body.gameObject.SetActive (true);
			} else if (shineTime > -shineInterval) {
				body.gameObject.SetActive (false);
			} else {
				shineTime = shineInterval;
				shineCount--;
				if (shineCount <= 0) {
					body.gameObject.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// Resolves only a question-mark box. A box with any other type is left as it is.
	/// </summary>
	public void SureBoxType ()
	{
		if (entityInfo.boxType != BoxType.unknow) {
			return;
		}
		RandomNewBox (out entityInfo.boxType, out entityInfo.handType, out entityInfo.propType);
		UpdateUI ();
	}

	public static void RandomNewBox (out BoxType boxType, out HandType handType, out PropType propType)
	{
		// Range(0, 100) returns 0 to 99, so each of the five outcomes has a 20 percent share. For
		// example, rng 45 gives paper, and rng 85 gives a mop prop with BoxType.none.
		int rng = UnityEngine.Random.Range (0, 100);
		if (rng < 20) {
			boxType = BoxType.scissor;
			handType = GameLogic.GetBoxHand (boxType);
			propType = PropType.none;
		} else if (rng < 40) {
			boxType = BoxType.rock;
			handType = GameLogic.GetBoxHand (boxType);
			propType = PropType.none;
		} else if (rng < 60) {
			boxType = BoxType.paper;
			handType = GameLogic.GetBoxHand (boxType);
			propType = PropType.none;
		} else if (rng < 80) {
			boxType = BoxType.none;
			handType = HandType.none;
			propType = PropType.bone;
		} else {
			boxType = BoxType.none;
			handType = HandType.none;
			propType = PropType.mop;
		}
	}

	public void UpdateUI ()
	{
		if (icon == null)
			return;

		// Metal boxes use their own body sprite and hide both icons, whatever their HP or prop.
		if (entityInfo.boxType == BoxType.metal) {
			body.SetSprite ("box4");
			icon.gameObject.SetActive (false);
			icon2.gameObject.SetActive (false);
			return;
		}

		// The body sprite follows HP. Above 20 uses box1, so a new box with 30 HP shows box1. From
		// 11 to 20 uses box2, for example 15. At 10 or below it uses box3.
		if (entityInfo.HP > 20) {
			body.SetSprite ("box1");
		} else if (entityInfo.HP > 10) {
			body.SetSprite ("box2");
		} else {
			body.SetSprite ("box3");
		}
		// A box with a prop shows it on icon2, whose sprite name is built from the prop's integer
		// value. Otherwise icon shows the hand sign for scissor, rock, paper or unknow, and it is
		// hidden for any other type.
		if (entityInfo.propType == PropType.none) {
			icon.gameObject.SetActive (true);
			icon2.gameObject.SetActive (false);
			switch (entityInfo.boxType) {
			case BoxType.scissor:
				icon.SetSprite ("hand1");
				break;
			case BoxType.rock:
				icon.gameObject.SetActive (true);
				icon.SetSprite ("hand2");
				break;
			case BoxType.paper:
				icon.gameObject.SetActive (true);
				icon.SetSprite ("hand3");
				break;
			case BoxType.unknow:
				icon.gameObject.SetActive (true);
				icon.SetSprite ("handq");
				break;
			default:
				icon.gameObject.SetActive (false);
				break;
			}
		} else {
			icon.gameObject.SetActive (false);
			icon2.gameObject.SetActive (true);
			icon2.SetSprite ("fruit" + (int)entityInfo.propType);
		}
	}

	public void SetBoxType (BoxType bt)
	{
		entityInfo.boxType = bt;
		entityInfo.handType = GameLogic.GetBoxHand (bt);
		UpdateUI ();
	}

	/// <summary>
	/// Calls made during a fall are ignored, so the curve is not restarted partway down.
	/// </summary>
	public void BeginFall ()
	{
		if (isFall)
			return;
		isFall = true;
		formula.Init (GameLogic.PixelToLogicY (transform.localPosition.y));
	}

	int shineCount = 0;
	float shineTime = shineInterval;

	public void ShowShine ()
	{
		shineCount = 3;
		shineTime = shineInterval;
	}
}
