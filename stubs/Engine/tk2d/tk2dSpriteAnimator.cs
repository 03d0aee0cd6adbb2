// Stand-in for tk2d (2D Toolkit animations): no clip data ships, so every clip plays once for a fixed length, then completes.
using UnityEngine;

public class tk2dSpriteAnimationClip {
	public string name;
}

public class tk2dSpriteAnimator : MonoBehaviour {
	// Placeholder length of every clip, in seconds.
	const float clipLength = 0.5f;

	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip clip;
	float time;
	bool playing;

	public bool Playing {
		get { return playing; }
	}

	// Replays the current clip, or the default one if none was set.
	public void Play() {
		if(clip == null) {
			clip = new tk2dSpriteAnimationClip();
			clip.name = "Default";
		}
		time = 0;
		playing = true;
	}

	public void Play(string name) {
		if(clip == null || clip.name != name) {
			clip = new tk2dSpriteAnimationClip();
			clip.name = name;
		}
		Play();
	}

	public void Stop() {
		playing = false;
	}

	void Update() {
		if(!playing) {
			return;
		}
		time += Time.deltaTime;
		if(time < clipLength) {
			return;
		}
		playing = false;
		if(AnimationCompleted != null) {
			AnimationCompleted(this, clip);
		}
	}
}
