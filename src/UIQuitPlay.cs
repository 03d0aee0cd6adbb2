using UnityEngine;

public class UIQuitPlay : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
		if (SysUtils.IsQuitKey())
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
