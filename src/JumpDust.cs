/*
 * Shows a left dust sprite, a right dust sprite or both at a position. Each one hides itself on
 * its own timer after showTime seconds. Show starts the timers and Update counts them down each
 * frame.
 */
using UnityEngine;

public class JumpDust : MonoBehaviour
{
	const float showTime = 0.3f;

	public tk2dSprite dustL;
	public tk2dSprite dustR;

	float leftTime;
	float rightTime;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only a positive timer ticks. A side stays idle until Show sets its timer again.
		if (leftTime > 0) {
			leftTime -= Time.deltaTime;
			if (leftTime <= 0) {
				dustL.gameObject.SetActive (false);
			}
		}

		if (rightTime > 0) {
			rightTime -= Time.deltaTime;
			if (rightTime <= 0) {
				dustR.gameObject.SetActive (false);
			}
		}
	
	}

	public void Show (Vector3 pos, bool l, bool r)
	{
		transform.localPosition = pos;

		if (l) {
			leftTime = showTime;
		}
		dustL.gameObject.SetActive (l);

		if (r) {
			rightTime = showTime;
		}
		dustR.gameObject.SetActive (r);
	}
}
