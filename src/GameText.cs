/*
 * Queues HP and score popups, and Update releases at most one every quarter second. Each popup is
 * a rise or drop prefab instantiated under this object and given its number through an OnSetText
 * message. Positions are converted into this object's local space when queued, so popups waiting
 * in the queue follow this object if it moves.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameText : MonoBehaviour
{
	private struct TextInfo
	{
		public TextType type;
		public int num;
		public Vector3 pos;
	}
	List<TextInfo> textList = new List<TextInfo>();
	GameObject riseHP;
	GameObject dropHP;
	GameObject riseScore;
	float lastTime = 0;

	enum TextType
	{
		hp = 1,
		score,
	};

	// Use this for initialization
	void Start ()
	{
		riseHP = Resources.Load("Play/RiseHP") as GameObject;
		dropHP = Resources.Load("Play/DropHP") as GameObject;
		riseScore = Resources.Load("Play/RiseScore") as GameObject;
	}
	
	// Update is called once per frame
	void Update ()
	{
		lastTime += Time.deltaTime;
		// The timer keeps growing while the queue is empty, so the first popup after a quiet spell
		// appears on the next frame.
		if (lastTime > 0.25f && textList.Count > 0)
		{
			lastTime = 0;
			TextInfo info = textList[0];
			TextType type = info.type;
			int num = info.num;
			Vector3 pos = info.pos;
			textList.RemoveAt(0);
			
			switch(type)
			{
			case TextType.hp:
				GameObject text;
				// Zero never gets here because ShowHP drops it; positive values use the rise
				// prefab and negative ones the drop prefab.
				if (num >= 0)
				{
					text = Object.Instantiate(riseHP) as GameObject;
				}
				else
				{
					text = Object.Instantiate(dropHP) as GameObject;
				}
				text.transform.parent = transform;
				text.transform.localPosition = pos;
				text.SetActive(true);
				text.SendMessage("OnSetText", num);
				
				break;
			case TextType.score:
				GameObject riseText = Object.Instantiate(riseScore) as GameObject; 
				riseText.transform.parent = transform;
				riseText.transform.localPosition = pos;
				riseText.SetActive(true);
				riseText.SendMessage("OnSetText", num);
				break;
			}
		}
	}
	
	public void ShowHP(Vector3 pos, int num)
	{
		if (num == 0) return;
		TextInfo info;
		info.type = TextType.hp;
		info.num = num;
		info.pos = transform.InverseTransformPoint(pos);
		textList.Add(info);
	}
	
	public void ShowScore(Vector3 pos, int num)
	{
		if (num == 0) return;
		TextInfo info;
		info.type = TextType.score;
		info.num = num;
		info.pos = transform.InverseTransformPoint(pos);
		textList.Add(info);
	}
}
