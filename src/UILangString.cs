/*
 * Sets the target label to the string for key in the current language, at Start and whenever an
 * OnLangChange message arrives.
 */
using UnityEngine;

public class UILangString : MonoBehaviour
{
	public string key;
	public UILabel target;

	void Start()
	{
		OnLangChange();
	}

	void OnLangChange()
	{
		if (target != null)
		{
			target.text = StringTable.GetString(key);
		}
	}
}
