/*
 * Animates a collected prop: Disappear hides its collider and starts a blink, then a fade, after
 * which the level manager is told and the object is destroyed.
 */
using UnityEngine;

public class UIProp : MonoBehaviour
{
	enum PropEffect
	{
		none,
		shine,
		disappear,
	}
	
	private const float disappearTime = 0.15f;
	private const float shineTime = 0.05f;
	
	public UIEntityInfo entityInfo;
	public tk2dSprite	body;
	public GameObject	colliderBody;
	private PropEffect	effect = PropEffect.none;
	private float		actTime;
	private int			shineCount;
	
	void Start ()
	{
		body.SetSprite("fruit" + (int)entityInfo.propType);
	}
	
	void Update ()
	{
		switch (effect)
		{
		case PropEffect.shine:
			actTime -= Time.deltaTime;
			if (actTime <= 0)
			{
				// Starting from 6, the counts 5, 3 and 1 show the sprite and 4, 2 and 0 hide it,
				// with one toggle every 0.05 seconds.
				shineCount --;
				actTime = shineTime;
				if (shineCount % 2 != 0)
				{
					body.gameObject.SetActive(true);
				}
				else
				{
					body.gameObject.SetActive(false);
				}
				if (shineCount <= 0)
				{
					actTime = disappearTime;
					effect = PropEffect.disappear;
					body.gameObject.SetActive(true);
				}
			}
			break;
		
		case PropEffect.disappear:
			actTime -= Time.deltaTime;
			if (actTime <= 0)
			{
				UILevelManager levelManager = UISceneManager.FindObject("UILevelManager") as UILevelManager;
				levelManager.UsePropComplete(gameObject);
				transform.parent = null;
				Destroy(gameObject);
			}
			else
			{
				// Alpha falls linearly from 1 to 0 over 0.15 seconds.
				float ratio = (actTime)/disappearTime;
				body.color = new Color(1, 1, 1, ratio);
			}
			break;
		}
	}
	
	public void Disappear()
	{
		// A prop that is already blinking or fading ignores further calls.
		if (effect != PropEffect.none)
		{
			return;
		}
		
		effect = PropEffect.shine;
		actTime = shineTime;
		shineCount = 6;
		body.gameObject.SetActive(false);
		colliderBody.gameObject.SetActive(false);
	}
}
