using UnityEngine;

/// <summary>
/// Rename dialog: OK saves the name, sends it to the server and runs onOK; an empty name keeps the
/// dialog open.
/// </summary>
public class UIChangeNameUI : MonoBehaviour
{
	public delegate void Callback ();

	public Callback onOK;
	public UIInput nameInput;

	public void ShowUI ()
	{
		gameObject.SetActive (true);
		nameInput.value = GameClient.instance.GetAccountInfo ().showName;
	}

	public void OnClickOK ()
	{
		string showName = nameInput.value == null ? string.Empty : nameInput.value.Trim ();
		if (showName == string.Empty) {
			return;
		}
		GameClient gc = GameClient.instance;
		gc.GetAccountInfo ().showName = showName;
		PlayerPrefs.SetString ("GameClient.showName", showName);
		gc.SendSetShowName (showName);
		gameObject.SetActive (false);
		if (onOK != null) {
			onOK ();
		}
	}

	public void OnClickCancel ()
	{
		gameObject.SetActive (false);
	}
}
