/*
 * Runs one download as a Unity coroutine, with retries, cookie handling and a local cache for
 * images and asset bundles. Request builds the form data once. Each attempt opens a WWW, watches
 * its progress every frame, and then either hands the result to a raw or JSON callback or waits
 * and retries. Status is what other code reads: HTTP's monitors drop DONE and ERROR_FATAL
 * requests, and a batch aborts on ERROR_FATAL. After success the www field stays set so callers
 * can read the downloaded data.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Nyanko;
using System.Reflection;
using System.Text.RegularExpressions;

[Serializable]
public class HTTPRequest
{
    /// <summary>
    /// Seconds waited before retrying after a timeout or an unknown error; there is no wait before
    /// ending on a fatal status code.
    /// </summary>
    public const float m_RetryWait = 0.5f;
    /// <summary>
    /// Idle limit in seconds. The timer resets whenever progress changes, so a slow but steady
    /// download is not cut off.
    /// </summary>
    public float mTimeOut = 5f;
    public int mRetryCount = 30;

    /// <summary>
    /// Goes from INIT to CONNECTING per attempt, then to DONE, TIMEOUT, ERROR_UNKNOWN or
    /// ERROR_FATAL. TIMEOUT and ERROR_UNKNOWN hold only while a retry is pending.
    /// </summary>
    public RequestStatus Status;
    public RequestType RequestFileType;

    /// <summary>
    /// Replaced on each attempt, disposed after a failed attempt and kept after success.
    /// </summary>
    public WWW www;
    public string error;

    public HTTPRequest()
    {
    }

    public void SetTimeOut(float timeout)
    {
        mTimeOut = timeout;
    }

    /// <summary>
    /// Valid only once Request has created a WWW; before that www is null.
    /// </summary>
    public void Abort()
    {
        www.Dispose();
    }

    // =============================================== Coroutine #

    public IEnumerator Request<T>(string URL, int retryCount, object postData, WWWProgressChanged wwwProgressChanged, WWWResponce wwwResponce, WWWJSONResponce<T> wwwJsonResponce, WWWFailed wwwFailed) where T : new()
    {
        // Once set, isCache stays true across retries, and URL has already been rewritten to the
        // cached file URL.
        bool isCache = false;
        Status = RequestStatus.INIT;
        float time = 0f;
        float progress = 0f;
        // Built once and reused for every attempt; null postData gives a request with no body.
        WWWForm wwwForm = CreateRequestFormData(postData);

        do
        {
            Status = RequestStatus.CONNECTING;
            progress = 0f;

            Hashtable requestHeaders = new Hashtable();

            // @See https://docs.unity3d.com/ScriptReference/WWW-ctor.html
            // The end result is that they are encoded using only the ASCII-7 charset. Additionally the "Cookie" header may have its data encoded using UTF-8.
            requestHeaders.Add("Cookie", CookieManager.GetCookie());

            // Asset bundles are recognised by extension and always sent without post data. The
            // coroutine waits for Caching.ready before opening them.
            if (URL.EndsWith(".unity3d"))
            {
                while (!Caching.ready)
                    yield return null;

                if (ImageCache.URLisCached(URL))
                {
                    URL = ImageCache.URLToFileUrl(URL);
                    isCache = true;
                }

                www = new WWW(URL, null, requestHeaders);
                RequestFileType = RequestType.ASSETBUNDLE;
            }
            else
            {
                if (URL.EndsWith(".jpg") || URL.EndsWith(".png"))
                {
                    if (ImageCache.URLisCached(URL))
                    {
                        URL = ImageCache.URLToFileUrl(URL);
                        isCache = true;
                    }

                    RequestFileType = RequestType.IMAGE;
                }
                else
                {
                    RequestFileType = RequestType.GENERAL;
                }

                if (wwwForm == null)
                {
                    www = new WWW(URL, null, requestHeaders);
                }
                else
                {
                    www = new WWW(URL, wwwForm.data, requestHeaders);
                }
            }
            Debug.Log("URL:" + URL + " LEFT TRY:" + retryCount);
            if (wwwProgressChanged != null) wwwProgressChanged(0f);
            // Ends on completion, on an error or on timeout. With mTimeOut 5, a download stuck at
            // 0.4 for more than five seconds of accumulated frame time becomes TIMEOUT.
            while (!www.isDone && www.error == null && Status == RequestStatus.CONNECTING)
            {
                if (www.progress != progress)
                {
                    time = 0f; progress = www.progress;
                    if (wwwProgressChanged != null) wwwProgressChanged(progress);
                }
                else time += Time.deltaTime;
                if (time > mTimeOut) Status = RequestStatus.TIMEOUT;
                yield return new WaitForEndOfFrame();
            }

            if (String.IsNullOrEmpty(www.error) == false || Status == RequestStatus.TIMEOUT)
            {
                if (wwwProgressChanged != null) wwwProgressChanged(progress);
                if (String.IsNullOrEmpty(www.error) == false)
                {
                    // An error that still produced a loaded bundle is passed to wwwResponce and
                    // ends the coroutine without retrying.
                    if (www.assetBundle != null)
                    {
                        wwwResponce(www, www.bytes);
                        yield break;
                    }

                    else
                    {
                        Debug.LogError(www.error + ":" + www.url);
                    }
                }

                string errorMessage = String.Empty;
                if (Status == RequestStatus.TIMEOUT)
                {
                    errorMessage = "timeout";
                    yield return new WaitForSeconds(m_RetryWait);
                }
                else if (www.error.Contains("404") || www.error.Contains("403") || www.error.Contains("500"))
                {
                    if (wwwFailed != null) wwwFailed(www.error);

                    error = www.error;
                    Status = RequestStatus.ERROR_FATAL;
                    yield break;
                }
                else
                {
                    errorMessage = www.error;
                    Status = RequestStatus.ERROR_UNKNOWN;
                    yield return new WaitForSeconds(m_RetryWait);
                }

                www.Dispose();

                // Counting the attempts: with retryCount 10, the loop runs with 10, 9, ... 0,
                // which makes 11 attempts, and the one at 0 ends as ERROR_FATAL. Once retries run
                // out, wwwFailed is called only if it was supplied.
                if (retryCount == 0)
                {
                    Status = RequestStatus.ERROR_FATAL;
                    if (wwwFailed != null)
                    {
                        error = errorMessage;
                        wwwFailed(errorMessage);
                    }
                    yield break;
                }
            }
            else
            {
                Status = RequestStatus.DONE;
                if (wwwProgressChanged != null) wwwProgressChanged(1f);
                // The stored cookie changes only when CookieManager accepts the new value.
                if (www.responseHeaders.ContainsKey("SET-COOKIE") && Singleton<CookieManager>.I.IsValidCookie(www.responseHeaders["SET-COOKIE"]) == true)
                {
                    CookieManager.SetCookie(www.responseHeaders["SET-COOKIE"]);
                }
                // Only fresh downloads are written to the cache; files loaded from the cache are
                // not written back.
                if (RequestFileType == RequestType.IMAGE || RequestFileType == RequestType.ASSETBUNDLE)
                {
                    if (isCache == false)
                    {
                        Debug.Log(www.bytes);
                        ImageCache.writeCache(URL, www.bytes, null);
                    }
                }
                // If both callbacks are given, the raw callback wins and the JSON one is skipped.
                if (wwwResponce != null) wwwResponce(www, www.bytes);
                else if (wwwJsonResponce != null)
                {
                    // The text is unescaped before parsing, and a literal "[]" produces a new T
                    // instead of being deserialized.
                    var json = Regex.Unescape(www.text);
                    Debug.LogWarning("JSONResponce:" + json);

                    if (json == "[]")
                    {
                        T data = new T();
                        wwwJsonResponce(www, data);
                    }
                    else
                    {
                        T data = JSONSerializer.Deserialize<T>(json);
                        wwwJsonResponce(www, data);
                    }
                }
                // Leaves the loop directly, skipping the retry-count decrement.
                break;
            }
#pragma warning disable 0162
        } while (retryCount-- > 0);
#pragma warning restore 0162
    }

    public WWWForm CreateRequestFormData(object postData)
    {
        WWWForm wwwForm = null;
        if (postData != null)
        {
            wwwForm = new WWWForm();

            // Hashtable entries are sent as key/value strings. Any other object contributes its
            // public fields by reflection, and a null value throws NullReferenceException from
            // ToString.
            if (postData is Hashtable)
            {
                foreach (DictionaryEntry entry in (Hashtable)postData)
                {
                    string value = entry.Value.ToString();
                    wwwForm.AddField(entry.Key.ToString(), value);
                }
            }
            else
            {
                FieldInfo[] fieldInfo = postData.GetType().GetFields();
                foreach (FieldInfo entry in fieldInfo)
                {
                    wwwForm.AddField(entry.Name, entry.GetValue(postData).ToString());
                }
            }
        }
        return wwwForm;
    }

    public void ToDestroy()
    {
        // Disposes the download and clears www, so Abort cannot be called afterwards.
        www.Dispose();
        www = null;
    }
}
