/*
 * Static wrapper that logs each call and forwards notification scheduling and cancellation to
 * Native.
 */
using UnityEngine;

public class LocalNotificationPlugin : MonoBehaviour
{
	private static readonly string JAVACLASS = "jp.brarovik.unity.LocalNotificationPlugin";
	
	public static void Register(int id, string title, string body, int afterSeconds)
	{
		Debug.Log ("LocalNotificationPlugin.Register: " + id + ", " + title + ", " + body + ", " + afterSeconds);
		// A zero or negative delay is logged but never forwarded.
		if ( afterSeconds <= 0 ){ return; }
		
		Native.RegisterNotification(id,title,body,afterSeconds);
	}
	
	public static void CancelAll()
	{
		Debug.Log ("LocalNotificationPlugin.CancelAll");
		Native.CancelAllNotification ();
	}
}
