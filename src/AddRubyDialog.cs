using UnityEngine;

/// <summary>
/// ルビー購入画面。
/// </summary>
public class AddRubyDialog : PanelManager
{
	/// <summary>
	/// Set elsewhere; Purchase looks the dialog up through UIController instead.
	/// </summary>
	static public AddRubyDialog sInstance = null;
	public const string PURCHASE_URL = "jp.brarovik.nyankoprivatechannel/purchase";
	private const int STOPPER_LIMIT_AMOUNT = 10000;

	public TextMeshHelper m_Item01NedanFont;
	public TextMeshHelper m_Item02NedanFont;
	public TextMeshHelper m_Item03NedanFont;
	public TextMeshHelper m_Item04NedanFont;
	public TextMeshHelper m_Item05NedanFont;
	public TextMeshHelper m_Item06NedanFont;

	public TextMeshHelper m_Item01AmountFont;
	public TextMeshHelper m_Item02AmountFont;
	public TextMeshHelper m_Item03AmountFont;
	public TextMeshHelper m_Item04AmountFont;
	public TextMeshHelper m_Item05AmountFont;
	public TextMeshHelper m_Item06AmountFont;

	public TextMeshHelper m_TitleText;

	public GameObject m_PanalProtect2;

	string m_LoadingText = "---";
	PurchaseItemListModel m_ItemList;

	private int m_exchangeRate;
	bool FirstCheck = false;

	protected override void StartOpen()
	{
		NetworkNative.setHost();
		NetworkNative.setSidToken(Singleton<CookieManager>.I.MainToken);
		// Restores pending purchases before the price list arrives so earlier payments are
		// credited first.
		Native.RestorePurchasedItem(false);

		m_TitleText.SetTextByKeyString("RUBYSHOP");

		m_Item01NedanFont.text = m_LoadingText;
		m_Item02NedanFont.text = m_LoadingText;
		m_Item03NedanFont.text = m_LoadingText;
		m_Item04NedanFont.text = m_LoadingText;
		m_Item05NedanFont.text = m_LoadingText;
		m_Item06NedanFont.text = m_LoadingText;

		m_Item01AmountFont.text = m_LoadingText;
		m_Item02AmountFont.text = m_LoadingText;
		m_Item03AmountFont.text = m_LoadingText;
		m_Item04AmountFont.text = m_LoadingText;
		m_Item05AmountFont.text = m_LoadingText;
		m_Item06AmountFont.text = m_LoadingText;

		m_ItemList = null;
		WebRequest.sInstance.GetPurchaseItemList(
			(result)=>{
				m_ItemList = result;
				// An exchange rate of 0 is replaced by 1 so the price divisions below never divide
				// by zero.
				if (m_ItemList.goldItems[0].exchangeRate == 0)
				{
					m_exchangeRate = 1;
				}
				else
				{
					m_exchangeRate = m_ItemList.goldItems[0].exchangeRate;
				}
				// Priceには為替レートも掛かってくるため為替レートで割り戻す
				m_Item01NedanFont.text = GameString.GetString("DENOMINATION") + (m_ItemList.goldItems[0].priceTaxInclude / m_exchangeRate);
				m_Item02NedanFont.text = GameString.GetString("DENOMINATION") + (m_ItemList.goldItems[1].priceTaxInclude / m_exchangeRate);
				m_Item03NedanFont.text = GameString.GetString("DENOMINATION") + (m_ItemList.goldItems[2].priceTaxInclude / m_exchangeRate);
				m_Item04NedanFont.text = GameString.GetString("DENOMINATION") + (m_ItemList.goldItems[3].priceTaxInclude / m_exchangeRate);
				m_Item05NedanFont.text = GameString.GetString("DENOMINATION") + (m_ItemList.goldItems[4].priceTaxInclude / m_exchangeRate);
				m_Item06NedanFont.text = GameString.GetString("DENOMINATION") + (m_ItemList.goldItems[5].priceTaxInclude / m_exchangeRate);
				m_Item01AmountFont.text = m_ItemList.goldItems[0].goldCount.ToString();
				m_Item02AmountFont.text = m_ItemList.goldItems[1].goldCount.ToString();
				m_Item03AmountFont.text = m_ItemList.goldItems[2].goldCount.ToString();
				m_Item04AmountFont.text = m_ItemList.goldItems[3].goldCount.ToString();
				m_Item05AmountFont.text = m_ItemList.goldItems[4].goldCount.ToString();
				m_Item06AmountFont.text = m_ItemList.goldItems[5].goldCount.ToString();
			},
			() => {
				// If the item list cannot be fetched the shop closes, since every button needs it.
				UIController.CloseDialog(this.name);
				UIController.OpenNetworkErrorDialog();
			}
		);

		// ユーザ情報の更新
		WebRequest.sInstance.GetUserData();
		Native.RestorePurchasedItem(false);

		SwitchEmmitter(true, transform);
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
	}

	protected override void Close()
	{
	}

	protected override void FinishClose()
	{
		SwitchEmmitter(false, transform);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Walks the whole hierarchy recursively so nested particle emitters are also turned on or off.
	/// </summary>
	private void SwitchEmmitter(bool visible, Transform parent)
	{
		foreach (Transform child in parent)  {
			ParticleEmitter emmitter = child.GetComponent<ParticleEmitter>();
			if (emmitter != null) {
				emmitter.emit = visible;
			}
			SwitchEmmitter(visible, child);
		}
	}

	public void ButtonPressed(ButtonManager iButton)
	{
	}

	/// <summary>
	/// Buttons are matched by GameObject name, so renaming one in the scene disconnects it here.
	/// </summary>
	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "CloseButton":
			UIController.CloseDialog(this.name);
			break;

		case "Button_item01":
			Native.TrackPageView("/RubyShop/item01");
			WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/RubyShop/item01", null) + "]");
			// Button index maps to goldItems order; PurchaseItem ignores presses before the list
			// loads.
			PurchaseItem(0);
			break;

		case "Button_item02":
			Native.TrackPageView("/RubyShop/item02");
			WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/RubyShop/item02", null) + "]");
			PurchaseItem(1);
			break;
			
		case "Button_item03":
			Native.TrackPageView("/RubyShop/item03");
			WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/RubyShop/item03", null) + "]");
			PurchaseItem(2);
			break;

		case "Button_item04":
			Native.TrackPageView("/RubyShop/item04");
			WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/RubyShop/item04", null) + "]");
			PurchaseItem(3);
			break;
			
		case "Button_item05":
			Native.TrackPageView("/RubyShop/item05");
			WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/RubyShop/item05", null) + "]");
			PurchaseItem(4);
			break;

		case "Button_item06":
			Native.TrackPageView("/RubyShop/item06");
			WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/RubyShop/item06", null) + "]");
			PurchaseItem(5);
			break;

		case "TokuteiButton":
			if (GameController.IsInGameScene())
			{
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Ruby/commercialtransactions", null) + "]");
			}
			Native.TrackPageView("/Ruby/commercialtransactions");
			UIController.OpenWebView("/help/commercialtransactions");
			break;
			
		case "ShikinButton":
			if (GameController.IsInGameScene())
			{
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Ruby/paymenthelp", null) + "]");
			}
			Native.TrackPageView("/Ruby/paymenthelp");
			UIController.OpenWebView("/help/paymenthelp");
			break;

		case "RubyButton":
			if (GameController.IsInGameScene())
			{
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/Ruby/termsgold", null) + "]");
			}
			Native.TrackPageView("/Ruby/termsgold");
			UIController.OpenWebView("/help/termsgold");
			break;
			
		default:
			break;
		}
	}

	public void OpneBirthDialog()
	{
		UIController.OpenDialog("DialogBirth");
	}

	/// <summary>
	/// 課金処理(ブロック準備)
	/// </summary>
	/// <param name="itemIndex"></param>
	private void PurchaseItem(int itemIndex)
	{
		// Returns when the list is still loading or the fetch failed.
		if (m_ItemList == null || m_ItemList.goldItems == null)
		{
			Debug.Log("ItemList is null");
			return;
		}

		if (m_ItemList.goldItems.Count <= itemIndex)
		{
			Debug.Log("ItemList out of range");
			return;
		}

		PurchaseItemModel item = m_ItemList.goldItems[itemIndex];

		// Purchase steps run as a chain of requests: age, then settings, then limit check, then
		// optional password, then purchase. Any network error stops the chain.
		WebRequest.sInstance.GetUserAge(
			// 年齢制限を取得
			(result) =>
			{
				GetUserSettingModel(result, item);
			},
			// エラー
			() =>
			{
				UIController.OpenNetworkErrorDialog();
			}
		);
	}

	private void GetUserSettingModel(UserAgeMyModel userAge, PurchaseItemModel item)
	{
		WebRequest.sInstance.GetUserSetting(
			// STOPPERの設定を取得
			(result) =>
			{
				CheckAgeLimit(result, userAge, item);
			},
			// エラー
			() =>
			{
				UIController.OpenNetworkErrorDialog();
			}
		);
	}

	/// <summary>
	/// 利用制限の確認を行う
	/// </summary>
	/// <param name="setting"></param>
	/// <param name="userAge"></param>
	/// <param name="item"></param>
	private void CheckAgeLimit(UserSettingModel setting, UserAgeMyModel userAge, PurchaseItemModel item)
	{
		if (userAge == null || userAge.ageLimit == null)
		{
			Debug.Log("UserAge is null");
			return;
		}
		// A user without a registered age must enter a birth date first, behind the password when
		// safety is on; no purchase happens in this pass.
		if (userAge.ageLimit.name.CompareTo("notset") == 0)
		{
			if (setting.setting.safety.CompareTo("on") == 0)
			{
				Debug.Log("aaa");
				UIController.OpenPasswordDialog(() => { OpneBirthDialog();});
			}
			else
			{
				OpneBirthDialog();
			}

			return;
		}

		// An age band that disallows charging blocks the purchase outright.
		if (userAge.ageLimit.charge == false)
		{
			UIController.OpenOkDialogStartCoroutine(
				GameString.GetString("AGELIMIT_SHOP_TITLE"),
				GameString.GetString("CHILD_LOCK"));
			return;
		}
		var amount = item.priceTaxInclude;

		if (!CheckAgeLimit(userAge, item))
		{
			return;
		}
		CheckPassword(setting, item);
	}

	/// <summary>
	/// 利用可能上限を超えていないか確認
	/// </summary>
	/// <param name="userAge"></param>
	/// <param name="item"></param>
	private bool CheckAgeLimit(UserAgeMyModel userAge, PurchaseItemModel item)
	{
		var thisChargeLimit = userAge.ageLimit.chargeLimit;
		// Purchase is refused when this month's spending plus the tax-included price would exceed
		// the age band limit; reaching it exactly is allowed.
		if (thisChargeLimit < userAge.thisMonthYen + item.priceTaxInclude)
		{
			string body = string.Format(GameString.GetString("STOPPER_SHOP_BODY"), (thisChargeLimit / m_exchangeRate).ToString());

			// With a limit of 5000 and 3000 already spent, the message offers the remaining 2000,
			// divided by the exchange rate.
			if (userAge.thisMonthYen < thisChargeLimit)
			{
				var remainingAmount = (thisChargeLimit - userAge.thisMonthYen) / m_exchangeRate;
				body += string.Format(GameString.GetString("PURCHASE_OVER_BODY"), remainingAmount.ToString());
			}
			else
			{
				// When the limit is already used up, the message depends on whether the age band
				// starts at 20 or above.
				if (20 <= userAge.ageLimit.fromAge)
				{
					body += GameString.GetString("PURCHASE_OVER_BODY_ADULT");
				}
				else
				{
					body += GameString.GetString("PURCHASE_OVER_BODY_TEEN");
				}
			}

			UIController.OpenOkDialogStartCoroutine(null, body, null, null, true);
			// 警告が出た
			Native.TrackPageView("/UpperLimit/" + userAge.thisMonthYen + "/" + item.priceTaxInclude);
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// ストッパーを確認
	/// </summary>
	/// <param name="model"></param>
	/// <param name="item"></param>
	/// <param name="thisMonthYen"></param>
	private void CheckStopper(UserSettingModel model, PurchaseItemModel item, int thisMonthYen)
	{
	}

	/// <summary>
	/// 制約がないか、もしくはパスワードチェックを行って購入処理
	/// </summary>
	/// <param name="model"></param>
	/// <param name="item"></param>
	private void CheckPassword(UserSettingModel model, PurchaseItemModel item)
	{
		// The password dialog runs the purchase only from its success callback.
		if (model.setting.safety.CompareTo("on") == 0)
		{
			UIController.OpenPasswordDialog(() => {
				Purchase(item);
			});
		}
		else
		{
			Purchase(item);
		}
	}

	/// <summary>
	/// 購入処理
	/// </summary>
	/// <param name="item"></param>
	public static void Purchase(PurchaseItemModel item)
	{
		// The store item name is the product id with the bundle identifier prefix stripped.
		string sItemName = item.productId.Replace(Property.BundleIdentifier + ".", string.Empty);
		Debug.Log(sItemName);
		Debug.Log(item.productId);
		Debug.Log(PURCHASE_URL);

		sItemName = item.productId.Replace(Property.BundleIdentifier + ".", string.Empty);
		// The protect panel is shown only when the native purchase request starts, blocking
		// further taps while it runs.
		if (Native.RequestPurchase(sItemName, item.productId, PURCHASE_URL))
		{
			AddRubyDialog dialog = UIController.GetDialog<AddRubyDialog>();

			if (dialog != null)
			{
				dialog.SetProtectActive(true);
			}
		}
	}

	public void SetProtectActive(bool value)
	{
		m_PanalProtect2.SetActive(value);
	}
}
