// Stand-in for the phone's native plug-in (Native, UserFromAttributeData): a phone with no store account, no install referrer and no other apps.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

// Where the install came from, as the install referrer tells.
public class UserFromAttributeData
{
    public string fromAffiliate;
    public string fromCode;
    public string fromParam;
}

public static class Native
{
    public class ScheduledNotification
    {
        public int id;
        public string title;
        public string body;
        public int afterSeconds;
    }

    private static readonly List<ScheduledNotification> s_Notifications = new List<ScheduledNotification>();
    private static bool s_StorePays;

    // Local notifications scheduled and not cancelled.
    public static readonly ReadOnlyCollection<ScheduledNotification> Notifications = s_Notifications.AsReadOnly();

    // Test hook: only a test calls this, to make the store take payment; by default it never does.
    public static void SimulatePaidPurchases(bool paid)
    {
        s_StorePays = paid;
    }

    // Answers whether the store took the order; with no store account it never does.
    public static bool RequestPurchase(string itemName, string productId, string purchaseUrl)
    {
        Debug.Log("Native.RequestPurchase " + productId + " (" + itemName + ", " + purchaseUrl + "): " + (s_StorePays ? "paid" : "not paid"));
        return s_StorePays;
    }

    // The store holds no unfinished purchase for this device, so nothing is delivered.
    public static void RestorePurchasedItem(bool fromUser)
    {
        Debug.Log("Native.RestorePurchasedItem: nothing to restore");
    }

    public static void TrackPageView(string page)
    {
        Debug.Log("Native.TrackPageView " + page);
    }

    public static void PublishInstallToFacebook()
    {
        Debug.Log("Native.PublishInstallToFacebook");
    }

    public static void PostLine(string text)
    {
        Debug.Log("Native.PostLine " + text);
    }

    public static void CopyText(string text)
    {
        Debug.Log("Native.CopyText " + text);
    }

    public static void OpenURL(string url)
    {
        Debug.Log("Native.OpenURL " + url);
    }

    // A later notification with the same id replaces the earlier one.
    public static void RegisterNotification(int id, string title, string body, int afterSeconds)
    {
        s_Notifications.RemoveAll(n => n.id == id);
        s_Notifications.Add(new ScheduledNotification { id = id, title = title, body = body, afterSeconds = afterSeconds });
    }

    public static void CancelAllNotification()
    {
        s_Notifications.Clear();
    }

    // No install referrer on this phone.
    public static UserFromAttributeData GetInstallReferrer()
    {
        return null;
    }

    // Only a referrer can ask for the app browser, and there is none.
    public static bool CheckReferrerSendToAppBrowser()
    {
        return GetInstallReferrer() != null;
    }

    public static bool checkInstallPackage(string packageName)
    {
        return false;
    }

    public static void applicationQuit()
    {
        Application.Quit();
    }

    // Ends the app at once.
    public static void ProcessKillCommit()
    {
        Application.Quit();
    }
}
