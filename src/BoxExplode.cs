/*
 * Plays the body animation at start, then detaches and destroys this object when that clip
 * completes.
 */
using UnityEngine;

public class BoxExplode : MonoBehaviour
{
	public tk2dSpriteAnimator bodyAnimator;

	// Use this for initialization
	void Start ()
	{
		bodyAnimator.AnimationCompleted = OnComplete;
		bodyAnimator.Play();
	}
	
	void OnComplete(tk2dSpriteAnimator sa, tk2dSpriteAnimationClip sac)
	{
		transform.parent = null;
		Destroy(gameObject);
	}
}
