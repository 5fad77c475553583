using UnityEngine;
using System;
using System.Collections.Generic;

public class CautionDialog : PanelManager {
    private Dictionary<string, int> m_DataList;

    public ShutterParentManager m_Shutter;
    // 情報ウィンドウ
    public Transform m_InformationMain;
    private ItemList m_TargetItem;
    public ItemIconSprite m_TargetItemSprite;
    public TextMeshHelper m_TargetItemCount;
    public exSpriteBorder m_TargetItemCounterBorder;
    // 対象
    public TextMeshHelper m_CautionText;
    // 処置
    public TextMeshHelper m_HintText;
    public exSprite m_HintSprite;
    // ヒントアイコン
    public GameObject m_HintIcon;
    public TextMeshHelper m_HintIconText;

    // 不足している商品のアイコンの初期位置
    private Vector3 m_IconDefaultPosition = new Vector3( 0.0f,5.0f,-1.0f);
    private Vector3 m_IconLeftPosition = new Vector3(-110.0f, 5.0f, -1.0f);

    public enum CautionType {
        NONE = -1,

        EMPTY_CROPS,                    // 無い作物がある
        EMPTY_CATS_BUY,                 // 無い畜産物がある（購入で解決可能）
        EMPTY_CATS_WAIT,                // 無い畜産物がある（時間待ちで解決可能）
        EMPTY_MULTI_CATS_BUY,           // 複数の畜産物が無い（購入で解決可能）
        EMPTY_MULTI_CATS_WAIT,          // 複数の畜産物が無い（時間待ちで解決可能）
        SHORTAGE_ORDER_ITEM,            // 注文に必要なアイテムが足りない
        EMPTY_ANIMAL_HOUSE,             // 閉じ込める動物小屋が無い
        SHORTAGE_MONEY,                 // コインが足りない
        SHORTAGE_RUBY,                  // ルビーが足りない
        SHORTAGE_FACILITY_ITEM,         // 工房設備に必要なアイテムが足りない
        FULL_FACILITY,                  // 工房設備の生産上限に達した
        SHORTAGE_TOOL,                  // ツールが条件を満たしていない
    }
    private CautionType m_CautionType;

	//atlasの追加
	public exAtlas				m_MainAtlas;
	public exAtlas				m_UIAtlas;
    public Transform m_FacilityMaterialItems;    // 工房設備の建築素材アイテム
    public GameObject m_UseRubyButton;           // ルビー使用ボタン
    public GameObject m_AddRubyButton;           // ルビー追加ボタン

	private enum ItemType{
		NONE = -1,
		CROPS,
		EGG,
		MILK,
		HONEY,
		PORK,
		BANANA,
		APPLE,
		CACAO,
		FOOD,
	}

    private enum CurrencyType
    {
        NONE = -1,
        RUBY,
        MONEY,
    }
    private int m_RubyCount;
    public TextMeshHelper m_RubyCountFont;

    private int m_AddSiloCount = 50;    // キャパシティー不足ダイアログ から増設が 1 番だけ足りない場合用
    private int m_AddBarnCount = 50;    // キャパシティー不足ダイアログ から増設が 1 番だけ足りない場合用

    protected override void StartOpen()
    {
        // While the facility pop-up is open it owns the shutter, so it is moved only when the
        // pop-up is inactive. FinishClose and the gem button follow the same rule.
        if (!UIController.sInstance.m_FacilityPopUp.activeSelf)
        {
            m_Shutter.AutoClose();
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
    }
    protected override void Close()
    {
    }
    /// <summary>
    /// The material icons are hidden on close because only the facility case turns them back on.
    /// </summary>
    protected override void FinishClose()
    {
        // 建築素材アイテムを非表示
        m_FacilityMaterialItems.gameObject.SetActive(false);

        if (!UIController.sInstance.m_FacilityPopUp.activeSelf)
        {
            m_Shutter.SetSlideParam(true);
        }
        gameObject.SetActive(false);
    }

    public override void ButtonReleased(ButtonManager iButton) {
        switch (iButton.name) {
            // ダイアログを閉じる
            case "CloseButton":
                // The type is cleared on close so a stale type cannot drive the gem button later.
                m_CautionType = CautionType.NONE;
                TouchController.sInstance.ResetUITouchFlags();
                UIController.CloseDialog(this.name);
                break;
            // キャパシティ不足：ルビーを使用する
            case "RubyButton":
                //タッチ解析用
                Native.TrackPageView("/Caution/" + m_CautionType.ToString());
                WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                    (int)LogController.LOGTYPE.PAGEVIEW,
                    0,
                    0,
                    "/Caution/" + m_CautionType.ToString(),
                    null) + "]");

                // 建築素材アイテムを非表示
                m_FacilityMaterialItems.gameObject.SetActive(false);

                if (!UIController.sInstance.m_FacilityPopUp.activeSelf)
                {
                    m_Shutter.SetSlideParam(true);
                }
                // This dialog is closed before the gem dialog opens, so only one caution is on
                // screen at a time.
                UIController.CloseDialog(this.name);

                // The follow-up gem dialog depends on the stored type. Other types close without
                // opening anything.
                switch (m_CautionType) {
                    case CautionType.SHORTAGE_ORDER_ITEM:

                        ShopOrderDialog dialog = UIController.GetDialog<ShopOrderDialog>();
                        foreach (exSprite orderitem in dialog.m_ShopItemSprite) {
							OrderUserItem orderUserItem = orderitem.GetComponent<OrderUserItem>();
                            // The gem dialog is tied to the order slot that holds the missing
                            // item. If no slot matches, nothing opens after the close.
                            if (orderUserItem != null && m_TargetItem == orderUserItem.m_Item) {
                                UIController.OpenUseRubyDialog(m_RubyCount, orderUserItem.gameObject, "shortage");
                                break;
                            }
                        }

                        break;

                    case CautionType.SHORTAGE_TOOL:

                        // Only the axe and the pickaxe have a gem purchase. Any other tool closes
                        // the dialog without a follow-up.
                        if (m_TargetItem == ItemList.AX)
                        {
                            UIController.OpenUseRubyDialog(m_RubyCount, null, "ShortageAx");
                        }
                        else if (m_TargetItem == ItemList.PICKAX)
                        {
                            UIController.OpenUseRubyDialog(m_RubyCount, null, "ShortagePickAx");
                        }

                        break;

                    case CautionType.SHORTAGE_FACILITY_ITEM:
                        //工房設備作成ダイアログ

                        UIController.OpenUseRubyDialog(m_RubyCount, ProcessingFacilityUI2.sInstance.gameObject, "shortage");
                        break;

                }
                break;

            case "AddRuby":
                UIController.CloseDialog(this.name);
                UIController.OpenDialog("DialogAddRuby");
                break;

            // ボタンが未設定の場合
            default:
                break;
        }
    }

    /// <summary>
    /// This fills the dialog for one caution type. Each type reads its own keys from data: ItemId,
    /// NeedCount, CatCount, HouseId, AnimalId, LostMoney, LostRuby, FacilityId or isFullExtend, or
    /// one entry per material named after a child of m_FacilityMaterialItems. A missing key throws
    /// KeyNotFoundException. A null data only logs an error, except for the cat types that need no
    /// data.
    /// </summary>
    public void SetDialogType(CautionType type, Dictionary<string, int> data = null) {

        //タッチ解析用
        string tag = "";
        // A null or empty data still sends the log, with an empty tag.
        if(data != null && data.Count > 0)
        {
            foreach (KeyValuePair<string, int> d in data)
            {
                // When there is more than one entry, every pair, including the last, gets a
                // trailing "/". For example, {ItemId:3, NeedCount:5} becomes
                // "ItemId:3/NeedCount:5/". A single entry gets no slash.
                if (data.Count > 1)
                {
                    tag += string.Format("{0}:{1}/", d.Key, d.Value);
                }
                else
                {
                    tag += string.Format("{0}:{1}", d.Key, d.Value);
                }
                
            }
        }

        // The dialog type is logged as its enum value, so NONE is logged as -1 and the order of
        // the CautionType members matters to the log.
        WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(
                    (int)LogController.LOGTYPE.DIALOG,
                    (int)type,
                    0,
                    tag,
                    null) + "]");

        // The type and the item stored here are read later by ButtonReleased when the gem button
        // is pressed.
        m_CautionType = type;
        m_DataList = data;

        ItemListParam itemList = GameController.sInstance.m_ItemList;
		int startindex = m_MainAtlas.GetIndexByName("Item000");
		int index = 0;
        // 情報ウィンドウを非表示
        foreach (Transform tf in m_InformationMain) {
            tf.gameObject.SetActive(false);
        }
        // Both gem buttons start hidden. Only the cases that set a cost or lack gems switch one
        // back on.
        m_UseRubyButton.SetActive(false);
        m_AddRubyButton.SetActive(false);
        // The default cost is 1. Only the order, facility and tool cases overwrite it.
        m_RubyCount = 1;
        m_HintSprite.gameObject.SetActive(true);
        m_HintText.gameObject.SetActive(true);
        m_HintIcon.gameObject.SetActive(true);
        m_HintIconText.SetTextByKeyString( "HINT", true);
        // Spacing and position are reset on every call because the facility-material case changes
        // them. Without this, a later dialog of another type would inherit the squeezed layout.
        m_HintText.GetComponent<TextMesh>().lineSpacing = 0.8f;
        m_HintText.transform.localPosition = new Vector3(-280, -10, -0.1f);

        ItemList cropItem = ItemList.NONE;
        switch (type) {

            // 無い作物がある
            case CautionType.EMPTY_CROPS:
			if(data != null) {
				cropItem = itemList.Param[data["ItemId"]].ObjectName;
				SetTargetItem(true, cropItem, 0);

				// 対象テキスト
				SetFormatText(m_CautionText, GameString.GetString("CAUTION0"), new string[] {cropItem.ToString()});

				// 処置テキスト
				int plantNum = GameController.GetFieldItemCount(cropItem);
				// Crops already growing in the field mean waiting will fix the shortage, so the
				// time icon is shown. Otherwise the player is sent to the shop.
				if (plantNum > 0) {
					SetFormatText(m_HintText, GameString.GetString("HINT12"), new string[] {cropItem.ToString()});
					index = m_UIAtlas.GetIndexByName("COMMON_TIME");
					m_HintSprite.SetSprite(m_UIAtlas, index);
				} else {
					m_HintText.SetTextByKeyString( "HINT1", true);
					index = m_UIAtlas.GetIndexByName("COMMON_SHOP");
					m_HintSprite.SetSprite(m_UIAtlas, index);
				}
			} else {
				Debug.LogError("Dialog Data is not found!!");
			}
                break;
            // 無い畜産物がある（購入で解決できるもの）
            case CautionType.EMPTY_CATS_BUY:
                // A count of -1 hides the counter badge, because a single missing item needs no
                // number.
                SetTargetItem(true, ItemList.NYANKO, -1);
                // 対象テキスト
                m_CautionText.SetTextByKeyString("CAUTION2");

                // 処置テキスト
                m_HintText.SetTextByKeyString("HINT5");

				index = m_UIAtlas.GetIndexByName("COMMON_SHOP");
                m_HintSprite.SetSprite(m_UIAtlas,index);

                break;

            // 無い畜産物がある（時間待ちで解決できるもの）
            case CautionType.EMPTY_CATS_WAIT:
                SetTargetItem(true, ItemList.NYANKO, -1);
                // 対象テキスト
                m_CautionText.SetTextByKeyString("CAUTION2");

                // 処置テキスト
                m_HintText.SetTextByKeyString("HINT4");

				index = m_UIAtlas.GetIndexByName("COMMON_TIME");
                m_HintSprite.SetSprite(m_UIAtlas, index);

                break;

            // 複数の畜産物が無い（購入で解決できるもの）
            case CautionType.EMPTY_MULTI_CATS_BUY:
                if (data != null) {
                    SetTargetItem(true, ItemList.NYANKO, data["CatCount"]);
                    // 対象テキスト
                    SetFormatText(m_CautionText, GameString.GetString("CAUTION8"), new string[] { data["CatCount"].ToString() });

                    // 処置テキスト
                    m_HintText.SetTextByKeyString("HINT5");

					index = m_UIAtlas.GetIndexByName("COMMON_SHOP");
                    m_HintSprite.SetSprite(m_UIAtlas, index);
                } else {
                    Debug.LogError("Dialog Data is not found!!");
                }
                break;

            // 複数の畜産物が無い（時間待ちで解決できるもの）
            case CautionType.EMPTY_MULTI_CATS_WAIT:
                if (data != null) {
                    SetTargetItem(true, ItemList.NYANKO, data["CatCount"]);
                    // 対象テキスト
                    SetFormatText(m_CautionText, GameString.GetString("CAUTION8"), new string[] { data["CatCount"].ToString() });

                    // 処置テキスト
                    m_HintText.SetTextByKeyString("HINT4");

					index = m_UIAtlas.GetIndexByName("COMMON_TIME");
                    m_HintSprite.SetSprite(m_UIAtlas, index);
                } else {
                    Debug.LogError("Dialog Data is not found!!");
                }
                break;
            // 注文に必要なアイテムが足りない
            case CautionType.SHORTAGE_ORDER_ITEM:
                if (data != null) {
                    m_TargetItem = itemList.Param[data["ItemId"]].ObjectName;

                    // 不足しているアイテムのアイコンを表示
                    m_TargetItemSprite.SetSprite(m_TargetItem);
                    SetTargetItem(true, m_TargetItem, 0);

                    // 対象テキスト
                    SetFormatText(m_CautionText, GameString.GetString("CAUTION0"), new string[] { m_TargetItem.ToString() });

                    // 処置テキスト
                    m_HintText.SetText(GetShortageItemHintText(m_TargetItem));

                    // 処置アイコン
                    switch (m_TargetItem) {
                        case ItemList.EGG:
							// These offsets from "Item000" are fixed frame positions in the main
							// atlas, the same ones SetOrderItemInnerDialog uses for the animal and
							// tree icons. The hint sprite is hidden for these items, and the text
							// alone carries the hint.
							index = m_MainAtlas.GetIndexByName("Item000") + 29;
                            m_HintSprite.gameObject.SetActive(false);
                            break;
                        case ItemList.MILK:
							index = m_MainAtlas.GetIndexByName("Item000") + 31;
                            m_HintSprite.gameObject.SetActive(false);
                            break;
                        case ItemList.HONEY:
							index = m_MainAtlas.GetIndexByName("Item000") + 30;
                            m_HintSprite.gameObject.SetActive(false);
                            break;
                        case ItemList.PORK:
							index = m_MainAtlas.GetIndexByName("Item000") + 32;
                            m_HintSprite.gameObject.SetActive(false);
                            break;
                        case ItemList.BANANA:
							index = m_MainAtlas.GetIndexByName("Item000") + 10;
                            m_HintSprite.gameObject.SetActive(false);
                            break;
                        case ItemList.APPLE:
							index = m_MainAtlas.GetIndexByName("Item000") + 11;
                            m_HintSprite.gameObject.SetActive(false);
                            break;
                        case ItemList.CACAO:
							index = m_MainAtlas.GetIndexByName("Item000") + 12;
                            m_HintSprite.gameObject.SetActive(false);
                            break;
                        default:
                            // 作物ならフィールド
                            if ((int)itemList.Param[(int)(m_TargetItem )].ShopType == (int)ShopType.SHOP) {
								index = m_UIAtlas.GetIndexByName("COMMON_FIELD");
                                m_HintSprite.gameObject.SetActive(false);
                            } else if (itemList.Param[(int)(m_TargetItem )].FacilityId > -1) {
                                int facilityId = itemList.Param[(int)(m_TargetItem )].FacilityId;
                                // Facility items follow the vegetable block in the item table, so
                                // facility id 1 maps to index MAX_VEGE, id 2 to MAX_VEGE + 1, and
                                // so on. FacilityId must be 1 or more for this to land inside that
                                // block.
                                ItemList facilityItem = itemList.Param[((int)item_param_info.Id.MAX_VEGE + facilityId-1)].ObjectName;
								index = m_MainAtlas.GetIndexByName("Item000") + (int)facilityItem;
                                m_HintSprite.gameObject.SetActive(false);
                            }
                            break;
                    }

                    // 必要アイテム
                    int ShortageCount = data["NeedCount"] - PlayerController.GetItemCount(m_TargetItem);
                    m_RubyCount = ShortageCount * itemList.Param[data["ItemId"]].Ruby;
                    m_RubyCountFont.SetText( m_RubyCount.ToString());
                    m_UseRubyButton.SetActive(m_RubyCount > 0);
                } else {
                    Debug.LogError("Dialog Data is not found!!");
                }

                break;
            // 動物小屋が空いてない（動物を閉じ込められない）
            case CautionType.EMPTY_ANIMAL_HOUSE:
                if (data != null) {
                    ItemList houseItem = itemList.Param[data["HouseId"]].ObjectName;
                    ItemList animalItem = itemList.Param[data["AnimalId"]].ObjectName;

                    SetTargetItem(true, houseItem, -1);

                    // 対象テキスト
                    SetFormatText(m_CautionText, GameString.GetString("CAUTION1"), new string[] { houseItem.ToString() });

                    // 処置テキスト
                    SetFormatText(m_HintText, GameString.GetString("HINT10"), new string[] { animalItem.ToString(), houseItem.ToString() });

                    // 処置アイコン
					index =  m_MainAtlas.GetIndexByName("Item000") + (int)animalItem;
                    m_HintSprite.SetSprite(m_MainAtlas, index);
                } else {
                    Debug.LogError("Dialog Data is not found!!");
                }
                break;
            // コインが足りない
            case CautionType.SHORTAGE_MONEY:
                if (data != null) {
                    ItemList moneyItem = itemList.Param[(int)item_param_info.Id.ORE_GOLD].ObjectName;
                    SetTargetItem(true, moneyItem, data["LostMoney"]);

                    // 対象テキスト
                    SetFormatText(m_CautionText, GameString.GetString("CAUTION5"), new string[] { data["LostMoney"].ToString() });

                    m_HintText.SetTextByKeyString("HINT3");

                    // 処置アイコン
					index = m_UIAtlas.GetIndexByName(type.ToString());
                    m_HintSprite.SetSprite(m_UIAtlas, index);
                } else {
                    Debug.LogError("Dialog Data is not found!!");
                }
                break;
            // ルビーが足りない
            case CautionType.SHORTAGE_RUBY:
                if (data != null) {
                    // The gem-shortage dialog has no hint area. The "add gems" button takes its
                    // place.
                    m_HintSprite.gameObject.SetActive(false);
                    m_HintText.gameObject.SetActive(false);
                    m_HintIcon.gameObject.SetActive(false);

                    m_AddRubyButton.SetActive(true);
                    m_AddRubyButton.transform.FindChild("RubyText").GetComponent<TextMeshHelper>().SetTextByKeyString("RUBYSHOP", true);

                    ItemList rubyItem = itemList.Param[(int)item_param_info.Id.ORE_RUBY].ObjectName;
                    SetTargetItem(true, rubyItem, data["LostRuby"]);

                    // 対象テキスト
                    SetFormatText(m_CautionText, GameString.GetString("CAUTION6"), new string[] { data["LostRuby"].ToString() });

                    m_HintText.SetTextByKeyString("HINT9");

                    // 処置アイコン
                    m_HintSprite.gameObject.SetActive(false);
                } else {
                    Debug.LogError("Dialog Data is not found!!");
                }
                break;
            
            // 工房設備の建築素材アイテムが足りない
            case CautionType.SHORTAGE_FACILITY_ITEM:
                if (data != null) {
                    SetTargetItem(false);

                    // アイテムの素材アイテムアイコン（複数素材対応）
                    m_FacilityMaterialItems.gameObject.SetActive(true);
                    // There are four slots because a facility recipe has at most four materials
                    // (Material_0 to Material_3). A fifth matching child would index past the end
                    // of this array.
                    Vector3[] positions = { new Vector3(-250, 130.0f, -1.0f), new Vector3(-85, 130.0f, -1.0f), new Vector3(85, 130.0f, -1.0f), new Vector3(250, 130.0f, -1.0f) };
                    // Each material needs two entries in data: its id under the child's name, and
                    // its count under "ShortageCount" plus that name. Halving the count gives the
                    // number of materials. For example, three materials with counts make six
                    // entries, so materialCount is 3 and the icons are centred at -120, 0 and 120. With
                    // four materials, or an odd entry count that rounds to four, the default
                    // spread of -250, -85, 85 and 250 is used.
                    int materialCount = data.Count / 2;
                    switch (materialCount) {
                        case 1: positions[0] = new Vector3(0, 130.0f, -1.0f); break;
                        case 2: positions[0] = new Vector3(-85, 130.0f, -1.0f); positions[1] = new Vector3(85, 130.0f, -1.0f); break;
                        case 3: positions[0] = new Vector3(-120, 130.0f, -1.0f); positions[1] = new Vector3(0, 130.0f, -1.0f); positions[2] = new Vector3(120, 130.0f, -1.0f); break;
                        default: break;
                    }

                    int dicounter = 0;
                    string shortageItemHintText = string.Empty;
                    foreach (Transform tc in m_FacilityMaterialItems) {
                        if (data.ContainsKey(tc.name)) {
                            ItemList matItem = itemList.Param[data[tc.name]].ObjectName;
                            // 素材アイテムアイコンの表示
                            tc.GetComponent<ItemIconSprite>().SetSprite(matItem);
                            tc.localPosition = positions[dicounter];
                            tc.gameObject.SetActive(true);
                            // 素材アイテム不足のヒント文章を追加
                            shortageItemHintText += (GetShortageItemHintText(matItem, true) + "\n");
                            dicounter++;

                            // 素材アイテムが2つ以上不足の場合は、必要数を設定する
                            if (data.ContainsKey("ShortageCount" + tc.name)) {
                                TextMeshHelper itemCounter = tc.FindChild("CounterBorder/CounterText").GetComponent<TextMeshHelper>();
                                itemCounter.SetText(data["ShortageCount" + tc.name].ToString());
                            }
                        } else {
                            tc.gameObject.SetActive(false);
                        }
                    }

                    // 足りない素材アイテムを4つ表示
                    if (dicounter == 4) {
                        m_HintText.GetComponent<TextMesh>().lineSpacing = 0.6f;
                        m_HintText.transform.localPosition = new Vector3(-280, -5, -0.1f);
                    } else {
                        m_HintText.GetComponent<TextMesh>().lineSpacing = 0.8f;
                    }
                    // 最後の改行を取り除く
                    shortageItemHintText = shortageItemHintText.Remove(shortageItemHintText.LastIndexOf("\n"));

                    // 対象テキスト
                    m_CautionText.SetTextByKeyString("CAUTION7");

                    // 処置テキスト
                    m_HintText.SetText(shortageItemHintText);

                    // ヒントアイコン
                    m_HintSprite.gameObject.SetActive(false);

                    // 消失するルビーが0個
                    m_RubyCount = 0;

                    // 建築中の設備の素材アイテムが足りない
                    ItemList target_item = ProcessingFacilityUI2.sInstance.m_TargetItem;
                    ItemList material;
                    int material_count;
                    // The gem cost is worked out from the recipe of the facility being built, not
                    // from the keys in data. The figure shown is the full cost of every material
                    // the player is short of. For example, needing 5 of a material worth 2 gems
                    // while holding 3 adds 2 × 2 = 4.
                    for (int i = 0; i < 4; i++) {
                        material = (i == 0) ? itemList.Param[(int)target_item].Material_0 :
                                   (i == 1) ? itemList.Param[(int)target_item].Material_1 :
                                   (i == 2) ? itemList.Param[(int)target_item].Material_2 :
                                              itemList.Param[(int)target_item].Material_3;

                        material_count = (i == 0) ? itemList.Param[(int)target_item].MaterialCount_0 :
                                         (i == 1) ? itemList.Param[(int)target_item].MaterialCount_1 :
                                         (i == 2) ? itemList.Param[(int)target_item].MaterialCount_2 :
                                                    itemList.Param[(int)target_item].MaterialCount_3;

                        // 不足しているアイテム
                        if ((material != ItemList.NONE) && (PlayerController.GetItemCount(material) < material_count)) {
                            // 消失するルビー
                            m_RubyCount += (itemList.Param[(int)material].Ruby * (material_count - PlayerController.GetItemCount(material)));
                        }
                    }
                    m_RubyCountFont.SetText(m_RubyCount.ToString());
                    m_UseRubyButton.SetActive(m_RubyCount > 0);
                } else {
                    Debug.LogError("Dialog Data is not found!!");
                }
                break;
            // 工房設備の生産上限に達した
            case CautionType.FULL_FACILITY:
                if (data != null) {
                    int facilityId = data["FacilityId"];
                    ItemList facilityItem = itemList.Param[((int)item_param_info.Id.MAX_VEGE + facilityId-1)].ObjectName;

                    SetTargetItem(true, facilityItem, -1);

                    // 対象テキスト
                    SetFormatText(m_CautionText, GameString.GetString("CAUTION3"), new string[] { facilityItem.ToString() });

                    // 0 means the facility can still be extended, so the extend hint and icon are
                    // shown. Any other value means it is fully extended and the icon is hidden.
                    if (data["isFullExtend"] == 0) {
                        m_HintText.SetTextByKeyString("HINT6");

                        // 処置アイコン
						index = m_UIAtlas.GetIndexByName(type.ToString());
                        m_HintSprite.SetSprite(m_UIAtlas, index);
                    } else {
                        m_HintText.SetTextByKeyString("HINT16");
                        m_HintSprite.gameObject.SetActive(false);
                    }
                } else {
                    Debug.LogError("Dialog Data is not found!!");
                }
                break;
            // ツールが条件を満たしていない
            case CautionType.SHORTAGE_TOOL:
                if (data != null) {
                    m_TargetItem = itemList.Param[data["ItemId"]].ObjectName;
                    SetTargetItem(true, m_TargetItem, 0);

                    // 対象テキスト
                    SetFormatText(m_CautionText, GameString.GetString("CAUTION0"), new string[] { m_TargetItem.ToString() });

                    // 処置テキスト
                    SetFormatText(m_HintText, GameString.GetString("HINT11"), new string[] { m_TargetItem.ToString() });

                    // 処置アイコン
                    index = m_UIAtlas.GetIndexByName("SHORTAGE_MONEY");
                    m_HintSprite.SetSprite(m_UIAtlas,index);

                    // 必要アイテム
                    m_RubyCount = itemList.Param[data["ItemId"]].Ruby;
                    m_RubyCountFont.SetText(m_RubyCount.ToString());
                    m_UseRubyButton.SetActive(true);
                    // This pulls the hint sprite forward in z so it draws in front of the hint
                    // text, which sits at -0.1 only after other layouts. Keep it in step with the
                    // hint text's z.
                    m_HintSprite.transform.SetLocalZ(-0.05f);
                } else {
                    Debug.LogError("Dialog Data is not found!!");
                }
                break;

            default:
                break;
        }
    }

    // OrderDialog専用の情報ウィンドウ
    private void SetOrderItemInnerDialog(Transform dialog, int itemId) {
        ItemListParam itemList = GameController.sInstance.m_ItemList;
        ItemList item = itemList.Param[itemId].ObjectName;
        switch (item) {
            case ItemList.EGG:
            case ItemList.HONEY:
            case ItemList.MILK:
            case ItemList.PORK:
                if (dialog.name == "ANIMAL") {
                    dialog.gameObject.SetActive(true);
                    foreach (Transform tf in dialog) {
                        exSprite image = tf.GetComponent<exSprite>();
                        if (image != null) {
                            int index = image.atlas.GetIndexByName("Item000");
                            // 小屋アイコンと名前
                            if (tf.name == "Animal") {
                                string animalName = string.Empty;
                                if (item == ItemList.EGG) {
                                    image.SetSprite(image.atlas, index + 29);
                                    tf.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString(ItemList.CHICKEN.ToString(), false);
                                    animalName = ItemList.CHICKEN.ToString();
                                } else if (item == ItemList.MILK) {
                                    image.SetSprite(image.atlas, index + 31);
                                    tf.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString(ItemList.COW.ToString(), false);
                                    animalName = ItemList.COW.ToString();
                                } else if (item == ItemList.HONEY) {
                                    image.SetSprite(image.atlas, index + 30);
                                    tf.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString(ItemList.BEE.ToString(), false);
                                    animalName = ItemList.BEE.ToString();
                                } else if (item == ItemList.PORK) {
                                    image.SetSprite(image.atlas, index + 32);
                                    tf.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString(ItemList.PIG.ToString(), false);
                                    animalName = ItemList.PIG.ToString();
                                }
                                SetCautionText(
                                    "<color='#fa4c65'>" +
                                    GameString.GetString(item.ToString()) +
                                    "</color>" +
                                    GameString.GetString("CAUTION11_1") +
                                    "<color='#fa4c65'>" +
                                    GameString.GetString(animalName) +
                                    "</color>" +
                                    GameString.GetString("CAUTION11_2")
                                    );
                            }
                        }
                    }
                }
                break;

            case ItemList.BANANA:
            case ItemList.APPLE:
            case ItemList.CACAO:
                if (dialog.name == "TREE") {
                    dialog.gameObject.SetActive(true);
                    foreach (Transform tf in dialog) {
                        exSprite image = tf.GetComponent<exSprite>();
                        if (image !=null) {
                            int index = image.atlas.GetIndexByName("Item000");
                            if(tf.name == "Tree")
                            {
                                string treeName = string.Empty;
                                if (item == ItemList.BANANA) {
                                    image.SetSprite(image.atlas, index + 10);
                                    tf.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString(ItemList.BANANATREE.ToString(), false);
                                    treeName = ItemList.BANANATREE.ToString();
                                } else if (item == ItemList.APPLE) {
                                    image.SetSprite(image.atlas, index + 11);
                                    tf.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString(ItemList.APPLETREE.ToString(), false);
                                    treeName = ItemList.APPLETREE.ToString();
                                } else if (item == ItemList.CACAO) {
                                    image.SetSprite(image.atlas, index + 12);
                                    tf.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString(ItemList.CACAOTREE.ToString(), false);
                                    treeName = ItemList.CACAOTREE.ToString();
                                }
                                SetCautionText(
                                    "<color='#fa4c65'>" +
                                    GameString.GetString(item.ToString()) +
                                    "</color>" +
                                    GameString.GetString("CAUTION11_1") +
                                    "<color='#fa4c65'>" +
                                    GameString.GetString(treeName) +
                                    "</color>" +
                                    GameString.GetString("CAUTION11_2")
                                    );
                            }
                        }
                    }
                }
                break;

            default:
                // 作物
                if ((int)itemList.Param[itemId].ShopType == (int)ShopType.SHOP) {
                    if (dialog.name == "CROPS") {
                        dialog.gameObject.SetActive(true);

						foreach (Transform tf in dialog) {
                            if (tf.name == "TargetItem") {
                                exSprite image = tf.GetComponent<exSprite>();
                                int index = image.atlas.GetIndexByName("Item000");
                                // Crop icons sit at "Item000" plus the item id, so crop ids must
                                // match their frame order in the atlas.
                                image.SetSprite(image.atlas, index + itemId);
                                tf.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString(item.ToString(), false);
                            }
                        }

                        SetCautionText(
                            "<color='#fa4c65'>" +
                            GameString.GetString(item.ToString()) +
                            "</color>" +
                            GameString.GetString("CAUTION10")
                            );
                    }
                }
                // 設備
                else if (itemList.Param[itemId].FacilityId > -1) {
                    if(dialog.name == "FOOD")
                    {
                        int facilityId = itemList.Param[itemId].FacilityId;

                        dialog.gameObject.SetActive(true);

                        foreach (Transform tf in dialog) {
                            exSprite image = tf.GetComponent<exSprite>();
                            if (tf.name == "Facility") {
                                // Facility sprites are laid out in the atlas in facility-id order,
                                // starting at "BAKERY". Id 1 is BAKERY itself and id 3 is two
                                // frames after it.
                                int index = image.atlas.GetIndexByName ("BAKERY");
                                index += (facilityId - 1);
                                image.SetSprite(image.atlas, index);
                                // This uses the same MAX_VEGE + facilityId - 1 mapping as in
                                // SetDialogType, so the name matches the facility icon.
                                string strItemName = itemList.Param[((int)item_param_info.Id.MAX_VEGE + facilityId-1)].ObjectName.ToString();
                                tf.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString(strItemName, false);
                                SetCautionText(
                                    "<color='#fa4c65'>" +
                                    GameString.GetString(item.ToString()) +
                                    "</color>" +
                                    GameString.GetString("CAUTION11_1") +
                                    "<color='#fa4c65'>" +
                                    GameString.GetString(strItemName) +
                                    "</color>" +
                                    GameString.GetString("CAUTION11_3")
                                    );
                            }
                        }
                    }
                }
                break;
        }
    }

    // 説明文
    private void SetCautionText(string text) {
        m_CautionText.SetText(text);
        switch (m_CautionText.GetTextLineCount())
        {
            case 0:
                m_CautionText.transform.localPosition = new Vector3(0, -140, -1);
                break;
            case 1:
                m_CautionText.transform.localPosition = new Vector3(0, -150, -1);
                break;
            case 2:
                m_CautionText.transform.localPosition = new Vector3(0, -140, -1);
                break;
            case 3:
                m_CautionText.transform.localPosition = new Vector3(0, -140, -1);
                break;
            default:
                break;
        }
    }

    // ヒント
    private void SetHintText(string text) {
        m_HintText.SetText(text);
    }

    /// <summary>
    /// 不足しているアイテムのヒント文章を作成します
    /// </summary>
    /// <param name="targetItem">不足しているアイテム</param>
    /// <param name="isFacilityHintText">工房設備向けのヒントかどうか</param>
    /// <returns></returns>
    private string GetShortageItemHintText(ItemList targetItem, bool isFacilityHintText = false) {
        ItemListParam itemList = GameController.sInstance.m_ItemList;

        switch (targetItem) {
            case ItemList.EGG:
                if (isFacilityHintText) {
                    return string.Format(GameString.GetString("HINT14"),
                        GameString.GetStringInSentence(targetItem.ToString()),
                        GameString.GetStringInSentence(ItemList.CHICKEN.ToString()));
                }
                // フィールドにニワトリがいるかどうか
                else if (GameController.GetFieldItemCount(ItemList.CHICKEN) > 0) {
                    return string.Format(GameString.GetString("HINT15"),
                        GameString.GetStringInSentence(ItemList.CHICKEN.ToString()),
                        GameString.GetStringInSentence(targetItem.ToString()));
                } else {
                    return string.Format(GameString.GetString("HINT2"),
                        GameString.GetStringInSentence(ItemList.CHICKEN.ToString()));
                }

            case ItemList.MILK:
                if (isFacilityHintText) {
                    return string.Format(GameString.GetString("HINT14"),
                        GameString.GetStringInSentence(targetItem.ToString()),
                        GameString.GetStringInSentence(ItemList.COW.ToString()));
                }
                // フィールドにウシがいるかどうか
                else if (GameController.GetFieldItemCount(ItemList.COW) > 0) {
                    return string.Format(GameString.GetString("HINT15"),
                        GameString.GetStringInSentence(ItemList.COW.ToString()),
                        GameString.GetStringInSentence(targetItem.ToString()));
                } else {
                    return string.Format(GameString.GetString("HINT2"),
                        GameString.GetStringInSentence(ItemList.COW.ToString()));
                }

            case ItemList.HONEY:
                if (isFacilityHintText) {
                    return string.Format(GameString.GetString("HINT14"),
                        GameString.GetStringInSentence(targetItem.ToString()),
                        GameString.GetStringInSentence(ItemList.BEE.ToString()));
                }
                // フィールドにミツバチがいるかどうか
                else if (GameController.GetFieldItemCount(ItemList.BEE) > 0) {
                    return string.Format(GameString.GetString("HINT15"),
                        GameString.GetStringInSentence(ItemList.BEE.ToString()),
                        GameString.GetStringInSentence(targetItem.ToString()));
                } else {
                    return string.Format(GameString.GetString("HINT2"),
                        GameString.GetStringInSentence(ItemList.BEE.ToString()));
                }

            case ItemList.PORK:
                if (isFacilityHintText) {
                    return string.Format(GameString.GetString("HINT14"),
                        GameString.GetStringInSentence(targetItem.ToString()),
                        GameString.GetStringInSentence(ItemList.PIG.ToString()));
                }
                // フィールドにブタがいるかどうか
                else if (GameController.GetFieldItemCount(ItemList.PIG) > 0) {
                    return string.Format(GameString.GetString("HINT15"),
                        GameString.GetStringInSentence(ItemList.PIG.ToString()),
                        GameString.GetStringInSentence(targetItem.ToString()));
                } else {
                    return string.Format(GameString.GetString("HINT2"),
                        GameString.GetStringInSentence(ItemList.PIG.ToString()));
                }

            case ItemList.BANANA:
                if (isFacilityHintText) {
                    return string.Format(GameString.GetString("HINT14"),
                        GameString.GetStringInSentence(targetItem.ToString()),
                        GameString.GetStringInSentence(ItemList.BANANATREE.ToString()));
                }
                // フィールドにバナナの木が植えてあるかどうか
                else if (GameController.GetFieldItemCount(targetItem) > 0) {
                    return string.Format(GameString.GetString("HINT15"),
                        GameString.GetStringInSentence(ItemList.BANANATREE.ToString()),
                        GameString.GetStringInSentence(targetItem.ToString()));
                } else {
                    return string.Format(GameString.GetString("HINT2"),
                        GameString.GetStringInSentence(ItemList.BANANATREE.ToString()));
                }

            case ItemList.APPLE:
                if (isFacilityHintText) {
                    return string.Format(GameString.GetString("HINT14"),
                        GameString.GetStringInSentence(targetItem.ToString()),
                        GameString.GetStringInSentence(ItemList.APPLETREE.ToString()));
                }
                // フィールドにリンゴの木が植えてあるかどうか
                else if (GameController.GetFieldItemCount(targetItem) > 0) {
                    return string.Format(GameString.GetString("HINT15"),
                        GameString.GetStringInSentence(ItemList.APPLETREE.ToString()),
                        GameString.GetStringInSentence(targetItem.ToString()));
                } else {
                    return string.Format(GameString.GetString("HINT2"),
                        GameString.GetStringInSentence(ItemList.APPLETREE.ToString()));
                }

            case ItemList.CACAO:
                if (isFacilityHintText) {
                    return string.Format(GameString.GetString("HINT14"),
                        GameString.GetStringInSentence(targetItem.ToString()),
                        GameString.GetStringInSentence(ItemList.CACAOTREE.ToString()));
                }
                // フィールドにカカオの木が植えてあるかどうか
                else if (GameController.GetFieldItemCount(targetItem) > 0) {
                    return string.Format(GameString.GetString("HINT15"),
                        GameString.GetStringInSentence(ItemList.CACAOTREE.ToString()),
                        GameString.GetStringInSentence(targetItem.ToString()));
                } else {
                    return string.Format(GameString.GetString("HINT2"),
                        GameString.GetStringInSentence(ItemList.CACAOTREE.ToString()));
                }

            default:
                // 足りないアイテムが作物の場合
                if ((int)itemList.Param[(int)targetItem].ShopType == (int)ShopType.SHOP) {
                    // 工房設備
                    if (isFacilityHintText) {
                        return string.Format(GameString.GetString("HINT13"),
                        GameString.GetStringInSentence(targetItem.ToString()));
                    }
                    return string.Format(GameString.GetString("HINT0"),
                        GameString.GetStringInSentence(targetItem.ToString()));
                }
                // 足りないアイテムが調理設備の場合
                else if (itemList.Param[(int)targetItem].FacilityId > -1) {
                    int facilityId = itemList.Param[(int)targetItem].FacilityId;
                    ItemList facilityItem = itemList.Param[((int)item_param_info.Id.MAX_VEGE + facilityId-1)].ObjectName;
                    return string.Format(GameString.GetString("HINT7"),
                        GameString.GetStringInSentence(targetItem.ToString()),
                        GameString.GetStringInSentence(facilityItem.ToString()));
                }
                // This returns null for items that are neither crops nor facility products, and
                // callers pass the result on as is.
                return null;
        }
    }
    // 情報ウィンドウの対象アイテムの表示
    private void SetTargetItem(bool visibility, ItemList item = ItemList.NONE, int count = 0) {
        if (!visibility) {
            m_TargetItemSprite.gameObject.SetActive(false);
        } else {

            // マイナス値の時はカウンターを表示しない
            if (count < 0) {
                m_TargetItemCounterBorder.gameObject.SetActive(false);
            }
            // カウンター表示
            else {
                // A count of 0 is still shown, in red. Only negative counts hide the badge.
                m_TargetItemCount.Color = Color.red;
                m_TargetItemCount.SetText(count.ToString());
                m_TargetItemCount.transform.parent.gameObject.SetActive(true);
                // The badge grows by 15 per digit from a base of 90. For example, a count of 120
                // gives 90 + 3 × 15 = 135.
                m_TargetItemCounterBorder.width = 90 + (count.ToString().Length * 15);
            }

            m_TargetItemSprite.SetSprite(item);
            m_TargetItemSprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// This overwrites items in place with localised words, keeping the raw key when there is no
    /// translation. The caller's array is changed.
    /// </summary>
    private void SetFormatText(TextMeshHelper font, string text, string[] items) {
        // langKey に対応した文字列があれば変換する
        for (int i = 0; i < items.Length; ++i) {
            string strConv = GameString.GetStringInSentence(items[i]);
            if (strConv != null) {
                items[i] = strConv;
            }
        }
        font.SetText(string.Format(text, items));
    }
}
