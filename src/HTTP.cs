/*
 * Sends web requests through one shared component. Static entry points fetch the singleton
 * instance, which builds URLs from the host chosen in Start, creates an HTTPRequest for each call
 * and runs its download as a coroutine. Single requests go into RequestList, which CheckNodeStatus
 * prunes each frame as they finish or fail fatally. Batches of asset bundles go into
 * MultiRequestList, which CheckMultiRequestStatus drains while reporting averaged progress and a
 * running count of finished downloads. The static URL helpers read HostName, Prefix and
 * AssetHostName, so they yield real hosts only after Start has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;


public class HTTP : Singleton<HTTP>
{
    /// <summary>
    /// Indexed by the integer value of HttpHostType in Start, so its order must follow that enum
    /// and its length must cover every value; otherwise Start throws IndexOutOfRangeException.
    /// </summary>
    private string[] m_HostList = {
      "localhost:8110",
      "test.game.example",
      "stg.game.example",
      "game.example",
      "stg.game-us.example",
      "a.game-us.example",
      "rc.game.example",
      "rc2.game.example"
    };

    /// <summary>
    /// Read with the same HttpHostType index as m_HostList, so both arrays must keep the same order
    /// and length.
    /// </summary>
    private string[] m_AssetHostList = {
      "localhost:8110",
      "test.game.example",
      "stg.game.example",
      "i.game.example",
      "stg.game-us.example",
      "i.game-us.example",
      "rc.game.example",
      "rc2.game.example"
    };

    /// <summary>
    /// Maps an asset-name prefix to the folder segment used by both asset URL builders. For
    /// example, "w_sword" routes to "weapon". A name matching no key gets an empty folder, which
    /// leaves two adjacent slashes in the URL.
    /// </summary>
    private Dictionary<string, string> m_RoutingRules = new Dictionary<string, string>() {
        {"w_", "weapon"},
        {"b_", "body"},
        {"h_", "head"},
        {"a_", "accessory"},
        {"i_", "item"},
        {"ParameterIndex", "ai"},
      };

    /// <summary>
    /// Seconds without progress before an attempt counts as timed out. Only Request and RequestJson
    /// copy it into their HTTPRequest; batch downloads keep HTTPRequest's own default.
    /// </summary>
    public float TimeOut = 5f;
    /// <summary>
    /// Retry count for each batch asset-bundle download; single requests pass a fixed 10 instead.
    /// </summary>
    public int TryCount = 5;

    public HTTP_HOST HttpHostType;
    public string HostName;
    /// <summary>
    /// Path inserted between host and API name by CreateURL; it is empty unless set elsewhere.
    /// </summary>
    public string Prefix;

    public string AssetHostName;
    public string AssetPrefix;

    /// <summary>
    /// Single requests still in flight; CheckNodeStatus removes entries once they reach DONE or
    /// ERROR_FATAL.
    /// </summary>
    public List<HTTPRequest> RequestList;
    /// <summary>
    /// Pending batch downloads, shared across calls; CheckMultiRequestStatus removes each one as it
    /// completes and clears the whole list on a fatal error.
    /// </summary>
    public List<HTTPRequest> MultiRequestList;

    /// <summary>
    /// Optional; invoked when any batch download reaches ERROR_FATAL.
    /// </summary>
    public WWWFatalHandler wwwFatalHandler;

    public HTTP()
    {
        Prefix = String.Empty;
        HostName = String.Empty;
        AssetHostName = String.Empty;
        AssetPrefix = "/assets";

        RequestList = new List<HTTPRequest>();
        MultiRequestList = new List<HTTPRequest>();
    }

    protected override void Initialize()
    {
    }

    public void Start()
    {
        // Both hosts come from one enum index. Until this runs, CreateHost and the asset URL
        // builders produce URLs with an empty host name.
        HostName = m_HostList[(int)HttpHostType];
        AssetHostName = m_AssetHostList[(int)HttpHostType];
        SetTimeOut(TimeOut);
    }

    public static void SetTimeOut(float timeout)
    {
        Singleton<HTTP>.GetInstance().TimeOut = timeout;
    }

    private void _Request(String URL, object postData, WWWProgressChanged wwwProgressChanged, WWWResponce wwwResponce, WWWFailed wwwFailed)
    {
        HTTPRequest request = new HTTPRequest();
        request.SetTimeOut(Singleton<HTTP>.GetInstance().TimeOut);
        // T is object because only the raw wwwResponce callback is passed. The request is retried
        // up to 10 times.
        StartCoroutine(request.Request<object>(URL, 10, postData, wwwProgressChanged, wwwResponce, null, wwwFailed));
        RequestList.Add(request);
        // Each call starts its own monitor, and each monitor loops until RequestList is empty, so
        // several may prune the same list at once.
        StartCoroutine(CheckNodeStatus());
    }

    public static void Request(string URL, object postData, WWWProgressChanged wwwProgressChanged, WWWResponce wwwResponce, WWWFailed wwwFailed)
    {
        Singleton<HTTP>.GetInstance()._Request(URL, postData, wwwProgressChanged, wwwResponce, wwwFailed);
    }

    private void _RequestJson<T>(String apiName, bool isSecure, object postData, WWWProgressChanged wwwProgressChanged, WWWJSONResponce<T> wwwJSONResponce, WWWFailed wwwFailed) where T : new()
    {
        HTTPRequest request = new HTTPRequest();
        // A path becomes host plus Prefix plus path, while a full file: or http: URL passes
        // through unchanged.
        string URL = CreateURL(isSecure, apiName);
        request.SetTimeOut(Singleton<HTTP>.GetInstance().TimeOut);
        StartCoroutine(request.Request(URL, 10, postData, wwwProgressChanged, null, wwwJSONResponce, wwwFailed));
        RequestList.Add(request);
        StartCoroutine(CheckNodeStatus());
    }

    public static void RequestJson<T>(string URL, bool isSecure, object postData, WWWProgressChanged wwwProgressChanged, WWWJSONResponce<T> wwwJSONResponce, WWWFailed wwwFailed) where T : new()
    {
        Singleton<HTTP>.GetInstance()._RequestJson(URL, isSecure, postData, wwwProgressChanged, wwwJSONResponce, wwwFailed);
    }

    private void _RequestAssetBundles(List<string> URLList, WWWRequestIndexChanged wwwRequestIndexChanged, WWWMultiRequestProgress wwwMultiRequestProgress, WWWAllRequestCompleted wwwAllRequestCompleted, float timeOut)
    {
        foreach (string URL in URLList)
        {
            HTTPRequest request = new HTTPRequest();
            // No callbacks are passed; CheckMultiRequestStatus reads each request's Status and www
            // field instead.
            StartCoroutine(request.Request<object>(URL, TryCount, null, null, null, null, null));
            MultiRequestList.Add(request);
        }
        // Started after every URL is queued, so the first progress average divides by the full
        // batch size.
        StartCoroutine(CheckMultiRequestStatus(wwwRequestIndexChanged, wwwMultiRequestProgress, wwwAllRequestCompleted));
    }

    public static void RequestAssetBundles2(List<string> URLList, WWWRequestIndexChanged wwwRequestIndexChanged, WWWMultiRequestProgress wwwMultiRequestProgress, WWWAllRequestCompleted wwwAllRequestCompleted, float timeOut)
    {
        Singleton<HTTP>.GetInstance()._RequestAssetBundles(URLList, wwwRequestIndexChanged, wwwMultiRequestProgress, wwwAllRequestCompleted, timeOut);
    }

    // =============================================== Coroutine #

    IEnumerator CheckNodeStatus()
    {
        // Requests in TIMEOUT or ERROR_UNKNOWN stay in the list while they wait to retry.
        while (RequestList.Count > 0)
        {
            RequestList.RemoveAll(r => r.Status == RequestStatus.DONE || r.Status == RequestStatus.ERROR_FATAL);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator CheckMultiRequestStatus(WWWRequestIndexChanged wwwRequestIndexChanged, WWWMultiRequestProgress wwwMultiRequestProgress, WWWAllRequestCompleted wwwAllRequestCompleted)
    {
        int successCount = 0;
        float totalProgress = 0f;
        List<WWW> wwwList = new List<WWW>();
        while (MultiRequestList.Count > 0)
        {
            // A single fatal failure aborts the batch. StopAllCoroutines halts every coroutine on
            // this component, including other downloads and monitors. The list is then dropped,
            // and wwwAllRequestCompleted is never called.
            if (Enumerable.Count<HTTPRequest>(MultiRequestList, r => r.Status == RequestStatus.ERROR_FATAL) > 0)
            {
                StopAllCoroutines();
                MultiRequestList.Clear();
                if (wwwFatalHandler != null) wwwFatalHandler();
                yield break;
            }

            if (wwwMultiRequestProgress != null)
            {
                // Averages over the entries still pending, because finished ones are already
                // removed. With three left at 1.0, 0.5 and 0, the callback gets 1.5 / 3 = 0.5.
                totalProgress = Enumerable.Sum<HTTPRequest>(MultiRequestList, s => s.www != null ? s.www.progress : 0f);
                wwwMultiRequestProgress(totalProgress / (float)MultiRequestList.Count);
            }

            // At most one finished request is collected per frame, so wwwList follows completion
            // order, not URLList order.
            HTTPRequest successRequest = MultiRequestList.Find(r => r.Status == RequestStatus.DONE);
            if (successRequest != null)
            {
                successCount++;
                wwwList.Add(successRequest.www);
                MultiRequestList.Remove(successRequest);
                if (wwwRequestIndexChanged != null) wwwRequestIndexChanged(successCount);
            }
            yield return new WaitForEndOfFrame();
        }

        if (wwwMultiRequestProgress != null)
        {
            // On the final pass only one request remained, so this sum equals the last average
            // reported. An empty URLList skips the loop and reports 0.
            wwwMultiRequestProgress(totalProgress);
        }

        ErrorCode errorCode = ErrorCode.NON_ERROR;
        // Reached only after every download ended in DONE, so errorCode is always NON_ERROR here.
        wwwAllRequestCompleted(wwwList, errorCode);
    }

    // =============================================== Static #

    public static string CreateHost(bool isSecure)
    {
        // The scheme follows isSecure; HostName may include a port.
        string hosturl = isSecure ? "https://" : "http://";
        hosturl += Singleton<HTTP>.I.HostName;
        return hosturl;
    }

    public static string CreateURL(bool isSecure, string apiName)
    {
        if (apiName.StartsWith("file:")) return apiName;
        if (apiName.StartsWith("http:")) return apiName;
        string hosturl = CreateHost(isSecure);
        return hosturl + Singleton<HTTP>.I.Prefix + apiName;
    }

    public static string CreateNonAjaxURL(bool isSecure, string pageName)
    {
        // Same as CreateURL but without Prefix.
        if (pageName.StartsWith("file:")) return pageName;
        if (pageName.StartsWith("http:")) return pageName;
        string hosturl = CreateHost(isSecure);
        return hosturl + pageName;
    }

    public static string CreateAssetBundleURL(string assetName, float assetVersion)
    {
        // URLToAssetBundleName strips this same suffix, so the two must change together.
        string option = ".android";
        string path = String.Empty;

        foreach (string prefix in Singleton<HTTP>.I.m_RoutingRules.Keys)
        {
            if (assetName.StartsWith(prefix))
            {
                path = Singleton<HTTP>.I.m_RoutingRules[prefix];
                break;
            }
        }

        string assetURL = "http://" + Singleton<HTTP>.I.AssetHostName + Singleton<HTTP>.I.AssetPrefix + "/" + path + "/" + assetName + option + ".unity3d";

        return assetURL;
    }

    public static string CreateAssetImageURL(string assetName)
    {
        string path = String.Empty;

        foreach (string prefix in Singleton<HTTP>.I.m_RoutingRules.Keys)
        {
            if (assetName.StartsWith(prefix))
            {
                path = Singleton<HTTP>.I.m_RoutingRules[prefix];
                break;
            }
        }

        string assetURL = "http://" + Singleton<HTTP>.I.AssetHostName + "/images/" + path + "/" + assetName + ".png";

        return assetURL;
    }

    public static string URLToAssetBundleName(string assetURL)
    {
        string option = ".android";
        // System.Uri throws UriFormatException on relative or malformed input. The last path
        // segment loses its suffix, so ".../weapon/w_sword.android.unity3d" yields "w_sword".
        var uri = new System.Uri(assetURL);
        Debug.Log(uri.Segments[uri.Segments.Length - 1].Replace(option + ".unity3d", String.Empty));
        return uri.Segments[uri.Segments.Length - 1].Replace(option + ".unity3d", String.Empty);
    }

    public static string GetHost()
    {
        return Singleton<HTTP>.I.HostName;
    }

    public static Hashtable MakePostParams(params object[] args)
    {
        // Arguments alternate key, value. An odd count logs an error and returns null, so callers
        // must check for null. Hashtable.Add throws on a duplicate key.
        Hashtable hash = new Hashtable(args.Length / 2);

        if (args.Length % 2 != 0)
        {
            Debug.LogError("Error: Hash requires an even number of arguments!");
            return null;
        }
        else
        {
            int i = 0;
            while (i < (args.Length - 1))
            {
                hash.Add(args[i], args[i + 1]);
                i = i + 2;
            }
            return hash;
        }
    }

    public static Dictionary<string, string> MakePostParams2(params string[] args)
    {
        // Same pairing rule as MakePostParams. Dictionary.Add throws on a duplicate or null key.
        Dictionary<string, string> hash = new Dictionary<string, string>();

        if (args.Length % 2 != 0)
        {
            Debug.LogError("Error: Hash requires an even number of arguments!");
            return null;
        }
        else
        {
            int i = 0;
            while (i < (args.Length - 1))
            {
                hash.Add(args[i], args[i + 1]);
                i = i + 2;
            }
            return hash;
        }
    }
}
