/*
 * Wraps the game server's HTTP endpoints in a Unity MonoBehaviour that Awake publishes through
 * sInstance. Each public method posts string key/value pairs through
 * Singleton<HTTPRequest2>.I.RequestAPI, passing a success callback that switches on
 * result.GetErrorCode() and a failure callback, and hands the parsed model to PlayerController,
 * UIController dialogs or caller-supplied actions. Before a request, most methods set
 * m_VisibleConnectingPanel either to true or to whether the network-connecting panel is already
 * active, and many callbacks set it back to true. The ruby and network-check methods first call
 * IsNetwork, which starts a coroutine that waits for the UI before showing the no-connection
 * dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net;

/// <summary>
/// Nested response shape: results holds item, a list of nodes that each carry a title and a desc
/// string.
/// </summary>
public class NewsResult{
	public NewsResultItem results;
}

public class NewsResultItem{
	public List<NewsResultItemNode> item;
}

public class NewsResultItemNode{
	public string title;
	public string desc;
}

/// <summary>
/// Plain pair of an integer number and a string name.
/// </summary>
public class RequestData{
	public int number;
	public string name;
}

public class WebRequest:MonoBehaviour{
	/// <summary>
	/// Set by Awake to the most recently awakened instance; OpenLogInBonus calls GetPresentList
	/// through it.
	/// </summary>
	public static WebRequest sInstance = null;
	/// <summary>
	/// Becomes true in CreateUserData when the server returns a user with id above zero or reports
	/// the user as already registered; nothing in this class resets it.
	/// </summary>
	public bool m_CreateFlag;
	string deviceId = string.Empty;
	string Request = "Request";
	/// <summary>
	/// Stays -1 until a create call returns a user whose id is above zero.
	/// </summary>
	public int m_UserId = -1;
	List<string> errorMessages = new List<string>();
	/// <summary>
	/// Starts true. Methods overwrite it just before a request, and most of their callbacks restore
	/// it to true once the response or failure arrives.
	/// </summary>
	public bool m_VisibleConnectingPanel = true;
	
	void Awake(){
		sInstance = this;
	}
	
	void Start(){
	}
	
	/// <summary>
	/// Issues the user-data request and then the present-list request, both with default arguments,
	/// so GetPresentList has no success or failure action here.
	/// </summary>
	public void WebRequestStart(){
		GetUserData();
		GetPresentList();
	}
	
	/// <summary>
	/// Returns true whenever Unity reports any reachability other than NotReachable. Otherwise it
	/// returns false and queues SetErrorDialog with the same type, so callers only need to skip
	/// their request.
	/// </summary>
	public bool IsNetwork(string type){
		bool isNet = false;
		if(Application.internetReachability != NetworkReachability.NotReachable){
			isNet = true;
		}else{
			StartCoroutine(SetErrorDialog(type));
		}
		return isNet;
	}
	
	/// <summary>
	/// Yielding a plain int from a Unity coroutine waits one frame, so the 10 is not a delay
	/// length. The loop keeps waiting while the panel state is anything other than OPENED,
	/// FINISH_CLOSE or NONE, and opens the dialog at most once.
	/// </summary>
	IEnumerator SetErrorDialog(string type){
		while(true){
			yield return 10;
			switch(PanelManager.GetState()){
			case PanelState.OPENED:
			case PanelState.FINISH_CLOSE:
			case PanelState.NONE:
				UIController.OpenNetworkNoConnection(type);
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Registers the device: sends agreement 1, the unique device id and the three install-referrer
	/// fields to /user/create, and makes the connecting panel visible.
	/// </summary>
	public void CreateUserData(){
		m_VisibleConnectingPanel = true;
		deviceId = NetworkNative.getUniqueDeviceId();
		UserFromAttributeData data = Native.GetInstallReferrer();
		string fromAffiliate = String.Empty;
		string fromCode = String.Empty;
		string fromParam = String.Empty;
		// A null referrer object or any null field is sent as an empty string, so all five keys
		// are always posted.
		if (data != null) {
			fromAffiliate = data.fromAffiliate != null? data.fromAffiliate:String.Empty;
			fromCode      = data.fromCode      != null? data.fromCode     :String.Empty;
			fromParam     = data.fromParam     != null? data.fromParam    :String.Empty;
		}
		// MakePostParams2 receives a flat array that alternates key and value, here five pairs.
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/create", 
			HTTP.MakePostParams2(
				new string[] {
					"agreement", 1.ToString(),
					"d", deviceId,
					"a", fromAffiliate,
					"c", fromCode,
					"p", fromParam
		}), new APISuccess<UserMyModel>(result => {
				switch (result.GetErrorCode()) {
				case ErrorCode.NON_ERROR:
					// A NON_ERROR reply without a user or with an id of zero or less changes
					// nothing and shows no dialog, leaving m_UserId at -1 and m_CreateFlag false.
					if (result.my != null && result.my.id > 0) {
						m_UserId = result.my.id;
						PrefsAccessor.SetUserCreateSccess(true);
						m_CreateFlag = true;
						Native.PublishInstallToFacebook();							
					}					
					break;
				// Counts as created, but m_UserId is not updated from this reply.
				case ErrorCode.ERR_USER_ALREADY_REGISTRY:
					m_CreateFlag = true;					
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
				}
				return;
			}), () => {
				UIController.OpenNetworkErrorDialog(null);
				return;
			});
	}
	
	/// <summary>
	/// Sends the same /user/create request as CreateUserData, but leaves m_VisibleConnectingPanel
	/// and m_CreateFlag alone. On success it also copies the server gold into the ruby balance and
	/// passes the id to PlayerController. The failure callback is null, so a transport failure
	/// opens no dialog from here.
	/// </summary>
	public void CreateUserDataSub(){
		deviceId = NetworkNative.getUniqueDeviceId();
		UserFromAttributeData data = Native.GetInstallReferrer();
		string fromAffiliate = String.Empty;
		string fromCode = String.Empty;
		string fromParam = String.Empty;
		if (data != null) {
			fromAffiliate = data.fromAffiliate != null? data.fromAffiliate:String.Empty;
			fromCode      = data.fromCode      != null? data.fromCode     :String.Empty;
			fromParam     = data.fromParam     != null? data.fromParam    :String.Empty;
		}
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/create", 
			HTTP.MakePostParams2(
				new string[] {
					"agreement", 1.ToString(),
					"d", deviceId,
					"a", fromAffiliate,
					"c", fromCode,
					"p", fromParam
		}), new APISuccess<UserMyModel>(result => {
				switch (result.GetErrorCode()) {
				case ErrorCode.NON_ERROR:
					if (result.my != null && result.my.id > 0) {
						PlayerController.UpdateRuby(result.my.gold, false);
						m_UserId = result.my.id;
						PlayerController.SetUserId(m_UserId);
						Native.PublishInstallToFacebook();
						
					}					
					break;
				case ErrorCode.ERR_USER_ALREADY_REGISTRY:
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
				}
				return;
			}), null);
	}
	
	
	
	/// <summary>
	/// Does nothing while FriendIslandController.In() is true; otherwise posts the player's level,
	/// experience and money as decimal strings to /save/param.
	/// </summary>
	public void SaveUserParamater(){
		if (FriendIslandController.In()) {
			return;
		}
		
		// Mirrors whether the connecting panel is already shown; both callbacks put the flag back
		// to true.
		m_VisibleConnectingPanel = UIController.sInstance.m_NetworkConnectPanel.activeSelf;
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/save/param", 
			HTTP.MakePostParams2(
				new string[] {
					"lv", PlayerController.sInstance.m_Level.ToString(),
					"exp", PlayerController.sInstance.m_Experience.ToString(),
					"money", PlayerController.sInstance.m_Money.ToString()}), new APISuccess<UserMyModel>(result => {
			m_VisibleConnectingPanel = true;
			return;			
		}), () =>{
			m_VisibleConnectingPanel = true;
			return;	
		});
	}
	
	public void SaveUserField(){
		// A null map string is only logged and nothing is sent. A transport failure is logged as
		// well.
		string strField = MapController.GetMapItemParamsToString();
		if (strField != null) {
			m_VisibleConnectingPanel = UIController.sInstance.m_NetworkConnectPanel.activeSelf;
			Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/save/field", 
				HTTP.MakePostParams2(
					new string[] {
						"field", strField}), new APISuccess<UserMyModel>(result => {
				m_VisibleConnectingPanel = true;
				return;			
			}), () =>{
				Debug.LogError("Request Error");
				m_VisibleConnectingPanel = true;
				return;	
			});
		} else {													 
			Debug.LogError("Map Data Is Null");
		}	
	}
	
	/// <summary>
	/// Asks /save/backuppre for a backup model with no post parameters. The connecting panel is
	/// marked visible if it is already active or an advanced backup is in progress.
	/// </summary>
	public void SaveBackupPre(Action<BackupModel> successAct, Action falidAct) {
		m_VisibleConnectingPanel = UIController.sInstance.m_NetworkConnectPanel.activeSelf || GameController.InAdvancedBackup;
		Singleton<HTTPRequest2>.I.RequestAPI<BackupModel>("/save/backuppre", 
				new APISuccess<BackupModel>(result => {
			m_VisibleConnectingPanel = true;
			// If the seed is missing, a log is written and falidAct runs instead of successAct,
			// when one is given.
			if (result.seed == null) {
				Debug.LogError("SaveBackup pre. seed is null");
				if(falidAct != null) {
					falidAct();
				}
				return;
			}
			// Called without a null check, so successAct must be supplied; falidAct may be null.
			successAct(result);
			return;			
		}), () =>{
			Debug.LogError("SaveBackup pre. Request Error");
			m_VisibleConnectingPanel = true;
			if(falidAct != null) {
				falidAct();
			}
			return;	
		});		
	}	
	
	/// <summary>
	/// Both arguments must be non-null: otherwise the values are logged and no request is sent.
	/// Either way, success and failure only restore the panel flag and log.
	/// </summary>
	public void SaveBackup(string jsonData, string hash) {
		if (jsonData == null || hash == null) {
			Debug.LogError("SaveBackup: any parameter is null. hash=" + hash + ", jsonData=" + jsonData);			
			return;		
		}
		Singleton<HTTPRequest2>.I.RequestAPI<BackupModel>("/save/backup", 
			HTTP.MakePostParams2(
				new string[] { 
					"data", jsonData,
					"s", hash}), 
				new APISuccess<BackupModel>(result => {
			m_VisibleConnectingPanel = true;
			return;			
		}), () =>{
			Debug.LogError("SaveBackup. Request Error");
			m_VisibleConnectingPanel = true;
			return;	
		});		
	}
	
	
	/// <summary>
	/// Two-step ruby spend. This method posts to /gold/check, and on NON_ERROR it calls
	/// UpdateServerRuby, which posts the same type and amount to /gold/use. Without network only
	/// the dialog's double-touch guard is reset.
	/// </summary>
	public void CheckRuby(string type, string amount, ItemList itemName = ItemList.NONE){	
		m_VisibleConnectingPanel = true;
		
		if (IsNetwork("Ruby")) {
			Singleton<HTTPRequest2>.I.RequestAPI<CheckRubyModel>("/gold/check", 
				HTTP.MakePostParams2(
					new string[] {"type", type, "amount", amount, "itemName", itemName.ToString()}), 
				new APISuccess<CheckRubyModel>(result => {
					switch (result.GetErrorCode()) {
						case ErrorCode.NON_ERROR:
							// type must name a UseRubyType member, otherwise Enum.Parse throws.
							// For example, "RUBY_PURCHASE" with no result error routes to the
							// purchase handler; any other type goes to the ruby dialog.
							if ((int)Enum.Parse (typeof(UseRubyType), type) == (int)UseRubyType.RUBY_PURCHASE && !result.IsError()) {
								TouchController.sInstance.PurchaseRubyResult();	
							} else {
								UIController.GetDialog<UseRubyDialog>().UseRubyResult();	
							}
							
							AutoSave.SaveWhenNextFrame();
							// A page view is tracked only when an item was given, e.g. "/USERUBY/"
							// followed by the item name.
							if (itemName != ItemList.NONE) {
								Native.TrackPageView("/USERUBY/" + itemName.ToString());
							}
							// The double-touch guard on this path is reset only by
							// UpdateServerRuby's callbacks.
							UpdateServerRuby(type, amount);
							break;
						case ErrorCode.ERR_GOLD_LACK_GOLD:
							Dictionary<string,int> errorData = new Dictionary<string, int>();
							// Shortfall is the cost minus the current gold; a cost of 120 with 100
							// held stores LostRuby = 20.
							errorData.Add("LostRuby", result.useRubyCount - result.my.gold);
							UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_RUBY, errorData);
							UIController.GetDialog<UseRubyDialog>().ResetDoubleTouch();
							break;
						default:
							PlayerController.UpdateRuby(-1, false);
							UIController.OpenNetworkErrorDialog(result.error);
							UIController.GetDialog<UseRubyDialog>().ResetDoubleTouch();
							break;
					}
					return;			
				}), () =>{
					UIController.OpenNetworkErrorDialog(null);
					UIController.GetDialog<UseRubyDialog>().ResetDoubleTouch();
					return;	
				});
		} else {
			UIController.GetDialog<UseRubyDialog>().ResetDoubleTouch();
		}
	}
	
	/// <summary>
	/// Only a NON_ERROR reply updates the ruby balance, taken from useRuby.my.gold with sound on.
	/// Other error codes are ignored, and every reply or failure resets the double-touch guard.
	/// </summary>
	public void UpdateServerRuby(string type, string amount) {
		m_VisibleConnectingPanel = UIController.sInstance.m_NetworkConnectPanel.activeSelf;
		Singleton<HTTPRequest2>.I.RequestAPI<UseRubyModel>("/gold/use", 
			HTTP.MakePostParams2(
				new string[] {"type", type, "amount", amount}), 
			new APISuccess<UseRubyModel>(result => {
				switch (result.GetErrorCode()) {
					case ErrorCode.NON_ERROR:
						PlayerController.UpdateRuby(result.useRuby.my.gold, true);
						break;
				}
				UIController.GetDialog<UseRubyDialog>().ResetDoubleTouch();
				return;			
			}), () =>{
				UIController.GetDialog<UseRubyDialog>().ResetDoubleTouch();
				return;	
			});
	}
	
	/// <summary>
	/// Single-step variant of CheckRuby that posts straight to /gold/use. Here the shortage is read
	/// from the nested useRuby model, and the double-touch guard is reset after every server reply.
	/// </summary>
	public void UseRuby(string type, string amount){
		m_VisibleConnectingPanel = true;
		if (IsNetwork("Ruby")) {
			Singleton<HTTPRequest2>.I.RequestAPI<UseRubyModel>("/gold/use", 
				HTTP.MakePostParams2(
					new string[] {"type", type, "amount", amount}), 
				new APISuccess<UseRubyModel>(result => {
					switch (result.GetErrorCode()) {
						case ErrorCode.NON_ERROR:
							if ((int)Enum.Parse (typeof(UseRubyType), type) == (int)UseRubyType.RUBY_PURCHASE && !result.IsError()) {
								TouchController.sInstance.PurchaseRubyResult();	
							} else {
								UIController.GetDialog<UseRubyDialog>().UseRubyResult();	
							}
							
							AutoSave.SaveWhenNextFrame();
							break;
						case ErrorCode.ERR_GOLD_LACK_GOLD:
							Dictionary<string,int> errorData = new Dictionary<string, int>();
							errorData.Add("LostRuby", result.useRuby.useRubyCount - result.useRuby.my.gold);
							UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_RUBY, errorData);
							break;
						default:
							PlayerController.UpdateRuby(-1, false);
							UIController.OpenNetworkErrorDialog(result.error);
							break;
					}
					UIController.GetDialog<UseRubyDialog>().ResetDoubleTouch();
					return;			
				}), () =>{
					UIController.OpenNetworkErrorDialog(null);
					UIController.GetDialog<UseRubyDialog>().ResetDoubleTouch();
					return;	
				});
		} else {
			UIController.GetDialog<UseRubyDialog>().ResetDoubleTouch();
		}
	}
	
	/// <summary>
	/// Refreshes the ruby balance from /user/my and forwards sound to UpdateRuby. The gold value is
	/// logged only when Property.release is false.
	/// </summary>
	public void GetUserData(bool sound=false){
		m_VisibleConnectingPanel = UIController.sInstance.m_NetworkConnectPanel.activeSelf;
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", new APISuccess<UserMyModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					if(!Property.release)Debug.Log("result.my.gold:" + result.my.gold);
					PlayerController.UpdateRuby(result.my.gold, sound);
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
			}		
			m_VisibleConnectingPanel = true;
			return;			
		}), () => {
			m_VisibleConnectingPanel = true;
				return;
			});
	}
	
	/// <summary>
	/// successAct must be non-null. A server error opens the error dialog, and the failure callback
	/// is null, so a transport failure shows nothing.
	/// </summary>
	public void GetUserMyModel(Action<UserMyModel> successAct){
		m_VisibleConnectingPanel = true;
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", new APISuccess<UserMyModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					Debug.Log("result:" + result);
					successAct(result);
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
			}		
			return;			
		}), null);
	}
	
	/// <summary>
	/// failedAct is passed straight through as the transport-failure callback. A server error code
	/// only opens the error dialog and does not call failedAct; the same split holds for GetUserAge
	/// and GetRockstarItem.
	/// </summary>
	public void GetUserSetting(Action<UserSettingModel> successAct, Action failedAct){
		m_VisibleConnectingPanel = true;
		Singleton<HTTPRequest2>.I.RequestAPI<UserSettingModel>("/usersetting/my", new APISuccess<UserSettingModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					Debug.Log("result:" + result);
					successAct(result);
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
			}		
			return;			
		}), failedAct);
	}
	
	public void GetUserAge(Action<UserAgeMyModel> successAct, Action failedAct){
		m_VisibleConnectingPanel = true;
		Singleton<HTTPRequest2>.I.RequestAPI<UserAgeMyModel>("/userage/my", new APISuccess<UserAgeMyModel>(
			result => {
				ErrorCode error = result.GetErrorCode();
				switch (error) {
					case ErrorCode.NON_ERROR:
						Debug.Log("result:" + result);
						successAct(result);
						break;
					default:
						UIController.OpenNetworkErrorDialog(result.error);
						break;
				}		
				return;			
			}
		),
		failedAct);
	}
	
	/// <summary>
	/// Posts the rock id as a decimal string to /rockstar/getitem and logs the id before sending.
	/// </summary>
	public void GetRockstarItem(int rockId, Action<RockstarGetItemModel> successAct, Action failedAct){
		Debug.Log("WebRequest:GetRockstarItem:" + rockId.ToString());
		m_VisibleConnectingPanel = true;
		Singleton<HTTPRequest2>.I.RequestAPI<RockstarGetItemModel>("/rockstar/getitem", 
		HTTP.MakePostParams2(new string[] {
			"rock", rockId.ToString()
		}), 
		new APISuccess<RockstarGetItemModel>(
			result => {
				ErrorCode error = result.GetErrorCode();
				switch (error) {
					case ErrorCode.NON_ERROR:
						Debug.Log("result:" + result);
						successAct(result);
						break;
					default:
						UIController.OpenNetworkErrorDialog(result.error);
						break;
				}		
				return;			
			}
		),
		failedAct);
	}
	
	/// <summary>
	/// The birthday is sent as year-month-01 without zero padding, so 1990 and 4 become
	/// "1990-4-01". An invalid-birth reply shows an OK dialog with the localized TUTORIAL_AGE_ERROR
	/// text instead of the network error dialog.
	/// </summary>
	public void UpdateUserAge(int birthYear, int birthMonth, Action<UserAgeUpdateBirthdayModel> successAct, Action failedAct){
		m_VisibleConnectingPanel = true;
		Singleton<HTTPRequest2>.I.RequestAPI<UserAgeUpdateBirthdayModel>("/userage/updatebirthday", 
		HTTP.MakePostParams2(new string[] { 
			"birthday", birthYear.ToString() + "-" + birthMonth.ToString() + "-01"
		}),
			new APISuccess<UserAgeUpdateBirthdayModel>(
			result => {
				switch (result.GetErrorCode()) {
				case ErrorCode.NON_ERROR:
					successAct(result);
					break;
				case ErrorCode.ERR_USERAGE_INVALID_BIRTH:
					UIController.OpenOkDialogStartCoroutine(null, GameString.GetString("TUTORIAL_AGE_ERROR"), null, null, false);
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
				}		
				return;			
			}
			),
			failedAct);
	}
	
	/// <summary>
	/// When IsNetwork returns false, neither successAct nor failedAct runs; only the queued
	/// no-connection dialog appears.
	/// </summary>
	public void GetPurchaseItemList(Action<PurchaseItemListModel> successAct, Action failedAct){
		m_VisibleConnectingPanel = true;
		if(IsNetwork("Ruby")){
		Singleton<HTTPRequest2>.I.RequestAPI<PurchaseItemListModel>("/gold/purchaseitemlist", new APISuccess<PurchaseItemListModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					Debug.Log("result:" + result);
					successAct(result);
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
			}		
			return;			
		}), failedAct);
		}
	}
	
	/// <summary>
	/// Sends logs only for users whose id ends in 02: 1502 % 100 is 2 and is sent, 1503 is not.
	/// Because C# remainder keeps the sign, a negative id never sends.
	/// </summary>
	public void sendLogData(string logData){
		int userId = PlayerController.GetUserId();
		int userIdTail = userId % 100;
		if (userIdTail != 2) {
			return;
		}
		
		m_VisibleConnectingPanel = UIController.sInstance.m_NetworkConnectPanel.activeSelf;
		Singleton<HTTPRequest2>.I.RequestAPI<LogModel>("/log/save", 
		  HTTP.MakePostParams2(
				new string[] { 
					"logData", logData
			}),
			new APISuccess<LogModel>(result => {
				m_VisibleConnectingPanel = true;
				return;
			}),
			() => {
				m_VisibleConnectingPanel = true;
				return;
			});
	}
	
	/// <summary>
	/// oneTimeLimit is sent as "1" or "0". On NON_ERROR the balance is set from the returned gold
	/// with sound on. The failure callback is null.
	/// </summary>
	public void AddRuby(string amount, bool oneTimeLimit) {
		string oneTimeStr = oneTimeLimit?"1":"0";
		m_VisibleConnectingPanel = true;
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/gold/add", 
			HTTP.MakePostParams2(
				new string[] { 
					"amount", amount,
					"oneTimeLimit", oneTimeStr
			}), new APISuccess<UserMyModel>(result => {
				ErrorCode error = result.GetErrorCode();
				switch (error) {
					case ErrorCode.NON_ERROR:
						PlayerController.UpdateRuby(result.my.gold, true);
						break;
					default:
						UIController.OpenNetworkErrorDialog(result.error);
						break;
				}		
				return;			
			}), null);
	}
	
	/// <summary>
	/// Skipped while on a friend island. The panel flag falls back to false when no UIController
	/// exists yet. A reply without isAdd, or with an error code, clears TutorialLine.StopTutorial;
	/// a NON_ERROR reply instead starts OpenLogInBonus and leaves that flag as it is.
	/// </summary>
	public void StartLoginBonus(string debug, bool isResume) {
		if (FriendIslandController.In()) {
			return;
		}
		
		if (UIController.sInstance != null) {
			m_VisibleConnectingPanel = UIController.sInstance.m_NetworkConnectPanel.activeSelf;
		} else {
			m_VisibleConnectingPanel = false;
		}
		Singleton<HTTPRequest2>.I.RequestAPI<LoginBonusModel>("/loginBonus/list", 
		HTTP.MakePostParams2(
				new string[] {
					"debug", debug}), new APISuccess<LoginBonusModel>(result => {
			if (result.isAdd) {
				ErrorCode error = result.GetErrorCode();
				switch (error) {
					case ErrorCode.NON_ERROR:
						StartCoroutine(OpenLogInBonus(result));
						break;
					default:
						TutorialLine.StopTutorial = false;
						UIController.OpenNetworkErrorDialog(result.error);
						break;
				}
			}else{
				TutorialLine.StopTutorial = false;
			}
			
			m_VisibleConnectingPanel = true;
			return;
		}), ()=>{
			// On a transport failure outside a resume, the no-connection dialog waits for a free
			// UI. On resume the tutorial block is released instead.
			if (!isResume) {
				StartCoroutine(OpenNetworkNoConnection("LoginBonus"));
			} else {
				TutorialLine.StopTutorial = false;
			}
			
			m_VisibleConnectingPanel = true;
		return;
		});
	}
	
	/// <summary>
	/// Skipped on a friend island or before a UIController exists, and in those cases neither
	/// action is called. The accepted present ids are joined into a comma list, for example 3, 7, 9
	/// giving "3,7,9", with an empty string when there are none.
	/// </summary>
	public void GetPresentList(Action<PresentListModel> successAct = null, Action failedAct = null){
		if (FriendIslandController.In()) {
			return;
		}
		
		if (UIController.sInstance == null) {
			return;
		}
		
		m_VisibleConnectingPanel = UIController.sInstance.m_NetworkConnectPanel.activeSelf;
		
		string str = string.Empty;
		foreach (int id in PlayerController.GetPresentIds()) {
			str = str + id + ",";
		}
		// Removes the trailing comma left by the loop.
		str = str.TrimEnd(',');
		
		Singleton<HTTPRequest2>.I.RequestAPI<PresentListModel>("/present/list", 
		HTTP.MakePostParams2(
				new string[] { 
					"acceptedIds", str}), new APISuccess<PresentListModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					// The present box dialog receives the result as data and then as info before
					// the optional successAct runs.
					UIController.GetDialog<PresentBoxDialog>().SetPresentData(result);
					UIController.GetDialog<PresentBoxDialog>().SetPresentInfo(result);
					if (successAct != null) {
						successAct(result);
					}
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
			}		
			m_VisibleConnectingPanel = true;
			return;
		}), () =>{
			if (failedAct != null) {
				failedAct();
			}
			m_VisibleConnectingPanel = true;
		return;
		});
	}
	
	/// <summary>
	/// ids is posted unchanged. successAct is required, and both server errors and transport
	/// failures open the error dialog.
	/// </summary>
	public void AcceptPresent(string ids, Action<PresentListModel> successAct){
		m_VisibleConnectingPanel = true;
		Singleton<HTTPRequest2>.I.RequestAPI<PresentListModel>("/present/accept", 
		HTTP.MakePostParams2(
				new string[] { 
					"ids", ids}), new APISuccess<PresentListModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					successAct(result);
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
			}		
			return;
		}), () =>{
			UIController.OpenNetworkErrorDialog(null);
			return;
		});
	}
	
	/// <summary>
	/// On NON_ERROR an optional server message opens an OK dialog, and successAct runs right away
	/// without waiting for that dialog. A server error code does not call failureAct, but a
	/// transport failure does.
	/// </summary>
	public void InputSerialCode(int campaignId, string serialCode, Action successAct, Action failureAct) {
		m_VisibleConnectingPanel = true;
		Debug.Log("campaignId:" + campaignId);
		Singleton<HTTPRequest2>.I.RequestAPI<PresentListModel>("/serial/input", 
			HTTP.MakePostParams2(new string[] {
			"id", campaignId.ToString(),
			"code", serialCode.ToString()}), new APISuccess<PresentListModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					if (result.message != null) {
						UIController.OpenOkDialogStartCoroutine(String.Empty, result.message, failureAct, null, true);
					}
					successAct();
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
			}		
			return;
		}), () =>{
			UIController.OpenNetworkErrorDialog(null);
			failureAct();
			return;
		});
	}
	
	/// <summary>
	/// successAct must be non-null; any error or transport failure only opens the error dialog.
	/// </summary>
	public void GetFriendInviteInfo(Action<FriendInviteInfoModel> successAct) {
		m_VisibleConnectingPanel = true;
		Singleton<HTTPRequest2>.I.RequestAPI<FriendInviteInfoModel>("/invite/status", 
			new APISuccess<FriendInviteInfoModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					successAct(result);
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					break;
			}		
			return;
		}), () =>{
			UIController.OpenNetworkErrorDialog(null);
			return;
		});
	}
	
	/// <summary>
	/// Unlike InputSerialCode, a server error code also calls failureAct.
	/// </summary>
	public void FriendInvite(string inviteCode, Action successAct, Action failureAct) {
		m_VisibleConnectingPanel = true;
		Singleton<HTTPRequest2>.I.RequestAPI<FriendInviteModel>("/friend/invite", 
			HTTP.MakePostParams2(new string[] {
			"inviteCode", inviteCode}), new APISuccess<FriendInviteModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					if (result.message != null) {
						UIController.OpenOkDialogStartCoroutine(String.Empty, result.message, failureAct, null, true);
					}
					successAct();
					break;
				default:
					UIController.OpenNetworkErrorDialog(result.error);
					failureAct();
					break;
			}		
			return;
		}), () =>{
			UIController.OpenNetworkErrorDialog(null);
			failureAct();
			return;
		});
	}
	
	/// <summary>
	/// Runs with the connecting panel hidden. successAct runs only for a NON_ERROR reply whose
	/// canInvite is true. Other error codes are only logged, and failures are silent.
	/// </summary>
	public void CanInvite(Action successAct) {
		m_VisibleConnectingPanel = false;
		Singleton<HTTPRequest2>.I.RequestAPI<CanInviteInfoModel>("/invite/caninvite", 
			new APISuccess<CanInviteInfoModel>(result => {
			ErrorCode error = result.GetErrorCode();
			switch (error) {
				case ErrorCode.NON_ERROR:
					Debug.Log("result.canInvite:" + result.canInvite);
					if(result.canInvite){
						successAct();
					}
					break;
				default:
					Debug.Log("dekinaiyo");
					break;
			}		
			return;
		}), () =>{
			return;
		});
	}
	
	/// <summary>
	/// Hits /debug/errorcookie and ignores both outcomes.
	/// </summary>
	public void ErrorCookie() {
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/debug/errorcookie", 
			new APISuccess<UserMyModel>(result => {
			return;
		}), () => {
			return;
		});
	}
	
	
	
	/// <summary>
	/// Polls once per frame until nothing is being touched, touch is enabled, no panel is open and
	/// the boot scene has finished. It then hands the model to the login-bonus dialog, refreshes
	/// presents, opens the dialog, and updates rubies when the model carries a user.
	/// </summary>
	public IEnumerator OpenLogInBonus(LoginBonusModel result) {
		while (true) {
			if (TouchController.GetTouchingFlag() == false && 
				TouchController.m_TouchableFlag == true &&
				PanelManager.m_CurrentPanel == null && 
				BootController.QuitBootScene == true) {
				LoginBonusDialog dialog = UIController.GetDialog<LoginBonusDialog>();
				dialog.m_LoginBonusModel = result;
				sInstance.GetPresentList();
				UIController.OpenDialog("DialogLoginBonus");
				if (result.my != null) {
					PlayerController.UpdateRuby(result.my.gold, true);
				}
				break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Uses the same per-frame gate as OpenLogInBonus, unlike SetErrorDialog, which waits on
	/// PanelManager's state.
	/// </summary>
	public IEnumerator OpenNetworkNoConnection(string type) {
		while (true) {
			if (TouchController.GetTouchingFlag() == false && TouchController.m_TouchableFlag == true && PanelManager.m_CurrentPanel == null && BootController.QuitBootScene == true) {
				UIController.OpenNetworkNoConnection(type);
				break;
			}
			yield return null;
		}
	}
}
