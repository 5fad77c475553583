using UnityEngine;

/// <summary>
/// Margins as fractions of the screen size, converted to pixels when the web view opens.
/// </summary>
[System.Serializable]
public class MarginSet {
	//! 左
	public float left;
	//! 上
	public float top;
	//! 右
	public float right;
	//! 下
	public float bottom;
}

public class WebViewDialog : PanelManager {

	// 表示プロジェクト
	public WebViewObject	m_WebViewObject	= null;
	// 端末回転時Margin
	public MarginSet		m_WebViewViewportLandscape;
	// 表示させたいURL
	string m_Url;
	// URLをセット
	public void OpenURL( string url )
	{
		m_Url = url;
		PlayOpenAnimation( "OpenDialog", this );
	}
	public void SetURL( string url )
	{
		m_Url = url;
	}

	protected override void StartOpen() 
	{
		// A new web view object is made on every open and destroyed in StartClose.
		m_WebViewObject = (new GameObject( "WebViewObject" )).AddComponent<WebViewObject>();

		m_WebViewObject.Init(
				 OnEvent 
				,""
				,""
				,""
				);
		
		// Margin指定
		m_WebViewObject.SetMargins(
				(int)(m_WebViewViewportLandscape.left * Screen.width)
				,(int)(m_WebViewViewportLandscape.top * Screen.height)
				,(int)(m_WebViewViewportLandscape.right * Screen.width)
				,(int)(m_WebViewViewportLandscape.bottom * Screen.height)
				);
		
		// Cookie取得表示
		if( CookieManager.HasCookie() ){
			// Passes the session cookie to the page host so the page shares the game's session.
			m_WebViewObject.SetCookie(HTTP.GetHost(), Singleton<CookieManager>.I.getPtCookieName(), Singleton<CookieManager>.I.GetPtCookieValue());
		}
		// アプリバージョン
		m_WebViewObject.SetCookie(HTTP.GetHost(), "X-Apv", NetworkNative.getNativeVersionCode().ToString());
		
		// Cookies are set before loading so the first request already carries them.
		m_WebViewObject.LoadURL( HTTP.CreateNonAjaxURL(false, m_Url) );
		m_WebViewObject.SetVisibility( true );
	}

	private void OnEvent( string msg )
	{
		Debug.Log( "*** WebView OnEvent : " + msg );
		
		// Messages take the form "command::argument"; Split always gives at least one element.
		string[] data = msg.Split(new string[] {"::"},System.StringSplitOptions.None);
		if( data.Length == 0 )
		{
			return;
		}
		
		switch( data[0] )
		{
			// URLとかOpenしたい場合
		case "OpenURL":
		{
			Debug.Log("OpenURL:" + data[1]);
			// Reads data[1] without a length check, so "OpenURL" needs an argument after "::".
			Application.OpenURL(data[1]);
			break;
		}
		}
	}	
	
	protected override void Open() 
	{
	}

	protected override void FinishOpen() 
	{
	}

	protected override void Opened() 
	{
		CheckTouch();
	}

	protected override void StartClose() 
	{
		// WebBrowse終了
		if( m_WebViewObject != null )
		{
			m_WebViewObject.SetVisibility( false );
			// Removes the component and then its own GameObject, so no empty object is left
			// behind.
			Destroy( m_WebViewObject );
			Destroy(m_WebViewObject.gameObject);
			m_WebViewObject = null;
		}
	}

	protected override void Close() 
	{

	}

	protected override void FinishClose() 
	{
		base.gameObject.SetActive( false );
	}
	public void ButtonPressed( ButtonManager iButton )
	{
	}

	public override void ButtonReleased( ButtonManager iButton )
	{
		switch( iButton.name )
		{
		case "CloseButton":
                UIController.CloseDialog( this.name );
			break;
			
		default:
			break;
		}
	}

}
