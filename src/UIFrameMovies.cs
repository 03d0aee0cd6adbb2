/*
 * Shows a flipbook by enabling one GameObject from frames at a time. PlayMovie starts from frame
 * 0, and Update moves to the next frame after 1/fps seconds. At the last frame the movie restarts
 * if isLoop is set; otherwise it stops and runs onStop.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFrameMovies : MonoBehaviour
{
	public List<GameObject> frames;
	public float fps = 10;
	public bool isLoop;
	public bool playOnEnable;
	public EventDelegate onStop;
	int frameID;
	float frameTime;
	bool isPlaying;

	void Start()
	{
		// On first activation both Start and OnEnable call PlayMovie, which just restarts at frame
		// 0.
		if (playOnEnable) PlayMovie();
	}

	void OnEnable()
	{
		if (playOnEnable) PlayMovie();
	}

	void Update()
	{
		if (!isPlaying) return;
		float t = 1 / fps;
		frameTime += Time.deltaTime;
		// At fps 10 the threshold is 0.1 s; SetFrame resets frameTime to 0, so time beyond the
		// threshold is dropped.
		if (frameTime > t) {
			if (frameID < frames.Count - 1) {
				SetFrame(frameID + 1);
			}
			else {
				if (isLoop) {
					PlayMovie();
				}
				else {
					isPlaying = false;
					onStop.Execute();
				}
			}
		}
	}

	void SetFrame(int newFrameID)
	{
		// Out-of-range indices are clamped, and null entries in frames are skipped.
		if (newFrameID < 0) {
			newFrameID = 0;
		}
		else if (newFrameID >= frames.Count) {
			newFrameID = frames.Count - 1;
		}
		frameID = newFrameID;
		frameTime = 0;
		for (int i = 0; i < frames.Count; i++) {
			GameObject o = frames[i];
			if (o == null) continue;
			if (i == frameID) {
				o.SetActive(true);
			}
			else {
				o.SetActive(false);
			}
		}
	}

	void OnShowStep() {
		PlayMovie();
	}
	public void PlayMovie() {
		isPlaying = true;
		frameID = 0;
		frameTime = 0;
		// fps is forced above zero here, since PlayMovie is the only place that sets isPlaying,
		// before Update divides by fps.
		if (fps <= 0) fps = 10;
		SetFrame(0);
	}
}
