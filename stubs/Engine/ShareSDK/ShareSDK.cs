// Stand-in for ShareSDK (the sharing service): shares to the log when the image file exists, and calls back at once.
using System.Collections;
using System.IO;
using UnityEngine;

namespace cn.sharesdk.unity3d {
	/// <summary>
	/// Only Any is defined in this stub, while ShareSDK's own enum names each sharing platform.
	/// </summary>
	public enum PlatformType {
		Any = 0,
	}

	public enum ResponseState {
		Success = 1,
		Fail = 2,
		Cancel = 3,
	}

	public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

	public static class ShareSDK {
		static string callbackObjectName;

		public static void setCallbackObjectName(string name) {
			callbackObjectName = name;
		}

		public static void showShareView(PlatformType type, Hashtable content, ShareResultEvent resultHandler) {
			string image = content["image"] as string;
			if(string.IsNullOrEmpty(image) || !File.Exists(image)) {
				Hashtable error = new Hashtable();
				error["error_code"] = 1;
				error["error_msg"] = "image not found: " + image;
				resultHandler(ResponseState.Fail, type, null, error, true);
				return;
			}
			Debug.Log("ShareSDK share (" + callbackObjectName + "): title=" + content["title"] + " content=" + content["content"]
				+ " url=" + content["url"] + " image=" + image);
			resultHandler(ResponseState.Success, type, content, null, true);
		}
	}
}
