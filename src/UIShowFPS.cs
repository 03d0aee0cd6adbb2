using UnityEngine;

public class UIShowFPS : MonoBehaviour {
    private UILabel label;

	private int fps;
	private float time;
	private int frame;

	// Use this for initialization
	void Start () {
        label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		frame += 1;

		// Averages over at least one second: 62 frames in 1.02 s shows 60.
		if(time >= 1.0f) {
			fps = (int)(frame / time);
			label.text = "FPS " + fps;
			time = 0f;
			frame = 0;
		}
	}
}
