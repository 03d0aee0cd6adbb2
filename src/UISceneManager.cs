using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-scene hub reached through the static inst, which Awake sets before other objects' Start
/// methods. Start loads GameData, initialises audio, and registers itself in a static
/// name-to-object registry. It also broadcasts OnInitScene to its children and picks music by scene
/// name and game mode. GameData is saved on pause, quit and destroy. The registry is cleared at
/// scene start and end so entries do not outlive their scene.
/// </summary>
public class UISceneManager : MonoBehaviour {
	public const string wmKey = "UISceneManager";

	public Camera tk2dCamera;
	public Camera uiCamera;
	public List<GameObject> popupList;
	public UIMsgBox msgBox;
	public UITipBox tipBox;

	private static UISceneManager inst;

	static Dictionary<string, object> objectList = new Dictionary<string, object>();

	void Awake() {
		objectList.Clear();

		inst = this;
	}

	public static UISceneManager GetInstance() {
		return inst;
	}

	public static UISceneManager instance { get { return inst; } }

	// Use this for initialization
	void Start () {
		GameData.Load();
		UIAudioPlay.InitAudioPlay();
		objectList.Clear();

		RegisterObject(wmKey, this);

		// BroadcastMessage reaches only this object and its descendants; DontRequireReceiver
		// avoids errors when none handle it.
		BroadcastMessage("OnInitScene", SendMessageOptions.DontRequireReceiver);
		PlayMusic();

		GameClient.InitInstance();
	}

	private void PlayMusic() {
		switch(Application.loadedLevelName) {
		case "Main":
			UIAudioPlay.PlayMusic("Main");
			break;
		case "Play":
			if(GameLogic.gameMode == GameMode.challenge) {
				UIAudioPlay.PlayMusic("Challenge");
			} else {
				UIAudioPlay.PlayMusic("Main");
			}
			break;
		default:
			break;
		}
	}

	void OnApplicationPause(bool pause) {
		if(pause) {
			GameData.Save();
		}
	}

	void OnApplicationQuit() {
		GameData.Save();
		objectList.Clear();
	}

	void OnDestroy() {
		GameData.Save();
		inst = null;
		objectList.Clear();
	}

	public static void RegisterObject(string objName, object obj) {
		objectList[objName] = obj;
	}

	/// <summary>
	/// Unknown names return null.
	/// </summary>
	public static object FindObject(string objName) {
		object rt = null;
		
		if(!objectList.TryGetValue(objName, out rt)) {
			return null;
		} else {
			return rt;
		}
	}

	/// <summary>
	/// activeSelf checks each popup's own flag, ignoring its parents.
	/// </summary>
	public bool HasShowPopup() {
		foreach(var o in popupList) {
			if(o.activeSelf) {
				return true;
			}
		}

		return false;
	}

	public void ClosePopupList() {
		foreach(var o in popupList) {
			o.SetActive(false);
		}
	}
}
