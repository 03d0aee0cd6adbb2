using UnityEngine;

/// <summary>
/// Keeps the music volume slider and GameData.musicVolume in step.
/// </summary>
public class UIOptionMusic : MonoBehaviour
{ 
    public UISlider slider;
	
	// Use this for initialization
	void Start () {
		slider.value = GameData.musicVolume;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnValueChange()
    {
        GameData.musicVolume = slider.value;
        // Applies the new volume to playing audio at once.
        UIAudioPlay.UpdateAudio();
    }
}
