/*
 * Holds the player's sprite parts and the jump state that the level manager reads and writes.
 * Start hooks the body animation's completion to OnJumpReady, so BeginJump clears isJumpReady and
 * plays the clip for the current jump type, and the flag turns true when that clip ends. NewJump
 * rolls a fresh jump type and shows its number. Update spins the effect sprite for one second
 * after ShowEffect.
 */
using UnityEngine;

public class UIPlayer : MonoBehaviour
{
	public const float standTime = 0.5f;
	
	public tk2dSprite hand;
	public tk2dSprite body;
	public tk2dSprite bump;
	public tk2dSprite bumpUp;
	public tk2dSprite trace;
	public tk2dSprite effect;
	public tk2dSpriteAnimator bodyAnimator;
	public tk2dSpriteAnimator haloAnimator;
	public tk2dTextMesh jump;
	public JumpType jumpType;
	public JumpStatus jumpStatus;
	public PlayerStatus status;
	public RoleDirection jumpDirection;
	public RoleDirection doubleJumpDirection = RoleDirection.right;
	public float actionTime;
	public Vector3 startPoint;
	public Vector3 endPoint;
	public bool isDoubleJump;
	public bool isBump;
	public bool isJumpReady;
	public bool isStruggled;
	
	private float showEffectTime;
	
	void Start()
	{
		bodyAnimator.AnimationCompleted = OnJumpReady;
		OnChangeHand();
	}
	
	void Update()
	{
		if (showEffectTime > 0)
		{
			showEffectTime -= Time.deltaTime;
			Vector3 localRotate = effect.transform.localEulerAngles;
			// Rotation advances 10 degrees per frame, so the spin speed follows the frame rate.
			localRotate.z += 10;
			effect.transform.localEulerAngles = localRotate;
			if (showEffectTime <= 0)
			{
				effect.gameObject.SetActive(false);
			}
		}
	}
	
	public void ShowBump(bool isUp)
	{
		if (isUp)
		{
			bump.gameObject.SetActive(false);
			bumpUp.gameObject.SetActive(true);
		}
		else
		{
			bump.gameObject.SetActive(true);
			bumpUp.gameObject.SetActive(false);
		}
	}
	
	public void HideBump()
	{
		bump.gameObject.SetActive(false);
		bumpUp.gameObject.SetActive(false);
	}
	
	public void ShowEffect()
	{
		showEffectTime = 1;
		effect.transform.localEulerAngles = new Vector3(0, 0, 0);
		effect.gameObject.SetActive(true);
	}
	
	public void UpdateDirection()
	{
		switch (jumpDirection)
		{
		case RoleDirection.right:
			body.FlipX = false;
			break;
		case RoleDirection.left:
			body.FlipX = true;
			break;
		}
	}
	
	/// <summary>
	/// A straight-up jump covers no horizontal distance; other directions take the distance for the
	/// jump type from GameLogic.
	/// </summary>
	public int GetJumpDistance()
	{
		if (jumpDirection == RoleDirection.up)
		{
			return 0;
		}
		return GameLogic.GetJumpDistance(jumpType);
	}
	
	public int GetJumpHeight()
	{
		return GameLogic.GetJumpHeight(jumpType);
	}
	
	public bool IsJumping()
	{
		return status == PlayerStatus.autoJump
			|| status == PlayerStatus.manualJump
				|| status == PlayerStatus.superJump;
	}
	
	public void NewJump()
	{
		JumpType oldJumpType = jumpType;
		do
		{
			// Integer Random.Range excludes its upper bound, so the type is 1, 2 or 3, and the
			// loop repeats until it differs from the previous type.
			jumpType = (JumpType)Random.Range(1, 4);
		}
		while (oldJumpType == jumpType);
		jump.text = "" + (int)jumpType;
		jump.Commit();
		
		jumpStatus = JumpStatus.rise;
	}
	
	public void SetY(float y)
	{
		Vector3 tmp = transform.localPosition;
		tmp.y = y;
		transform.localPosition = tmp;
	}
	
	private void OnChangeHand()
	{
		switch (GameLogic.handType)
		{
		case HandType.scissor:
			hand.SetSprite("hand1");
			break;
		case HandType.rock:
			hand.SetSprite("hand2");
			break;
		case HandType.paper:
			hand.SetSprite("hand3");
			break;
		}
	}
	
	public void BeginJump()
	{
		isJumpReady = false;
		// The clip name comes from the numeric jump type; type 2 plays "Jump2".
		bodyAnimator.Play("Jump" + (int)jumpType);
	}
	
	private void OnJumpReady(tk2dSpriteAnimator sa, tk2dSpriteAnimationClip sac)
	{
		isJumpReady = true;
	}
}
