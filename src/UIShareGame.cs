/*
 * Shows a share confirmation panel. On OK it waits for the frame to finish rendering, saves a
 * 352x600 crop of the screen centre as Screenshot.png, and opens the ShareSDK share view with that
 * image and fixed text. ShowShareGame registers this object's name as the SDK callback target so
 * ShareResultHandler can get the outcome. An exception before the view opens brings back the OK
 * and Cancel buttons.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;

public class UIShareGame : MonoBehaviour {
    public GameObject widgets;

    public UIButton uiOK;
    public UIButton uiCancel;

    string shareTitle = "跳跳狗不错，推荐给大家";
    string shareDesc = "跳跳狗分享";
    string shareUrl = "http://www.jumpdog-games.example/index.asp?channelID=4&contentID=91";
    string shareContent = "《跳跳狗》是一款好玩又刺激的游戏，来比谁玩的更好，快来www.jumpdog-games.example下载吧";

    void Start() {

    }

    public void ShowShareGame() {
        string objName = name;
        ShareSDK.setCallbackObjectName(objName);
        Debug.Log("set share callback object name : " + objName);

        widgets.SetActive(true);
        uiOK.gameObject.SetActive(true);
        uiCancel.gameObject.SetActive(true);
    }
	
	public void OnClickOK() {
        // Hidden buttons cannot be tapped again while the share is in progress; they come back
        // only if the share step throws.
        uiOK.gameObject.SetActive(false);
        uiCancel.gameObject.SetActive(false);        
        StartCoroutine(ShowShareView());
	}

    public void OnClickCancel() {
        widgets.SetActive(false);
    }

    string GetShareImage()
    {
        string path = string.Empty;
        // Only Android and the Windows player and editor set a folder; on any other platform the
        // path is just "/Screenshot.png".
        if (Application.platform == RuntimePlatform.Android) {
            path = Application.persistentDataPath;
        } else if (Application.platform == RuntimePlatform.WindowsPlayer) {
            path = Application.dataPath;
        } else if (Application.platform == RuntimePlatform.WindowsEditor) {
            path = Application.dataPath;
            // In the editor the file goes in the project folder, the parent of Assets.
            path = path.Replace("/Assets", null);
        }
        path += "/Screenshot.png";
        return path;
    }

    IEnumerator ShowShareView() {
        Debug.Log("begin share view");
        Debug.Log("wait for end of frame");
        // ReadPixels needs the frame fully rendered, so the capture waits for the end of the
        // frame.
        yield return new WaitForEndOfFrame();

        try {
            Debug.Log("capture image");
            CaptureScreenshot();
            string shareImage = GetShareImage();
            Debug.Log("share image " + shareImage);

            Hashtable content = new Hashtable();
            content["content"] = shareContent;
            content["image"] = shareImage;
            content["title"] = shareTitle;
            content["description"] = shareDesc;
            content["url"] = shareUrl;
            content["type"] = Convert.ToString(2);
            content["siteUrl"] = shareUrl;
            content["site"] = "神兽大战";

            Debug.Log("begin share");
            ShareResultEvent evt = new ShareResultEvent(ShareResultHandler);
            ShareSDK.showShareView(PlatformType.Any, content, evt);

            // The panel closes as soon as the share view is requested, without waiting for the
            // result.
            widgets.SetActive(false);

        } catch (System.Exception e) {
            Debug.Log(e.Message);
            uiOK.gameObject.SetActive(true);
            uiCancel.gameObject.SetActive(true);
        }  
    }

    void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end) {
        Debug.Log("call UIShareGame.ShareResultHandler()");
        UIMsgBox msgBox = UISceneManager.instance.msgBox;
        // Only success shows a message box; failure and cancel are only logged.
        if (state == ResponseState.Success)
        {
            Debug.Log("share success");
            Debug.Log(LitJson.JsonMapper.ToJson(shareInfo));

            msgBox.msg = "分享成功";
            msgBox.Show1();
        } else if (state == ResponseState.Fail) {
            Debug.Log("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"]);
        } else if (state == ResponseState.Cancel) {
            Debug.Log("cancel !");
        }
    }

    void CaptureScreenshot() {
        int scWidth = 352;
        int scHeight = 600;
        // Centres the crop: on a 480x800 screen the rect starts at (64, 100), measured from the
        // bottom-left as ReadPixels expects.
        int scX = (Screen.width - scWidth) / 2;
        int scY = (Screen.height - scHeight) / 2;
        Rect rect = new Rect(scX, scY, scWidth, scHeight);
        
        Texture2D sc = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        sc.ReadPixels(rect, 0, 0);
        sc.Apply();
        byte[] bytes = sc.EncodeToPNG();
        Destroy(sc);

        string shareImage = GetShareImage();
                
        File.WriteAllBytes(shareImage, bytes);

        Debug.Log(string.Format("截屏了一张图片: {0}", shareImage));
    }
}
