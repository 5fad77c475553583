using UnityEngine;
using System;

/// <summary>
/// Settings dialog with three pages (top, spending stopper, password security); sound, music and
/// notification toggles are mirrored on separate JP and US layouts.
/// </summary>
public class ConfigDialog : PanelManager {

	public OnOffButton m_SEButton;
	public OnOffButton m_BGMButton;
	public OnOffButton m_PushButton;
	public OnOffButton m_StopperButton;
	public OnOffButton m_SecurityButton;
	public OnOffButton m_SEButtonUS;
	public OnOffButton m_BGMButtonUS;
	public OnOffButton m_PushButtonUS;

	public GameObject m_BackButton;
	public GameObject m_TopGroup;
	public GameObject m_TopGroupUS;
	public GameObject m_StopperOnMessage;
	public GameObject m_StopperOffMessage;
	public GameObject m_SecurityGroup;
	public GameObject m_DetailText;
	public GameObject m_InputPasswordGroup;
	public GameObject m_SetPasswordGroup;
	public GameObject m_InputErrorText;
	public GameObject m_SetErrorText;
	public GameObject m_SecurityOnMessage;
	public GameObject m_SecurityOffMessage;
	public GameObject m_PresentBoxButton;
	public GameObject m_PresentBoxButtonUS;

	public Keyboard m_NewPassword;
	public Keyboard m_ConfirmPassword;
	public Keyboard m_InputPassword;

	public enum PageType{
		TOP = 0,
		STOPPER,
		SECURITY,
		NONE
	};

	PageType m_PageType;

	Keyboard m_CurrentKeyboard;

	/// <summary>
	/// True while the security toggle has been flipped but the server has not confirmed the change;
	/// leaving the page then flips the toggle back.
	/// </summary>
	bool m_SecurityError;




	protected override void StartOpen(){
		ResetUI ();
	}

	protected override void Open(){
	}
	
	protected override void FinishOpen(){
	}
	
	protected override void Opened() {
		CheckTouch();
	}
	
	
	protected override void StartClose() {
		
	}
	
	protected override void Close() {
	}
	
	protected override void FinishClose() {
		gameObject.SetActive(false);
	}

	public void ButtonPressed( ButtonManager iButton ) {
	}


	public override void ButtonReleased( ButtonManager iButton ) {
		
		switch( iButton.name ) {

		case "BackButton":
			BackButtonLogic();
			break;
			
		case "CloseButton":
			// Closing with an unconfirmed security change restores the previous toggle state and
			// saved preference.
			if(m_SecurityError){
				m_SecurityButton.toggle();
				PrefsAccessor.SetUseSecurity(m_SecurityButton.m_IsOn);
			}
			UIController.CloseDialog(this.name,null);
			break;

		case "SEButton":
			Native.TrackPageView("/Config/SE");
			// Both JP and US buttons are toggled so they stay in step, but only the JP one is
			// saved, which works because both share the same preference.
			m_SEButton.toggle();
			m_SEButtonUS.toggle();
			SaveButtonState(m_SEButton);
			break;
			
		case "BGMButton":
			Native.TrackPageView("/Config/BGM");
			m_BGMButton.toggle();
			m_BGMButtonUS.toggle();
			SaveButtonState(m_BGMButton);
			break;
			
		case "PushButton":
			Native.TrackPageView("/Config/Notification");
			m_PushButton.toggle();
			m_PushButtonUS.toggle();
			SaveButtonState(m_PushButton);
			break;
			
		case "AchievementButton":
			break;
			
		case "StopperButton":
			m_StopperButton.toggle();
			SaveButtonState(m_StopperButton);
			// The preference is saved before the server call; SaveStopperStatus toggles it back if
			// the server reports an error.
			SaveStopperStatus();
			break;
			
		case "SecurityButton":
			Native.TrackPageView("/Config/Security");
			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/Security") + "]");
			}
			// The toggle shows the requested state; it is saved only after the server accepts the
			// password in SaveSecurityStatus.
			m_SecurityButton.toggle();

			m_SecurityError = true;
			// Turning protection on asks for a new password and its confirmation; turning it off
			// asks for the current password.
			if(m_SecurityButton.m_IsOn){
				m_TopGroup.SetActive(false);
				m_TopGroupUS.SetActive(false);

				m_BackButton.SetActive(true);
				
				m_SecurityGroup.SetActive(true);
				m_SecurityOnMessage.SetActive(false);
				m_SecurityOffMessage.SetActive(false);
				
				m_DetailText.SetActive(true);
				
				m_InputPasswordGroup.SetActive(false);
				m_SetPasswordGroup.SetActive(true);
				m_SetErrorText.SetActive(false);
				
				m_PageType = PageType.SECURITY;
				
			}else{
				m_TopGroup.SetActive(false);
				m_TopGroupUS.SetActive(false);
				
				m_BackButton.SetActive(true);
				
				m_SecurityGroup.SetActive(true);
				m_SecurityOnMessage.SetActive(false);
				m_SecurityOffMessage.SetActive(false);
				
				m_DetailText.SetActive(false);
				
				m_SetPasswordGroup.SetActive(false);
				m_InputPasswordGroup.SetActive(true);
				m_InputErrorText.SetActive(false);
				
				m_PageType = PageType.SECURITY;
			}
			InputAreaReset();
			
			break;
			
		case "NewPassword":
			m_CurrentKeyboard = m_NewPassword.GetComponent<Keyboard>();
			m_CurrentKeyboard.Open((result, text) => {
				if (result == Keyboard.RESULT.SUCCESS){
				}
				m_CurrentKeyboard = null;
			});
			break;
			
		case "ConfirmPassword":
			m_CurrentKeyboard = m_ConfirmPassword.GetComponent<Keyboard>();
			m_CurrentKeyboard.Open((result, text) => {
				if (result == Keyboard.RESULT.SUCCESS){}
				m_CurrentKeyboard = null;
			});
			break;
			
		case "InputPassword":
			m_CurrentKeyboard = m_InputPassword.GetComponent<Keyboard>();
			m_CurrentKeyboard.Open((result, text) => {
				if (result == Keyboard.RESULT.SUCCESS){}
				m_CurrentKeyboard = null;
			});
			break;
			
		case "OKButton":
			SaveSecurityStatus();
			break;
			
		case "SetPasswordButton":
			SaveSecurityStatus();
			break;
			
		case "UseButton":
			
			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/terms") + "]");
			}
			
			Native.TrackPageView("/Config/terms");
			UIController.OpenWebView("/help/terms");
			break;
			
		case "RubyButton":
			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/termsgold") + "]");
			}
			Native.TrackPageView("/Config/termsgold");
			UIController.OpenWebView("/help/termsgold");
			break;
			
		case "PrivacyButton":
			
			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/privacy") + "]");
			}
			Native.TrackPageView("/Config/privacy");
			Native.OpenURL("http://www.publisher.example/app/privacypolicy/hoshinyan/en.html");
			break;
			
		case "TokuteiButton":
			
			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/commercialtransactions") + "]");
			}
			Native.TrackPageView("/Config/commercialtransactions");
			UIController.OpenWebView("/help/commercialtransactions");
			break;
			
		case "ShikinButton":
			
			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/paymenthelp") + "]");
			}
			Native.TrackPageView("/Config/paymenthelp");
			UIController.OpenWebView("/help/paymenthelp");
			break;
			
		case "HelpButton":
			
			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/inquiry") + "]");
			}
			Native.TrackPageView("/Config/inquiry");
			UIController.OpenWebView("/help/inquiry");
			break;
			
		case "LicenseButton":

			// The completion callback is empty, so the result of this request is not used.
			WebRequest.sInstance.CanInvite(() => {
				
			});
		
			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/license") + "]");
			}
			Native.TrackPageView("/Config/license");
			UIController.OpenWebView("/help/license");
			break;
			
		case "ItemizeButton":
			
			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/havingruby") + "]");
			}
			Native.TrackPageView("/Config/havingruby");
			UIController.OpenWebView("/help/havingruby");
			break;

		case "PresentBoxButton":

			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/PresentBoxButton") + "]");
			}
			Native.TrackPageView("/Config/PresentBoxButton");
			// The present box opens only after the list is fetched; a failure shows the network
			// error dialog instead.
			WebRequest.sInstance.GetPresentList(delegate(PresentListModel result) {
				UIController.OpenDialog("DialogPresentBox");
			}, delegate() {
				UIController.OpenNetworkErrorDialog(null);
			});
			break;

		case "SerialButton":

			if(GameController.IsInGameScene () == true){
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Config/SerialButton") + "]");
			}
			Native.TrackPageView("/Config/SerialButton");
			UIController.OpenDialog("DialogSerialInput");
			break;

		default:
			break;
		}
	}
	
	
	void SaveStopperStatus(){
		// The button has already been toggled, so off means the player asked to remove the
		// spending limit.
		if(m_StopperButton.m_IsOn==false){
			Singleton<HTTPRequest2>.I.RequestAPI<UserSettingResModel>(
				"/usersetting/resetstopper",
				(result) => {
				if (result.GetErrorCode () == ErrorCode.NO_ERROR) {
					m_TopGroup.SetActive(false);
					m_TopGroupUS.SetActive(false);
					m_BackButton.SetActive(true);
					m_StopperOffMessage.SetActive(true);
					m_PageType = PageType.STOPPER;
				} else {
					//失敗の場合、ボタンを戻しておく
					m_StopperButton.toggle();
					PrefsAccessor.SetUseStopper(m_StopperButton.m_IsOn);
				}
			},
			() => {
				// On a network failure the toggle and saved preference are restored, as in the
				// error-code branch.
				m_StopperButton.toggle();
				PrefsAccessor.SetUseStopper(m_StopperButton.m_IsOn);
				UIController.OpenNetworkErrorDialog (null);
			});
		}else{
			Singleton<HTTPRequest2>.I.RequestAPI<UserSettingResModel>(
				"/usersetting/setstopper",
				(result) => {
				if (result.GetErrorCode () == ErrorCode.NO_ERROR) {
					m_TopGroup.SetActive(false);
					m_TopGroupUS.SetActive(false);
					m_BackButton.SetActive(true);
					m_StopperOnMessage.SetActive(true);
					m_PageType = PageType.STOPPER;
				} else {
					//失敗の場合、ボタンを戻しておく
					m_StopperButton.toggle();
					PrefsAccessor.SetUseStopper(m_StopperButton.m_IsOn);
				}
			},
			() => {
				m_StopperButton.toggle();
				PrefsAccessor.SetUseStopper(m_StopperButton.m_IsOn);
				UIController.OpenNetworkErrorDialog (null);
			});
		}
	}
	


	
	void SaveSecurityStatus(){
		
		// Toggle off means the player is removing the password, which the server checks against
		// the current one.
		if(m_SecurityButton.m_IsOn==false){
			Singleton<HTTPRequest2>.I.RequestAPI<UserSettingResModel>(
				"/usersetting/resetpassword",
				HTTP.MakePostParams2(new string[]{"nowpassword", m_InputPassword.GetText()}),
				(result) => {

				if (result.GetErrorCode () != ErrorCode.NO_ERROR) {
					//パスワードが違います
					m_SecurityError = true;
					// m_SecurityError stays true, so Back or Close will revert the toggle.
					StartCoroutine(UIController.OpenOkDialog(String.Empty, GameString.GetString("OPTION_SAFETY_PASSERROR", false, true)));
					
				} else {
					m_SecurityError = false;
					m_InputPasswordGroup.SetActive(false);
					m_SecurityOnMessage.SetActive(false);
					m_SecurityOffMessage.SetActive(true);
					// The preference is written only here, after the server accepts the change.
					SaveButtonState(m_SecurityButton);
				}
			},
			() => {
				UIController.OpenNetworkErrorDialog (null);
			});
		}else{
			Singleton<HTTPRequest2>.I.RequestAPI<UserSettingResModel>(
				"/usersetting/setpassword",
				HTTP.MakePostParams2(new string[]{"newpassword", m_NewPassword.GetText(), "confirmpassword", m_ConfirmPassword.GetText()}),
				(result) => {

				if (result.GetErrorCode () != ErrorCode.NO_ERROR) {
					m_SecurityError = true;
					Debug.Log ("Error");
					StartCoroutine(UIController.OpenOkDialog(String.Empty, GameString.GetString("OPTION_SAFETY_PASSERROR", false, true)));
				} else {

					m_SecurityError = false;
					m_SetPasswordGroup.SetActive(false);
					m_SecurityOnMessage.SetActive(true);
					m_SecurityOffMessage.SetActive(false);
					SaveButtonState(m_SecurityButton);
				}
			},
			() => {
				UIController.OpenNetworkErrorDialog (null);
			});
		}
	}



	
	void ResetUI(){
		// Every open starts on the top page with no pending security change and the saved toggle
		// states.
		m_PageType = PageType.TOP;


		m_SecurityError = false;

		m_BackButton.SetActive(false);
		m_StopperOnMessage.SetActive(false);
		m_StopperOffMessage.SetActive(false);
		m_SecurityGroup.SetActive(false);


		// Only one of the two top layouts is visible, chosen by the JP region check.
		if(Property.IsJP()){
			m_TopGroup.SetActive(true);
			m_TopGroupUS.SetActive(false);
		}else{
			m_TopGroup.SetActive(false);
			m_TopGroupUS.SetActive(true);
		}


		//PrefsAccessor Save
		SetOnOffButtonBySaveData(m_SEButton);
		SetOnOffButtonBySaveData(m_BGMButton);
		SetOnOffButtonBySaveData(m_PushButton);
		

		SetOnOffButtonBySaveData(m_SEButtonUS);
		SetOnOffButtonBySaveData(m_BGMButtonUS);
		SetOnOffButtonBySaveData(m_PushButtonUS);
		
		SetOnOffButtonBySaveData(m_StopperButton);
		SetOnOffButtonBySaveData(m_SecurityButton);

		// The present box buttons are hidden when no UIController instance exists.
		if(UIController.sInstance!=null){
			m_PresentBoxButton.SetActive(true);
			m_PresentBoxButtonUS.SetActive(true);
		}else{
			m_PresentBoxButton.SetActive(false);
			m_PresentBoxButtonUS.SetActive(false);
		}
	}

	void InputAreaReset(){
		m_NewPassword.Clear ();
		m_ConfirmPassword.Clear ();
		m_InputPassword.Clear ();
	}
	

	

	
	/// <summary>
	/// Buttons of a type not listed here are left unchanged.
	/// </summary>
	void SetOnOffButtonBySaveData(OnOffButton button){
		if(button.m_ButtonType == OnOffButton.ButtonType.SE){
			SetOnOffButton(button,PrefsAccessor.GetUseSE());
		}else if(button.m_ButtonType == OnOffButton.ButtonType.BGM){
			SetOnOffButton(button,PrefsAccessor.GetUseBGM());
		}else if(button.m_ButtonType == OnOffButton.ButtonType.PUSH){
			SetOnOffButton(button,PrefsAccessor.GetUsePush());
		}else if(button.m_ButtonType == OnOffButton.ButtonType.SECURITY){
			SetOnOffButton(button,PrefsAccessor.GetUseSecurity());
		}else if(button.m_ButtonType == OnOffButton.ButtonType.STOPPER){
			SetOnOffButton(button,PrefsAccessor.GetUseStopper());
		}
	}
	
	void SetOnOffButton(OnOffButton button,bool isOn){
		if(isOn){
			button.On();
		}else{
			button.Off();
		}
	}
	
	/// <summary>
	/// Saving BGM also restarts or stops music at once through the sound manager.
	/// </summary>
	void SaveButtonState(OnOffButton button){
		if(button.m_ButtonType == OnOffButton.ButtonType.SE){
			PrefsAccessor.SetUseSE(button.m_IsOn);
		}else if(button.m_ButtonType == OnOffButton.ButtonType.BGM){
			PrefsAccessor.SetUseBGM(button.m_IsOn);
			//曲の再生制御
			EL_Singleton<SoundManager>.GetInstance().BGM_Config_Controll ();
		}else if(button.m_ButtonType == OnOffButton.ButtonType.PUSH){
			PrefsAccessor.SetUsePush(button.m_IsOn);
		}else if(button.m_ButtonType == OnOffButton.ButtonType.SECURITY){
			PrefsAccessor.SetUseSecurity(button.m_IsOn);
		}else if(button.m_ButtonType == OnOffButton.ButtonType.STOPPER){
			PrefsAccessor.SetUseStopper(button.m_IsOn);
		}
	}

	void BackButtonLogic(){
		if(m_PageType == PageType.STOPPER){
			
			m_StopperOnMessage.SetActive(false);
			m_StopperOffMessage.SetActive(false);
			m_BackButton.SetActive(false);
			m_TopGroup.SetActive(Property.IsJP());
			m_TopGroupUS.SetActive(!Property.IsJP());

		}else if(m_PageType == PageType.SECURITY){

			// Leaving the security page before the server confirms undoes the toggle and its saved
			// value.
			if(m_SecurityError){
				m_SecurityButton.toggle();
				PrefsAccessor.SetUseSecurity(m_SecurityButton.m_IsOn);
			}

			m_SecurityError = false;
			
			m_SecurityGroup.SetActive(false);
			m_BackButton.SetActive(false);
			m_TopGroup.SetActive(Property.IsJP());
			m_TopGroupUS.SetActive(!Property.IsJP());

		}else if(m_PageType == PageType.TOP){
			// On the top page Back closes the whole dialog.
			UIController.CloseDialog(this.name,null);
		}
	}

	public GameObject m_SerialButton;

	public void SerialButtonOn(){
		m_SerialButton.SetActive (true);
	}
}
