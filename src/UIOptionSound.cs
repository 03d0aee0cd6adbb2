using UnityEngine;

/// <summary>
/// Keeps the sound effect volume slider and GameData.soundVolume in step.
/// </summary>
public class UIOptionSound : MonoBehaviour
{ 
    public UISlider slider;
	
	// Use this for initialization
	void Start () {
		slider.value = GameData.soundVolume;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnValueChange()
    {
        GameData.soundVolume = slider.value;
        // Applies the new volume to playing audio at once.
        UIAudioPlay.UpdateAudio();
    }
}
