using UnityEngine;

/// <summary>
/// Toast-style message reached through static helpers that find the scene's box via UISceneManager.
/// Show() stays up until Hide. Show(dt) counts down in Update, then hides and invokes onAutoHide.
/// </summary>
public class UITipBox : MonoBehaviour {
	public    delegate void Callback();

	public UILabel uiMsg;

	public string msg;
	public Callback onAutoHide;

	bool isDelayHide = false;
	float delayTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(isDelayHide) {
			delayTime -= Time.deltaTime;
			if(delayTime <= 0f) {
				Hide();
				if(onAutoHide != null) {
					onAutoHide();
				}
			}
		}
	}

	public void Show() {
		uiMsg.text = msg;
		isDelayHide = false;
		this.gameObject.SetActive(true);
	}

	public void Show(float dt) {
		if(dt <= 0f) {
			// Non-positive durations become one second.
			dt = 1f;
		}

		uiMsg.text = msg;

		delayTime = dt;
		isDelayHide = true;

		this.gameObject.SetActive(true);
	}

	public void Hide() {
		this.gameObject.SetActive(false);
	}

	public static void Show(string msg) {
		var tipBox = UISceneManager.instance.tipBox;
		tipBox.msg = msg;
		tipBox.Show();
	}

	public static void Show(string msg, float showTime, Callback fnHide) {
		var tipBox = UISceneManager.instance.tipBox;
		// Only this helper sets onAutoHide; the untimed Show never fires it.
		tipBox.onAutoHide = fnHide;
		tipBox.msg = msg;
		tipBox.Show(showTime);
	}

	public static void HideTipBox() {
		var tipBox = UISceneManager.instance.tipBox;
		tipBox.Hide();
	}
}
