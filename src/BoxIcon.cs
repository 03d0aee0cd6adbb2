/*
 * Shows either a hand icon picked by box type or a fruit icon picked by prop type, then blinks the
 * visible icon and destroys itself after a few blinks.
 */
using UnityEngine;

public class BoxIcon : MonoBehaviour
{
	public tk2dSprite icon1;
	public tk2dSprite icon2;
	public PropType propType;
	public BoxType boxType = BoxType.scissor;
	
	/// <summary>
	/// Blink timer: while positive the icon shows, for the next 0.1 s it hides, and then the timer
	/// resets to 0.1 and one blink is counted.
	/// </summary>
	float actTime = 0.1f;
	const float shineInterval = 0.1f;
	int shineCount = 0;
	GameObject shineTar;
	
	// Use this for initialization
	void Start ()
	{
		if (propType == PropType.none)
		{
			icon1.gameObject.SetActive(true);
			icon2.gameObject.SetActive(false);
			shineTar = icon1.gameObject;
			switch(boxType)
			{
			case BoxType.scissor:
				icon1.SetSprite("hand1");
				break;
			case BoxType.rock:
				icon1.SetSprite("hand2");
				break;
			case BoxType.paper:
				icon1.SetSprite("hand3");
				break;
			default:
				// Any other box type has no hand sprite, so the icon object is removed.
				Destroy(gameObject);
				break;
			}
		}
		else
		{
			shineTar = icon2.gameObject;
			icon1.gameObject.SetActive(false);
			icon2.gameObject.SetActive(true);
			// The fruit sprite name carries the prop type's integer value; a value of 3 gives
			// fruit3.
			icon2.SetSprite("fruit" + ((int)propType));
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		actTime -= Time.deltaTime;
		
		if (actTime > 0)
		{
			shineTar.SetActive(true);
		}
		else if (actTime > -shineInterval)
		{
			shineTar.SetActive(false);
		}
		else
		{
			actTime = shineInterval;
			shineCount++;
			// The fourth reset destroys the icon, so it blinks on and off four times, about 0.8 s
			// in all.
			if (shineCount > 3)
			{
				transform.parent = null;
				Destroy(gameObject);
			}
		}
	}
}
