/*
 * Floating number text that moves up for positive values and down otherwise, shrinking as it goes.
 * It destroys itself once it has moved more than moveHeight from where Start found it.
 */
using UnityEngine;

public class RiseText : MonoBehaviour
{
	public tk2dTextMesh body;
	float moveSpeed = 1;
	float moveHeight = 0.5f;

	int num;
	Vector3 oldPos;
	float moveScale = 1;

	// Use this for initialization
	void Start ()
	{
		oldPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{
		float dt = moveSpeed * Time.deltaTime;
		Vector3 pos = transform.localPosition;
		// Scale drops by the same dt that is converted into movement, so size and distance change
		// together.
		moveScale -= dt;
		if (num > 0) {
			pos.y += GameLogic.LogicToPixelY (dt);
		} else {
			pos.y -= GameLogic.LogicToPixelY (dt);
		}
		transform.localPosition = pos;
		transform.localScale = new Vector3 (moveScale, moveScale, 1);
		
		if (Vector3.Distance (oldPos, pos) > GameLogic.LogicToPixelY (moveHeight)) {
			transform.parent = null;
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// num sets both the sign prefix and the direction Update moves in. A value of 0 shows +0 and
	/// moves down.
	/// </summary>
	void OnSetText (int num)
	{
		this.num = num;
		if (num < 0) {
			body.text = "-" + Mathf.Abs (num);
		} else {
			body.text = "+" + Mathf.Abs (num);
		}
	}
}
