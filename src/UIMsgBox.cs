using UnityEngine;

/// <summary>
/// Reusable dialog. Callers set the title sprite, message, callbacks and enable flags, then call
/// Show1 for a single OK or Show2 for OK and Cancel. Each click handler takes its callback and
/// resets every setting before hiding. It invokes the callback last, so the callback can reopen the
/// box with new settings.
/// </summary>
public class UIMsgBox : MonoBehaviour {
	public delegate void Callback();

	public UISprite uiTitle;
	public UIButton uiOK1;
	public UIButton uiOK;
	public UIButton uiCancel;
	public UILabel uiMsg;

	public string title;
	public string msg;

	public Callback ok;
	public Callback cancel;

	public bool isOKEnabled = true;
	public bool isCancelEnabled = true;

	void Start () {
	}
	
	void Update () {
	}

	void UpdateUI() {
		// The title is a sprite name, not text.
		uiTitle.spriteName = title;
		uiTitle.MakePixelPerfect();

		uiMsg.text = msg;
		uiOK.isEnabled = isOKEnabled;
		// Both OK layouts share one enable flag.
		uiOK1.isEnabled = isOKEnabled;
		uiCancel.isEnabled = isCancelEnabled;
	}

	public void Show1() {
		uiOK.gameObject.SetActive(false);
		uiCancel.gameObject.SetActive(false);
		uiOK1.gameObject.SetActive(true);

		UpdateUI();
		this.gameObject.SetActive(true);
	}

	public void Show2() {
		uiOK.gameObject.SetActive(true);
		uiCancel.gameObject.SetActive(true);
		uiOK1.gameObject.SetActive(false);

		UpdateUI();
		this.gameObject.SetActive(true);
	}

	public void OnClickOK() {
		Callback fn = ok;

		ok = null;
		cancel = null;
		isOKEnabled = true;
		isCancelEnabled = true;

		this.gameObject.SetActive(false);

		if (fn != null) {
			fn();
		}
	}

	public void OnClickCancel() {
		Callback fn = cancel;

		ok = null;
		cancel = null;
		isOKEnabled = true;
		isCancelEnabled = true;

		this.gameObject.SetActive(false);

		if (fn != null) {
			fn();
		}
	}
}
