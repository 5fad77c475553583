/*
 * Sends API calls, image loads and asset-bundle loads for the environment chosen by m_Env, each as
 * a coroutine started on this singleton. The public methods build the URL from API_HOSTS and a
 * path, then give Request a callback that turns the finished WWW into a model, a texture or an
 * AssetBundle. Request shows the network panel through UIController and polls the connection each
 * frame. On timeouts or 502/503 responses it restarts itself as a new coroutine, and on final
 * failure it goes through ShowErrorDialog. Successful responses also refresh the stored cookie
 * through CookieManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Nyanko;
using System.Text.RegularExpressions;
using System;
using System.Linq;


public class HTTPRequest2 : Singleton<HTTPRequest2>
{
    /// <summary>
    /// Seconds one attempt may run, counted from the start of that attempt whether or not progress
    /// is being made.
    /// </summary>
    [SerializeField]
    private float REQ_TIMEOUT = 5f;
    /// <summary>
    /// Seconds to wait before the retry coroutine is started.
    /// </summary>
    [SerializeField]
    private float RETRY_WAIT = 1f;
    /// <summary>
    /// Attempt count given to image and asset-bundle loads; API calls get only one attempt.
    /// </summary>
    [SerializeField]
    private int MAX_RETRY = 10;
    /// <summary>
    /// Integer value is used as an index into API_HOSTS.
    /// </summary>
    [SerializeField]
    private ENV m_Env;

    private enum ERROR_TYPE
    {
        NONE,
        FATAL,
        TIME_OUT
    }
    /// <summary>
    /// These values double as indexes into API_HOSTS, so a new member needs a host at the same
    /// position.
    /// </summary>
    private enum ENV
    {
        LOCAL,
        TST,
        STG,
        PROD,
        STG_US,
        PROD_US,
        PROD_RC,
        PROD_RC2
    }
    private enum REQ_TYPE
    {
        API,
        IMG,
        ASSET_BUNDLE
    }
    
    /// <summary>
    /// Receives the finished connection. Each public loader wraps its own success handling in one
    /// of these.
    /// </summary>
    private delegate void RequestSuccess(WWW ret);

    private readonly string[] API_HOSTS = new string[]{
        "http://localhost:8110",
        "http://test.game.example",
        "http://stg.game.example",
        "http://game.example",
        "http://stg.game-us.example",
        "http://a.game-us.example",
        "http://rc.game.example",
        "http://rc2.game.example"
    };


    private readonly Dictionary<string, string> m_RoutingRules = new Dictionary<string, string>() {
        { "w_"                , "weapon" },
        { "b_"                , "body" },
        { "h_"                , "head" },
        { "a_"                , "accessory" },
        { "i_"                , "item" },
        { "ParameterIndex"    , "ai" }
    };

    protected override void Initialize()
    {
    }


    // ――――――――――――――――――――Public――――――――――――――――――――

    /// <summary>
    /// これ呼んでおくと正しいENVが入ってる
    /// </summary>
    public string GetHost(bool use_ssl = false)
    {
        return API_HOSTS[((int)m_Env)];
    }

    /// <summary>
    /// ビルドターゲットの環境に合わせたAPI用URLにアクセスを行う
    /// </summary>
    public void RequestAPI<T>(string api, APISuccess<T> successCallBack, Action failedCallBack = null, string errorMsg = null) where T : BaseModel<T>, new()
    {
        // Adds the native version code as the apv field, so even a call without parameters posts a
        // form.
        var form = new WWWForm();
        form.AddField("apv", NetworkNative.getNativeVersionCode());
        var requestURL = API_HOSTS[((int)m_Env)] + "/ajax" + api;
        // Makes one attempt only, so a timeout or a 502/503 goes straight to ShowErrorDialog.
        StartCoroutine(this.Request<T>(REQ_TYPE.API, requestURL, form,
                                       ret =>
                                       {
                                            ReqesutAPISuccess<T>(ret, successCallBack);
                                       },
                                      failedCallBack,1,errorMsg
                                      )
                      );
    }

    /// <summary>
    /// Posts every postData entry as a form field. Unlike the other overload it adds no apv field,
    /// though CreateHeader still sends X-Apv.
    /// </summary>
    public void RequestAPI<T>(string api, Dictionary<string, string> postData, APISuccess<T> successCallBack, Action failedCallBack = null, string errorMsg = null) where T : BaseModel<T>, new()
    {
        var form = new WWWForm();
        foreach (var key in postData.Keys)
        {
            form.AddField(key, postData[key]);
        }
        var requestURL = API_HOSTS[((int)m_Env)] + "/ajax" + api;
        StartCoroutine(this.Request<T>(REQ_TYPE.API, requestURL, form,
                                       ret =>
                                       {
                                           ReqesutAPISuccess<T>(ret, successCallBack);
                                       },
                                      failedCallBack, 1, errorMsg
                                      )
                      );
    }

    private void ReqesutAPISuccess<T>(WWW www, APISuccess<T> successCallBack) where T : BaseModel<T>, new()
    {
        // An empty body or [] yields a new T instead of being parsed.
        var json = Regex.Unescape(www.text);
        T ret;
        if (json == "[]" || string.IsNullOrEmpty(json))
        {
            ret = new T();
        }
        else if ((typeof(T) == typeof(FriendIslandGetIslandModel)))
        {
            ret = Nyanko.JSONSerializer.Deserialize<T>(json);
        }
        else
        {
            ret = JSONSerializer.Deserialize<T>(json);
        }
        successCallBack(ret);
        
    }

    public void LoadImage(string imagePath, ImageSuccess successCallBack = null, Action failedCallBack = null)
    {
        // Loads from /images/ on the API host with MAX_RETRY attempts.
        var requestURL = API_HOSTS[((int)m_Env)] + "/images/" + imagePath;
        StartCoroutine(this.Request<System.Object>(REQ_TYPE.IMG, requestURL, null, 
                                                   ret => 
                                                   {
                                                       LoadImageSuccess(ret, successCallBack);
                                                   }, 
                                                   failedCallBack,MAX_RETRY
                                                  )
                      );
    }

    private void LoadImageSuccess(WWW www, ImageSuccess successCallBack)
    {
        // When the response holds no texture, neither successCallBack nor failedCallBack runs.
        if (www.texture != null)
        {
            successCallBack(www.texture);
        }

    }

    public void LoadAssetBundle(string assetName,AssetBundleSuccess successCallBack = null,Action failedCallBack = null)
    {
        // GetAssetDir supplies /folder/ from the name prefix, so "b_cat" ends in /body/b_cat. With
        // no match, the name follows the host directly.
        var requestURL = API_HOSTS[((int)m_Env)] + GetAssetDir(assetName) + assetName;
        StartCoroutine(this.Request<System.Object>(REQ_TYPE.ASSET_BUNDLE, requestURL, null,
                                                   ret =>
                                                   {
                                                       LoadAssetBundleSuccess(ret, successCallBack);
                                                   },
                                                   failedCallBack, MAX_RETRY
                                                  )
                      );
    }

    private void LoadAssetBundleSuccess(WWW www, AssetBundleSuccess successCallBack)
    {
        // Like LoadImageSuccess, no bundle means neither callback runs.
        if (www.assetBundle != null)
        {
            successCallBack(www.assetBundle);
        }
    }

    // ――――――――――――――――――――Private――――――――――――――――――――

    private IEnumerator Request<T>(REQ_TYPE reqType, string url, WWWForm form, RequestSuccess successCallBack, Action failedCallBack,int retryCount = 1,string errorMsg = null)
    {
        // A form makes this a POST and null makes it a GET. The connection starts as soon as it is
        // constructed.
        WWW con;
        if (form != null)
        {
            con = new WWW(url, form.data, CreateHeader(reqType));
        }
        else
        {
            con = new WWW(url, null, CreateHeader(reqType));
        }
        // The panel is hidden on every exit that ends the chain: success, fatal error and final
        // timeout. A retry leaves it shown, and the new coroutine shows it again.
        UIController.SetNetworkConnectPanel(true);
        float timer = 0.0f;
        while (true)
        {
            // An error that ParseError rates NONE gets no handling here, so the loop keeps waiting
            // until REQ_TIMEOUT triggers a retry.
            if (con.error != null)
            {
                var error = ParseError(con.error);

                if (error == ERROR_TYPE.FATAL)
                {
                    Debug.LogError("Fatal Error");

                    UIController.SetNetworkConnectPanel(false);
                    ShowErrorDialog<T>(reqType, url, form, successCallBack, failedCallBack,retryCount,errorMsg);
                    yield break;
                }
                else if (error == ERROR_TYPE.TIME_OUT)
                {
                    // Each retry starts a fresh coroutine with the reduced count and ends this
                    // one, so retryCount 10 allows at most 10 attempts in all.
                    if (--retryCount > 0)
                    {
                        yield return new WaitForSeconds(RETRY_WAIT);
                        Debug.Log("Retry Request");
                        StartCoroutine(this.Request<T>(reqType, url, form, successCallBack, failedCallBack,retryCount,errorMsg));
                        yield break;
                    }
                    else
                    {
                        Debug.LogError("Timeout by Status Code");

                        UIController.SetNetworkConnectPanel(false);
                        ShowErrorDialog<T>(reqType, url, form, successCallBack, failedCallBack,retryCount,errorMsg);

                        yield break;
                    }
                }
                
            }
            else if (con.isDone == true)
            {

                UIController.SetNetworkConnectPanel(false);

                if (con.responseHeaders.ContainsKey("SET-COOKIE") && Singleton<CookieManager>.I.IsValidCookie(con.responseHeaders["SET-COOKIE"]) == true)
                {
                    CookieManager.SetCookie(con.responseHeaders["SET-COOKIE"]);
                }
                // Any finished connection with no error text counts as success; the callback
                // decides whether the body is usable.
                successCallBack(con);
                yield break;
            }
            // Counts the total time of this attempt, not the idle time that HTTPRequest measures.
            timer += Time.deltaTime;

            if (timer >= REQ_TIMEOUT)
            {
                if (--retryCount > 0) 
                {
                    yield return new WaitForSeconds(RETRY_WAIT);
                    Debug.Log("Retry Request + Left " + retryCount);
                    StartCoroutine(this.Request<T>(reqType, url, form, successCallBack, failedCallBack,retryCount,errorMsg));
                    yield break;
                }
                else
                {
                    Debug.LogError("TimeOut ");

                    UIController.SetNetworkConnectPanel(false);
                    ShowErrorDialog<T>(reqType, url, form, successCallBack, failedCallBack,retryCount,errorMsg);
                    yield break;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// For API calls, a set errorMsg is shown in an OK dialog that is given failedCallBack; with no
    /// message, failedCallBack is called directly. Other request types just call failedCallBack.
    /// Without failedCallBack nothing is shown.
    /// </summary>
    private void ShowErrorDialog<T>(REQ_TYPE reqType, string url, WWWForm form, RequestSuccess successCallBack, Action failedCallBack, int retryCount = 1, string errorMsg = null)
    {
        if (reqType == REQ_TYPE.API)
        {
            // エラー通知
            if (failedCallBack != null)
            {
                if (errorMsg != null)
                {
                    UIController.OpenOkDialogStartCoroutine(String.Empty, errorMsg, failedCallBack, null, true);
                }
                else
                {
                    failedCallBack();
                }
            }
        }
        else if (failedCallBack != null)
        {
            failedCallBack();
        }
    }


    private Hashtable CreateHeader(REQ_TYPE reqType)
    {
        // Built fresh for each attempt, so a retry sends any cookie updated by an earlier
        // response.
        var header = new Hashtable();
        header.Add("Cookie", CookieManager.GetCookie());
        // Only a Japanese system language sends ja; every other language sends en.
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            header.Add("Accept-Language", "ja");
        } else {
            header.Add("Accept-Language", "en");
        }
        header.Add("X-Apv", NetworkNative.getNativeVersionCode());
        return header;
    }

    /// <summary>
    /// Classifies by substring in Unity's error text: 500, 404 and 403 are fatal, while 502 and 503
    /// are retried like a timeout. The fatal check comes first, so text containing both 500 and 503
    /// counts as fatal.
    /// </summary>
    private ERROR_TYPE ParseError(string error)
    {
        Debug.Log(error);
        if (error.Contains("500") || error.Contains("404") || error.Contains("403"))
        {
            return ERROR_TYPE.FATAL;
        }
        else if (error.Contains("502") || error.Contains("503"))
        {
            return ERROR_TYPE.TIME_OUT;
        }

        return ERROR_TYPE.NONE;
    }

    /// <summary>
    /// The first matching prefix gives /folder/, so names starting with ParameterIndex go to /ai/.
    /// </summary>
    private string GetAssetDir(string assetName)
    {
        foreach (var prefix in m_RoutingRules.Keys)
        {
            if (assetName.StartsWith(prefix))
            {
                return "/" + m_RoutingRules[prefix] + "/";
            }
        }

        return String.Empty;
    }
}
