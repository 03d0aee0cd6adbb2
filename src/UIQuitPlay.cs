/*
 * The back key leaves play for the level editor in test mode, or for the main scene otherwise.
 */
using UnityEngine;

public class UIQuitPlay : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
		if (UIUtils.IsBackKey())
		{
			QuitPlay();
		}
	}
	
	void QuitPlay()
	{
		if (GameLogic.isTestMode)
		{
			Application.LoadLevel("LevelEditor");
		}
		else
		{
			Application.LoadLevel("Main");
		}
	}
}
