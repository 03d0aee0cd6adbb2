/*
 * Shows the player's challenge rank and score and, on OK, shares a screenshot through ShareSDK.
 * ShowShareChallenge names this object as the SDK callback receiver and fills the labels.
 * OnClickOK hides the buttons and starts a coroutine that waits for the end of the frame, saves a
 * centred crop of the screen as a PNG, and opens the SDK share view with that file.
 * ShareResultHandler reports success in a message box and logs failure or cancel.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;
using LitJson;

public class UIShareChallenge : MonoBehaviour
{
	public	UIButton uiOK;
	public	UIButton uiCancel;
	public	UILabel uiShowName;
	public	UILabel uiOrderID;
	public	UILabel uiScore;
	
	// 分享内容的标题
	private	string shareTitle = "跳跳狗不错，推荐给大家";
	// 分享内容的描述
	private	string shareDesc = "跳跳狗分享";
	// 要分享的链接地址
	private	string shareUrl = "http://www.jumpdog.example/index.asp?channelID=4&contentID=91";
	// 分享的内容
	private	string shareContent = "《跳跳狗》是一款好玩又刺激的游戏，来比谁玩的更好，快来www.jumpdog.example下载吧";
	
	void Start ()
	{
		
	}
	
	public void ShowShareChallenge()
	{
		string objName = this.name;
		
		// 需要用函数ShareSDK.setCallbackObjectName设置一下接收回调的对象名字
		// 也就是哪个含有ShareResultEvent方法的组件
		// 否则cn.sharesdk.unity3d.ShareSDK组件实现的分享事件回调方法就接收不到了
		ShareSDK.setCallbackObjectName(objName);
		Debug.Log("set share callback object name : " + objName);
		
		gameObject.SetActive(true);
		uiOK.gameObject.SetActive(true);
		uiCancel.gameObject.SetActive(true);
		
		GameClient gameClient = GameClient.instance;
		AccountInfo account = gameClient.GetAccountInfo();
		uiShowName.text = account.showName;
		uiOrderID.text = (account.myChallengeOrderID + 1).ToString();
		uiScore.text = account.myChallengeScore.ToString();
	}
	
	public void OnClickOK()
	{
		// The buttons are hidden before the capture, which runs after this frame has been drawn,
		// so they stay out of the screenshot.
		uiOK.gameObject.SetActive(false);
		uiCancel.gameObject.SetActive(false);
		StartCoroutine(ShowShareView());
	}
	
	public void OnClickCancel()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Builds the screenshot path: the persistent data folder on Android, the data folder on a
	/// Windows player, or the project folder in the Windows editor, each with "/Screenshot.png"
	/// appended. The capture writes this path and the share content reads it.
	/// </summary>
	private string GetShareImage()
	{
		string result = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			result = Application.persistentDataPath;
		}
		else if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			result = Application.dataPath;
		}
		else if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			result = Application.dataPath;
			result = result.Replace("/Assets", "");
		}
		result += "/Screenshot.png";
		return result;
	}
	
	private IEnumerator ShowShareView()
	{
		Debug.Log("begin share view");
		Debug.Log("wait for end of frame");
		// ReadPixels reads the rendered frame, so the capture has to wait until rendering for the
		// frame is finished.
		yield return new WaitForEndOfFrame();
		
		try
		{
			Debug.Log("capture image");
			CaptureScreenshot();
			
			string shareImage = GetShareImage();
			Debug.Log("share image " + shareImage);
			
			Hashtable content = new Hashtable();
			// 分享的内容
			content["content"] = shareContent;
			// 图片本地路径及名字 不是EditorResources 必须是sd卡内的具体路径，比如说照片的路径 Unity工程要分享的文本从路径读进来 再赋值给image
			content["image"] = shareImage;
			// 分享内容的标题
			content["title"] = shareTitle;
			// 分享内容的描述
			content["description"] = shareDesc;
			// 要分享的链接地址
			content["url"] = shareUrl;
			// 分享的消息类型
			content["type"] = System.Convert.ToString(2);
			// 分享的链接地址
			content["siteUrl"] = shareUrl;
			// 网站名称或者应用名称
			content["site"] = "神兽大战";
			
			Debug.Log("begin share");
			ShareResultEvent evt = new ShareResultEvent(ShareResultHandler);
			
			// type不确定，不知道用户选择了哪个平台，先统一调用改接口。
			ShareSDK.showShareView(PlatformType.Any, content, evt);
			
			gameObject.SetActive(false);
		}
		catch (System.Exception e)
		{
			Debug.Log(e.Message);
			uiOK.gameObject.SetActive(true);
			uiCancel.gameObject.SetActive(true);
		}
	}
	
	// 回调函数——当分享状态改变的时候会触发这个函数
	private void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
	{
		Debug.Log("call UIShareGame.ShareResultHandler()");
		UIMsgBox msgBox = UISceneManager.instance.msgBox;
		if (state == ResponseState.Success)
		{
			Debug.Log ("share success");
			Debug.Log (JsonMapper.ToJson(shareInfo));
			msgBox.msg = "分享成功";
			msgBox.Show1();
		}
		else if (state == ResponseState.Fail)
		{
			Debug.Log ("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"]);
		}
		else if (state == ResponseState.Cancel)
		{
			Debug.Log ("cancel !");
		}
	}
	
	private void CaptureScreenshot()
	{
		int w = 352;
		int h = 600;
		// Crops a 352 by 600 rectangle at the screen centre; on a 720 by 1280 screen the origin is
		// (184, 340).
		int x = (Screen.width - w) / 2;
		int y = (Screen.height - h) / 2;
		Rect r = new Rect(x, y, w, h);
		
		// 截屏
		Texture2D tex = new Texture2D((int)r.width, (int)r.height, TextureFormat.RGB24, false);
		tex.ReadPixels(r, 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		// The texture is freed once it is encoded, and the PNG overwrites any earlier file at the
		// same path.
		Destroy(tex);
		string filename = GetShareImage();
		System.IO.File.WriteAllBytes(filename, bytes);
		Debug.Log(string.Format("截屏了一张图片: {0}", filename));
	}
}
