/*
 * Sends a push registration id received from the native side to the server. It is posted together
 * with the stored main token and the native version code to the device endpoint through
 * HTTPRequest2, and success is logged.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class NativeReceiver : Singleton<NativeReceiver>
{
	protected override void Initialize ()
	{
	}
	
	/*
	 * プッシュ通知登録
	 */
	public void setGCMRegistrationId (string RegistrationId)
	{
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		
		// Without a main token nothing is sent, so the id is dropped.
		if (Singleton<CookieManager>.I.MainToken == null)
		{
			return;
		}

		sendData["mainToken"]	= Singleton<CookieManager>.I.MainToken;
		sendData["clientVer"]	= NetworkNative.getNativeVersionCode().ToString();
		sendData["deviceToken"] = RegistrationId;

		Singleton<HTTPRequest2>.I.RequestAPI<NotificationDeviceModel> ("/pushnotification/device/post", sendData, 
			(notification) => {
				Debug.Log(string.Empty);
				Debug.Log("PUSH DEVICE Token was registered:" + RegistrationId);
				return;
			});
	}
}
