// Stand-in for the WebViewObject plug-in: the phone's web view over the game screen; it keeps what it is given and passes page messages on.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> m_Callback;
    private readonly Dictionary<string, string> m_Cookies = new Dictionary<string, string>();

    public string url { get; private set; }
    public bool visibility { get; private set; }
    public readonly int[] margins = new int[4];    // left, top, right, bottom in pixels

    // Cookies as "host name" -> value.
    public IDictionary<string, string> cookies
    {
        get { return m_Cookies; }
    }

    public void Init(Action<string> cb, string err, string httpErr, string ua)
    {
        m_Callback = cb;
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        margins[0] = left;
        margins[1] = top;
        margins[2] = right;
        margins[3] = bottom;
    }

    public void SetCookie(string host, string name, string value)
    {
        m_Cookies[host + " " + name] = value;
    }

    public void LoadURL(string address)
    {
        url = address;
        Debug.Log("WebViewObject.LoadURL " + address);
    }

    public void SetVisibility(bool v)
    {
        visibility = v;
    }

    // What the page sends to the app (Unity.call in the page's script) arrives here.
    public void CallFromJS(string message)
    {
        if (m_Callback != null)
        {
            m_Callback(message);
        }
    }
}
