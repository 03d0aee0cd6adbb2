/*
 * Plays a one-shot spring animation at a given position and deactivates its own object when that
 * animation completes.
 */
using UnityEngine;

public class JumpSpring : MonoBehaviour
{
	public tk2dSpriteAnimator bodyAnimator;

	// Use this for initialization
	void Start ()
	{
		// Assigning with = replaces any earlier completion callback on this animator.
		bodyAnimator.AnimationCompleted = OnPlayComplete;
	}

	void OnPlayComplete (tk2dSpriteAnimator sa, tk2dSpriteAnimationClip sac)
	{
		gameObject.SetActive (false);
	}

	public void Show (Vector3 pos)
	{
		transform.localPosition = pos;
		gameObject.SetActive (true);
		bodyAnimator.Play ();
	}
	
}
