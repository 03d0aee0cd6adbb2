using UnityEngine;

public class UIGameRevive : MonoBehaviour
{
	/// <summary>
	/// Same key as UIGameScore1.
	/// </summary>
	public const string wmKey = "UIGameOver";

	UILevelManager levelManager;

	public UIButton uiRevive;

	// Use this for initialization
	void Start ()
	{
		levelManager = UISceneManager.FindObject ("UILevelManager") as UILevelManager;
		uiRevive.isEnabled = true;
	}

	public void Show ()
	{
		gameObject.SetActive (true);
	}

	public void OnClickRevive ()
	{
		gameObject.SetActive (false);
		// Reviving keeps the run: the level manager puts the player back with fresh HP.
		levelManager.SureRevive ();
	}

	public void OnClickCancel ()
	{
		gameObject.SetActive (false);
		levelManager.CancelRevive ();
	}
}
