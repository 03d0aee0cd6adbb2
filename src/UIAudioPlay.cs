/*
 * Plays sound effects and music through one object that persists across scenes. InitAudioPlay
 * creates it from a prefab, and the static wrappers forward to that instance, so InitAudioPlay
 * must run before them. Each effect plays on an AudioSource from a pool on the same GameObject,
 * and Update returns finished sources to the free list. Music uses the single assigned source at
 * half volume in the scene named "Play".
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAudioPlay : MonoBehaviour
{
	public AudioSource music;

	static UIAudioPlay inst;
	static GameObject obj;

	List<AudioSource> playSounds = new List<AudioSource>();
	List<AudioSource> freeSounds = new List<AudioSource>();
	Dictionary<string, AudioClip> soundClips = new Dictionary<string, AudioClip>();

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		_UpdateAudio();
	}

	void Update()
	{
		// Iterates over a copy because playSounds is changed inside the loop.
		AudioSource[] arr = new AudioSource[playSounds.Count];
		playSounds.CopyTo(arr);
		foreach (AudioSource s in arr)
		{
			if (!s.isPlaying)
			{
				playSounds.Remove(s);
				freeSounds.Add(s);
			}
		}
	}

	public static void InitAudioPlay()
	{
		if (inst != null) return;
		obj = Instantiate(Resources.Load("Common/AudioPlay")) as GameObject;
		inst = obj.GetComponent<UIAudioPlay>();
	}
	void _UpdateAudio()
	{
		music.volume = Application.loadedLevelName == "Play" ? GameData.musicVolume / 2 : GameData.musicVolume;
		foreach (AudioSource s in playSounds)
		{
			s.volume = GameData.soundVolume;
		}
	}

	AudioClip _GetSoundClip(string soundName)
	{
		if (soundClips.ContainsKey(soundName)) return soundClips[soundName];

		AudioClip r = Resources.Load("Sounds/" + soundName) as AudioClip;
		// A failed load is cached as null too, so a missing sound is not looked up again.
		soundClips[soundName] = r;
		return r;
	}

	void _PlaySound(string soundName)
	{
		if (GameData.soundVolume <= 0) return;

		AudioClip clip = _GetSoundClip(soundName);
		if (clip == null) return;

		AudioSource t;
		if (freeSounds.Count > 0)
		{
			t = freeSounds[freeSounds.Count - 1];
			freeSounds.Remove(t);
		}
		else
		{
			// Grows the pool only when every existing source is busy.
			t = gameObject.AddComponent<AudioSource>();
			t.playOnAwake = false;
			t.loop = false;
		}

		playSounds.Add(t);
		t.volume = GameData.soundVolume;
		t.clip = clip;
		t.Play();
	}

	void _PlayMusic(string musicName)
	{
		// At zero volume the call returns early, so whatever music is already playing is left
		// untouched.
		if (GameData.musicVolume <= 0) return;

		AudioClip clip = Resources.Load("Musics/" + musicName) as AudioClip;
		if (clip == null)
		{
			return;
		}
		music.Stop();
		music.clip = clip;
		music.Play();
		if (Application.loadedLevelName == "Play") {
			music.volume = GameData.musicVolume / 2;
		}
		else {
			music.volume = GameData.musicVolume;
		}
			
	}

	public static void PlaySound(string soundName)
	{
		inst._PlaySound(soundName);
	}

	public static void PlayMusic(string musicName)
	{
		inst._PlayMusic(musicName);
	}

	public static void UpdateAudio()
	{
		inst._UpdateAudio();
	}
}
