using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the cookies that the server sets (the session cookie SESSION_COOKIE among them) and gives
/// them back for the Cookie header; kept in PlayerPrefs under COOKIE_STORE, which
/// PrefsAccessor.Reset preserves.
/// </summary>
public class CookieManager : Singleton<CookieManager>
{
    private const string COOKIE_STORE = "COOKIE_STORE";
    private const string SESSION_COOKIE = "sid";

    // Cookie attributes, not cookies.
    private static readonly string[] ATTRIBUTES = { "path", "domain", "expires", "max-age", "samesite" };

    private Dictionary<string, string> m_Cookies;

    private Dictionary<string, string> Cookies
    {
        get
        {
            if (m_Cookies == null)
            {
                m_Cookies = Parse(PlayerPrefs.GetString(COOKIE_STORE, string.Empty));
            }
            return m_Cookies;
        }
    }

    /// <summary>
    /// The session token, or null before the server has set one.
    /// </summary>
    public string MainToken
    {
        get
        {
            string token;
            return Cookies.TryGetValue(SESSION_COOKIE, out token) ? token : null;
        }
    }

    public static bool HasCookie()
    {
        return I.MainToken != null;
    }

    /// <summary>
    /// The Cookie header value, "name=value; name=value"; empty when none is kept.
    /// </summary>
    public static string GetCookie()
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> cookie in I.Cookies)
        {
            pairs.Add(cookie.Key + "=" + cookie.Value);
        }
        return string.Join("; ", pairs.ToArray());
    }

    /// <summary>
    /// Takes the cookies of a Set-Cookie header (several may be joined by commas) and stores them.
    /// </summary>
    public static void SetCookie(string setCookie)
    {
        foreach (KeyValuePair<string, string> cookie in Parse(setCookie))
        {
            I.Cookies[cookie.Key] = cookie.Value;
        }
        PlayerPrefs.SetString(COOKIE_STORE, GetCookie());
    }

    /// <summary>
    /// A Set-Cookie header is taken only when it carries a non-empty session cookie.
    /// </summary>
    public bool IsValidCookie(string setCookie)
    {
        string token;
        return Parse(setCookie).TryGetValue(SESSION_COOKIE, out token) && token.Length > 0;
    }

    public string getPtCookieName()
    {
        return SESSION_COOKIE;
    }

    public string GetPtCookieValue()
    {
        return MainToken;
    }

    // "sid=ab; path=/; HttpOnly, x=1" gives sid=ab and x=1. The part of an expires date after its
    // comma has no '=' and is dropped like HttpOnly.
    private static Dictionary<string, string> Parse(string text)
    {
        Dictionary<string, string> cookies = new Dictionary<string, string>();
        foreach (string part in (text ?? string.Empty).Split(';', ','))
        {
            int eq = part.IndexOf('=');
            if (eq <= 0)
            {
                continue;
            }
            string name = part.Substring(0, eq).Trim();
            if (Array.IndexOf(ATTRIBUTES, name.ToLowerInvariant()) < 0)
            {
                cookies[name] = part.Substring(eq + 1).Trim();
            }
        }
        return cookies;
    }
}
