using System;

using UnityEngine;

public class NewsDialog : PanelManager
{
    //--------------------------------
    // WebView
    //--------------------------------
    public WebViewObject            m_WebViewObject;
    public MarginSet                m_WebViewViewportLandscape;
    private string m_Url;

    //--------------------------------
    // メソッド
    //--------------------------------

    /// <summary>
    /// URLを開く
    /// </summary>
    /// <param name="url">URL</param>
    public void OpenURL(string url)
    {
        // OpenURL stores the address and starts the open animation. SetURL only stores it for a
        // later open.
        m_Url = url;
        PlayOpenAnimation("OpenDialog", this);
    }

    public void SetURL(string url)
    {
        m_Url = url;
    }

    /// <summary>
    /// Open開始時処理
    /// </summary>
    protected override void StartOpen()
    {
        // A new web view object is created on every open and destroyed in StartClose, so none
        // outlives the dialog.
        m_WebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        m_WebViewObject.Init((msg) =>
        {
            Debug.Log(String.Format("*** WebView OnEvent : {0}", msg));
            // Page messages are split on "::" and the first part picks the action. For example,
            // "OpenURL::<url>" opens the second part in the system browser.
            string[] param = msg.Split(new string[] { "::" }, StringSplitOptions.None);
            if (param.Length == 0)
            {
                return;
            }
            switch (param[0])
            {
                case "OpenURL":
                    Debug.Log (String.Format("OpenURL:{0}", param[1]));
                    Application.OpenURL (param[1]);
                    break;
            }
        }, "", "", "");
        // The viewport values are fractions of the screen. For example, left 0.1 on a
        // 1280-pixel-wide screen gives a 128-pixel margin.
        m_WebViewObject.SetMargins((int)(m_WebViewViewportLandscape.left * Screen.width),
                                   (int)(m_WebViewViewportLandscape.top * Screen.height),
                                   (int)(m_WebViewViewportLandscape.right * Screen.width),
                                   (int)(m_WebViewViewportLandscape.bottom * Screen.height));

        // The session cookie is only sent when one exists, but the X-Apv cookie always carries the
        // native version code.
        if (CookieManager.HasCookie())
        {
            m_WebViewObject.SetCookie(HTTP.GetHost(),
                                      Singleton<CookieManager>.I.getPtCookieName(),
                                      Singleton<CookieManager>.I.GetPtCookieValue());
        }
        m_WebViewObject.SetCookie (HTTP.GetHost(),
                                   "X-Apv",
                                   NetworkNative.getNativeVersionCode().ToString());
        // The cookies are set before loading so that the first page request can carry them.
        m_WebViewObject.LoadURL(HTTP.CreateNonAjaxURL(false, m_Url));
        m_WebViewObject.SetVisibility(true);
    }

    /// <summary>
    /// 動作中処理
    /// </summary>
    protected override void Open()
    {
        // nop
    }

    /// <summary>
    /// Open終了時処理
    /// </summary>
    protected override void FinishOpen()
    {
        // nop
    }

    /// <summary>
    /// 開いている最中処理
    /// </summary>
    protected override void Opened()
    {
        this.CheckTouch();
    }

    /// <summary>
    /// Close開始時処理
    /// </summary>
    protected override void StartClose()
    {
        if (m_WebViewObject != null)
        {
            m_WebViewObject.SetVisibility(false);
            Destroy(m_WebViewObject);
            Destroy(m_WebViewObject.gameObject);
            m_WebViewObject = null;
        }
    }

    /// <summary>
    /// 動作中処理
    /// </summary>
    protected override void Close()
    {
        // nop
    }

    /// <summary>
    /// 動作中処理
    /// </summary>
    protected override void FinishClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// ボタン押下時処理
    /// </summary>
    /// <param name="iButton">押下したボタン</param>
    public void ButtonPressed(ButtonManager iButton)
    {

    }

    /// <summary>
    /// ボタンリリース時処理
    /// </summary>
    /// <param name="iButton">リリースしたボタン</param>
    public override void ButtonReleased(ButtonManager iButton)
    {
        switch (iButton.name)
        {
            case "CloseButton": // close
                UIController.CloseDialog(name, null);
                break;
            default:
                break;
        }
    }
}
