/*
 * Show places a marker at a point for half a second, turned -90 degrees about z when x is zero or
 * more and +90 otherwise. Update counts that time down and then deactivates the marker until Show
 * is called again.
 */
using UnityEngine;

public class ClickTrace : MonoBehaviour
{
	float leftTime;
	tk2dSprite spr;
	// Use this for initialization
	void Start ()
	{
		spr = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		leftTime -= Time.deltaTime;
		if (leftTime <=0 )
		{
			gameObject.SetActive(false);
			return;
		}
		
		UpdateUI();
	}
	
	void UpdateUI()
	{
		if (spr == null) return;
	}
	
	public void Show(float x, float y)
	{
		leftTime = 0.5f;
		transform.position = new Vector3(x, y, transform.position.z);

		// 根据X值来确定旋转角度
		if (x >= 0)
		{
			transform.localEulerAngles = new Vector3(0, 0, -90);
		}
		else
		{
			transform.localEulerAngles = new Vector3(0, 0, 90);
		}

		gameObject.SetActive(true);
		
		UpdateUI();
	}
}
