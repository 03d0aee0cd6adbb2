using UnityEngine;

public class UIGameCheat : MonoBehaviour {

	public int score;
	public bool setScore;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Inspector toggle: ticking setScore copies score into the game once, then clears itself.
		if (setScore) {
			setScore = false;
			GameLogic.score = score;
		}
	}
}
