/*
 * When clicked, plays the sound named in playOnClick, unless the name is empty.
 */
using UnityEngine;

public class UIInputSound : MonoBehaviour
{
	public string playOnClick;

	void Start()
	{

	}

	void OnClick()
	{
		if (playOnClick.Length < 1) return;
		UIAudioPlay.PlaySound(playOnClick);
	}
}
