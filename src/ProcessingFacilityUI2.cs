/*
 * Drives a Unity popup for a processing facility: a menu of producible items, a recipe panel for
 * the selected item, and a row of reservation frames with a countdown gauge. OpenUI binds a
 * ProcessingFacilityManager, lays out unlocked menu buttons and calls SetReserveSpace, after which
 * button callbacks route taps to SetTargetItem, StartMakeItem or the ruby dialogs. Update
 * refreshes the gauge through SetTimer while the manager has queued waits. m_TargetItem, set by
 * SetTargetItem, is read by StartMakeItem and CloseUI, so an item should be selected before
 * cooking. CloseUI tears the popup down and hides it, and SetUIState records the state that other
 * code reads through GetUIState.
 */
using UnityEngine;
using System.Collections.Generic;
public class ProcessingFacilityUI2 : MonoBehaviour 
{
	public enum UIState {
		NONE = -1,
		STARTOPEN,
		OPEN,
		OPENED,
		TURNBOARD,
		TURNEND,
		CLOSE,
	}
	
	public enum FacilityUIBoardState {
		NONE = -1,
		FRONT,
		BACK,
	}
	
	//--------------UI内部状態-------------
	private UIState m_UIState;
	private FacilityUIBoardState m_UIBoardState = FacilityUIBoardState.FRONT;
	private float m_TurnDeltaTime = 0.0f;
	private bool m_TurnAnimFlag = false;
	private float m_CloseDelayDeltaTime = 0.0f;
	/// <summary>
	/// Compared against m_CloseDelayDeltaTime, which CloseUIDelay() raises by 0.1 per call, so
	/// about fifty calls pass before the state becomes CLOSE.
	/// </summary>
	private float m_CloseDelayEndTime = 5.0f;//強制自動クローズ待ち時間

	// 注文中のアイコン背景の色
	private Color[] bgColors = new Color[]{
		new Color(1, 146.0f/255, 141.0f/255, 1),
		new Color(1, 200.0f/255, 61.0f/255, 1),
		new Color(96.0f/255, 204.0f/255, 1, 1),
		new Color(222.0f/255, 1, 96.0f/255, 1),
		new Color(237.0f/255, 184.0f/255, 1, 1),
		
		new Color(1, 146.0f/255, 141.0f/255, 1),
		new Color(1, 200.0f/255, 61.0f/255, 1),
		new Color(96.0f/255, 204.0f/255, 1, 1),
	};
	
	
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance; ButtonReleased passes its
	/// gameObject to the ruby dialog.
	/// </summary>
	public static ProcessingFacilityUI2 sInstance; // インスタンス
	public FacilityReserveAnimation m_ReserveAnimation = null; // アニメーション
	public exSpriteBorder 	m_BgWaku;		// 背景
	public exSpriteBorder 	m_BgBase;		// 背景
	public exSprite 		m_BgTile;		// タイル
	public exSprite			m_ArrowSprite;	// 下矢印
	public GameObject		m_FrontPage;	// 表紙
	
	// リスト
	public GameObject[] m_MenuItemButton = null; // メニュー
	/// <summary>
	/// Remembers the highlighted menu button so SetTargetItem can unselect it and detect a second
	/// tap on the same button; CloseUI resets it to null.
	/// </summary>
	private GameObject m_SelectButton = null; // 選択中メニュー

	// 注文情報	
	public GameObject	m_GoodsInfromation	= null; // 注文情報
	public TextMeshHelper	m_TargetName		= null; // 商品名
	public TextMeshHelper	m_TargetTime		= null; // 待ち時間
	public ItemIconSprite[]	m_Material			= null; // 素材
	public GameObject		m_UseItemUISprite	= null; // 使用する素材
	public TextMeshHelper 	m_CookButtonText	= null; // 作るボタンテキスト
	
	// 注文枠
	public GameObject[]	m_ReserveFrameList		= null;	// 予約マス
	public exSprite[]	m_ReserveItemList		= null;	// 予約アイテム
	public exSpriteBorder	m_ReserveGrowMeter		= null;	// ゲージ
	public TextMeshHelper	m_ReserveGrowTimerFont	= null;	// 経過時間
	public GameObject	m_ReserveShortTimeBtn	= null;	// スピードアップ
	public TextMeshHelper	m_ReserveShortTimeRubyFont = null;	// ルビーの数字
	public GameObject	m_ReserveEffect		= null;	// エフェクト
	public GameObject	m_ReserveAddSpace		= null;	// 拡張マス
	public TextMeshHelper	m_ReserveAddSpaceRubyFont	= null;	// ルビーの数字
	public GameObject	m_ReserveTopLine		= null;	// 上線
	public GameObject	m_ReserveBottomLine		= null; // 下線

	public ProcessingFacilityManager	m_FacilityManager	= null; // 施設データ
	public ItemList	m_TargetItem; // 選択されている商品
	private int[]				m_NeedItemCount		= new int[4]; // 必要数
	private List<GameObject> 	m_UseItemObjList	= new List<GameObject>(); // 使用アイテムリスト
	private int 				m_ReserveAddSpaceRubyCount = 0; // 拡張に必要なルビーの数
	private int 				m_ReserveShortTimeRubyCount = 0; // 時間短縮に必要なルビーの数
	
	/// <summary>
	/// While true, TurnUI skips its flip animation and goes straight to TURNEND.
	/// </summary>
	private bool debug_flag = true;
	
	// 触れられた時
	public void ButtonPressed(ButtonManager iButton)
	{
		// メニューオブジェクトと押されたオブジェクトを比較
		for (int i = 0; i < m_MenuItemButton.Length; i++) {
			// メニューのオブジェクトと同じだったらクリックした装飾を表示
			if (iButton.name == m_MenuItemButton[i].name) {
				// The menu button index doubles as the index into m_ItemMenuList, so both lists
				// must stay in the same order.
				SetTargetItem(m_FacilityManager.m_ItemMenuList[i], i);
				TutorialController.OnTapPopupItem(iButton.name);
				break;
			}
		}
		
		switch(iButton.name) {
		case "CookButton":
			CookButtonAnimationManager.sInstance.StopAnimate();
			break;
		default:
			break;
		}
	}
	
	// はなれた時
	public void ButtonMoved(ButtonManager iButton)
	{
		switch(iButton.name) {
		case "CookButton":
			CookButtonAnimationManager.sInstance.StartAnimate();
			break;
		default:
			break;
		}
	}
	
	// 離した時
	public void ButtonReleased(ButtonManager iButton)
	{
		switch(iButton.name) {
		case "CloseButton":
			OnEscape();
			break;
		case "AddSpace":
			UIController.OpenUseRubyDialog(m_ReserveAddSpaceRubyCount, sInstance.gameObject,"extend",0);
			break;
		case "ShortTimeBtn":
			UIController.OpenUseRubyDialog(m_ReserveShortTimeRubyCount, sInstance.gameObject,"skiptime",0);
			break;
		case "ReturnButton":
			if (m_UIState == UIState.OPEN) {
				// シャッターを閉める
				// 単語欄
				foreach (Transform sort in ShutterParentManager.sInstance.m_SortFrames) {
					sort.gameObject.SetActive(false);
				}
				ShutterNormalManager.sInstance.SetInnerShutter(null); // 内部シャッター
			}
			TutorialController.OnTapButton(Tutorial.ButtonType.FACILITY_RETURN);
		break;
		case "CookButton":
			// 予約枠が空いていなかったら閉じる
			if (m_FacilityManager.GetCompletionItemCount() == m_FacilityManager.m_CompletionItem.Length) {
				CloseUI();
			}
			else {
				StartMakeItem();
				
				// おすそわけ対応（OnTapButton(Tutorial.ButtonType.FACILITY_COOK) より前に処理しないとボタン挙動できなくなる）
				CookButtonAnimationManager.sInstance.StartAnimate();
			}
			break;
		}
	}
	
	//-------------ライフサイクル-------------
	void Awake()
	{
		sInstance = this;
	}
	
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Skipped when nothing is queued, so the gauge and timer text keep their last values.
		if (m_FacilityManager.m_WaitTimeList.Count > 0) {
			SetTimer();
		}		
		
		// ESCで強制終了
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnEscape();
		}
	}
	
	//-----------エディットモード-------------
	public void OpenUI(ProcessingFacilityManager facility)
	{
		// Kept for the whole session; every later handler and SetTimer dereference it, so OpenUI
		// must run before Update does any work.
		m_FacilityManager = facility;
	
		ItemListParam ilist = GameController.sInstance.m_ItemList;
		m_BgWaku.scale = Vector2.one;
		m_BgBase.scale = new Vector2(2.0f, 2.0f);
		m_BgTile.scale = new Vector2(12.0f, 8.0f);
		
		//-----------レストランのランクによって表示非表示
		bool lockFlag = false;
		// Counts visible buttons: every item the player level unlocks, plus at most one locked
		// item; it selects the layout below.
		int count = 0;
		for (int i=0; i<m_MenuItemButton.Length; i++) {
			if (i<m_FacilityManager.m_ItemMenuList.Count) {
				ItemList item = m_FacilityManager.m_ItemMenuList[i];
				if (PlayerController.GetLevel() >= ilist.Param[(int)item].UnLockLevel) {
					m_MenuItemButton[i].SetActive(true);
					m_MenuItemButton[i].GetComponent<BoxCollider>().enabled = true;
					m_MenuItemButton[i].GetComponent<exSpriteBorder>().color = Color.white;
					foreach(Transform obj in m_MenuItemButton[i].transform) {
						switch(obj.name) {
							case "Item": {
								exSprite spr = obj.GetComponent<exSprite>();
								int baseindex = spr.atlas.GetIndexByName("Item000");
								spr.SetSprite(spr.atlas, baseindex+(int)item);
								spr.color = Color.white;

							}
							break;								
							case "Key": obj.gameObject.SetActive(false); break;									
						}
					}
					m_MenuItemButton[i].transform.FindChild("Key").gameObject.SetActive(false);
					count++;
				}
				// 次のアイテムの解放アイテムに鍵をかける
				else if (!lockFlag) {
					lockFlag = true;
					m_MenuItemButton[i].SetActive(true);
					m_MenuItemButton[i].GetComponent<BoxCollider>().enabled = false;
					m_MenuItemButton[i].GetComponent<exSpriteBorder>().color = Color.gray;
					foreach(Transform obj in m_MenuItemButton[i].transform) {
						switch(obj.name) {
							case "Item": {
								exSprite spr = obj.GetComponent<exSprite>();
								int baseindex = spr.atlas.GetIndexByName("Item000");
								spr.SetSprite(spr.atlas, baseindex+(int)item);
								spr.color = Color.gray;
							}
							break;								
							case "Key": {
								obj.gameObject.SetActive(true);
								TextMeshHelper lvtext = obj.FindChild("Star/Level").GetComponent<TextMeshHelper>();
								int level = ilist.Param[(int)item].UnLockLevel;
								lvtext.SetText(level.ToString());
							}
							break;
						}
					}
					count++;
				}
				else {
					m_MenuItemButton[i].SetActive(false);
					m_MenuItemButton[i].GetComponent<BoxCollider>().enabled = false;
				}
			}
			else {
				m_MenuItemButton[i].SetActive(false);
				m_MenuItemButton[i].GetComponent<BoxCollider>().enabled = false;
			}
		}
		
		//-----------メニューの場所配置決め-------------
		//初期化
		Vector2 defaultScale = new Vector2(1.5f, 1.5f);
		Vector3 defaultPos = new Vector3(-25f, 52f, -2f);
		Vector3 defaultStarPos = new Vector3(57f, -95f, -1f);
		Vector3[] menuPos = new Vector3[] {
			new Vector3(-200f, 300f, 0f),
			new Vector3( -70f, 300f, 0f),
			new Vector3(  60f, 300f, 0f),
			new Vector3( 190f, 300f, 0f),
			new Vector3(-200f, 130f, 0f),
			new Vector3( -70f, 130f, 0f),
			new Vector3(  60f, 130f, 0f),
			new Vector3( 190f, 130f, 0f),
		};
		
		// Two or three buttons use one row of larger buttons (scale 2), four use one row at scale
		// 1.5, and any other count keeps the default two rows of four; for count 3 the buttons sit
		// at x −175, 0 and 175.
		switch(count) {
			case 2:			defaultPos = new Vector3(-40f, 80f, -2f);
							defaultStarPos = new Vector3(80f, -140f, -1f);
							defaultScale = new Vector2(2.0f, 2.0f);
							menuPos[0] = new Vector3(-125f, 215f, 0f);
							menuPos[1] = new Vector3( 125f, 215f, 0f);
							break;
			case 3:			defaultPos = new Vector3(-40f, 80f, -2f);
							defaultStarPos = new Vector3(80f, -140f, -1f);
							defaultScale = new Vector2(2.0f, 2.0f);
							menuPos[0] = new Vector3(-175f, 215f, 0f);
							menuPos[1] = new Vector3(   0f, 215f, 0f);
							menuPos[2] = new Vector3( 175f, 215f, 0f);
							break;
			case 4:			defaultScale = new Vector2(1.5f, 1.5f);
							menuPos[0] = new Vector3(-200f, 215f, 0f);
							menuPos[1] = new Vector3( -70f, 215f, 0f);
							menuPos[2] = new Vector3(  60f, 215f, 0f);
							menuPos[3] = new Vector3( 190f, 215f, 0f);
							break;
			default:
			break;
		}
		
		//-----------リストに合わせて位置変更-------------
		for (int i=0; i<count; i++) {
			m_MenuItemButton[i].transform.localPosition = menuPos[i];
			m_MenuItemButton[i].transform.localScale = Vector3.one;
			m_MenuItemButton[i].transform.localEulerAngles = Vector3.zero;
			m_MenuItemButton[i].GetComponent<exSpriteBorder>().scale = defaultScale;
			// 現在の位置をデフォルト位置のセットとする
			m_MenuItemButton[i].GetComponent<FacilityButton>().SetDefaultPos(m_MenuItemButton[i].transform);
			
			foreach(Transform obj in m_MenuItemButton[i].transform) {
				switch(obj.name) {
					case "Bg": {
						exSpriteBorder bg = obj.GetComponent<exSpriteBorder>();
						bg.scale = defaultScale;
						// When a locked button was shown, the last laid-out slot gets a grey
						// background instead of its bgColors entry.
						if (i == count - 1 && lockFlag) {
							bg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
						}
						else {
							bg.color = bgColors[i];
						}
					}
					break;								
					case "Item":{
						exSprite sp = obj.GetComponent<exSprite>();
						sp.scale = defaultScale;
					}
					break;								
					case "Key": {
						obj.localPosition = defaultPos;
						obj.FindChild("Star").localPosition = defaultStarPos;
					}
					break;
				}
			}
		}
		
		SetReserveSpace(m_FacilityManager.GetWaitItemList());
		// 作成アニメーション表示
		m_ReserveAnimation.StartOpen();
		
		gameObject.SetActive(true);
		
	}
	
	
	// 予約欄表示
	public void SetReserveSpace(List<ItemList> items)
	{
		// The button reads as reserve when something is already queued, otherwise as cook.
		m_CookButtonText.SetTextByKeyString((items.Count > 0)?"FACILITY_BUTTON_RESERVE":"FACILITY_BUTTON_COOK", true);

		// 予約欄設定
		if(m_FacilityManager == null) {
			return;
		}
		// Number of unlocked reservation frames; frames below this index are shown, and the frame
		// at this index hosts the extension button.
		int facility = m_FacilityManager.GetFacilityCount();
		m_ReserveAddSpace.SetActive(true);
		
		// Under five frames only one row is used, so the bottom line is hidden and the top line
		// moves down.
		if(facility < 5) {
			m_ReserveBottomLine.SetActive(false);
			m_ReserveTopLine.transform.localPosition = new Vector3(55f, 5f, 0f);
		} else {
			m_ReserveBottomLine.SetActive(true);
			m_ReserveTopLine.transform.localPosition = new Vector3(55f, 81f, 0f);
			// With every frame unlocked there is no next frame to extend, and the loop below never
			// reaches the i == facility branch.
			if(facility == m_ReserveFrameList.Length) {
				m_ReserveAddSpace.SetActive(false);
			}
		}
		
		// 拡張部分
		for(int i=0; i<m_ReserveFrameList.Length; i++) {
			if(i < facility) {
				m_ReserveFrameList[i].SetActive(true);
			}
			else if( i == facility ) {

				// 親を拡張用のオブジェクトに
				m_ReserveAddSpace.transform.parent = m_ReserveFrameList[i].transform;
				m_ReserveAddSpace.transform.localPosition = new Vector3(0f,35f,-3f);
				// Cost of unlocking the next frame: with 3 frames open the extension costs 5, with
				// 6 open it costs 100; anything past 9 also costs 999.
				switch(facility)
				{
					case 1: m_ReserveAddSpaceRubyCount = 2; break;
					case 2: m_ReserveAddSpaceRubyCount = 3; break;
					case 3: m_ReserveAddSpaceRubyCount = 5; break;
					case 4: m_ReserveAddSpaceRubyCount = 20; break;
					case 5: m_ReserveAddSpaceRubyCount = 50; break;
					case 6: m_ReserveAddSpaceRubyCount = 100; break;
					case 7: m_ReserveAddSpaceRubyCount = 150; break;
					case 8: m_ReserveAddSpaceRubyCount = 200; break;
					case 9: m_ReserveAddSpaceRubyCount = 999; break;
					default: m_ReserveAddSpaceRubyCount = 999; break;
				}
				m_ReserveAddSpaceRubyFont.SetText(m_ReserveAddSpaceRubyCount.ToString());
				// Costs of three digits get a wider label background: 110 instead of 90.
				m_ReserveAddSpaceRubyFont.transform.parent.GetComponent<exSpriteBorder>().width = (m_ReserveAddSpaceRubyCount < 100 ? 90 : 110);
				m_ReserveAddSpace.GetComponent<BoxCollider>().enabled = true;
				m_ReserveFrameList[i].SetActive(true);
			}
			else {
				m_ReserveFrameList[i].SetActive(false);
			}


		}
		
		// ゲージ部分
		if (items.Count == 0) {
			m_ReserveShortTimeBtn.SetActive(false);
			m_ReserveGrowMeter.transform.parent.gameObject.SetActive (false);
		} else {
			m_ReserveShortTimeBtn.SetActive(true);
			m_ReserveGrowMeter.transform.parent.gameObject.SetActive (true);
		}
		
		// アイテムの更新
		exAtlas atlas = m_ReserveItemList[0].atlas;
		int itemBaseIndex = atlas.GetIndexByName("Item000");
		for(int i=0; i<m_ReserveFrameList.Length; i++) {
			// NONE entries in the list are treated like empty slots and hide their sprite.
			if(items.Count > i && items[i] != ItemList.NONE) {
				m_ReserveItemList[i].SetSprite(atlas, itemBaseIndex + (int)items[i]);
				// The first queued item is drawn higher than the rest (y 70 against 35).
				m_ReserveItemList[i].transform.localPosition = (i == 0) ? (new Vector3(0f, 70f, -2f)) : (new Vector3(0f, 35f, -2f));
				m_ReserveItemList[i].gameObject.SetActive(true);
			}
			else {
				m_ReserveItemList[i].gameObject.SetActive(false);
			}
		}
	}
	
	//商品をタッチした時アイテムの情報描画
	public void SetTargetItem(ItemList item, int num)
	{
		//ターゲット設定
		m_TargetItem = item;
		
		ItemListParam ilist = GameController.sInstance.m_ItemList;
		
		//リスト初期化
		m_NeedItemCount = new int[4];
			
		// ボタン解除
		if (m_SelectButton != null) {
			// Unselects the old button before deciding anything, so a second tap on the same
			// button also passes through this step.
			m_SelectButton.GetComponent<FacilityButton>().ButtonUnSelect();
		}
		
		// 再度押された場合
		if (m_SelectButton != null && m_SelectButton == m_MenuItemButton[num]) {
			// 選択中解除
			m_MenuItemButton[num].GetComponent<FacilityButton>().ButtonUnSelect();
			
			// 注文情報削除
			m_GoodsInfromation.animation.Play("CloseDialog");
			
			// 使っているフレームを閉じる - 
			foreach (Transform sort in ShutterParentManager.sInstance.m_SortFrames) {
				sort.gameObject.SetActive(false);
			}
			ShutterNormalManager.sInstance.SetInnerShutter(null); // 解除

			// 選択中解除
			m_SelectButton = null;
		}
		// 新しいアイテムの場合
		else {
			// 選択ボタンのオブジェクトに代入
			m_MenuItemButton[num].GetComponent<FacilityButton>().ButtonSelect();
			m_SelectButton = m_MenuItemButton[num];

			//名前設定
			m_TargetName.SetTextByKeyString(m_TargetItem.ToString(), true);

			// テキストの大きさを変える
			float charSize = m_TargetName.GetComponent<TextMesh>().characterSize;
			// Names longer than eight characters are drawn with character size 7.
			if (m_TargetName.GetComponent<TextMesh>().text.Length > 8) {
				m_TargetName.GetComponent<TextMesh>().characterSize = 7f;

			} else {
				m_TargetName.GetComponent<TextMesh>().characterSize = charSize;
			}


			//時間設定
			m_TargetTime.SetText(ConvertTimer((int)ilist.Param[(int)m_TargetItem].WaitTime, true));
			
			//素材表示
			int count = 0;
			// Maps each recipe material to its required count for the shutter; Dictionary.Add
			// throws if two recipe slots name the same material.
			Dictionary<ItemList, int> ngDic = new Dictionary<ItemList, int>();
			// Walks the four fixed recipe slots; unused slots hold NONE and their icon is hidden.
			for(int i=0; i<4; i++) {
				ItemList mat = (i == 0) ? ilist.Param[(int)m_TargetItem].Material_0 :
									((i == 1) ? ilist.Param[(int)m_TargetItem].Material_1 :
										((i == 2) ? ilist.Param[(int)m_TargetItem].Material_2 : 
											ilist.Param[(int)m_TargetItem].Material_3));
				int val = (i == 0) ? ilist.Param[(int)m_TargetItem].MaterialCount_0 :
									((i == 1) ? ilist.Param[(int)m_TargetItem].MaterialCount_1 :
										((i == 2) ? ilist.Param[(int)m_TargetItem].MaterialCount_2 : 
											ilist.Param[(int)m_TargetItem].MaterialCount_3));		
				
				if(mat != ItemList.NONE) {
					foreach (Transform obj in m_Material[i].transform) {
						switch (obj.name) {
						case "Number":
							obj.GetComponent<TextMeshHelper>().SetText(val.ToString());
							break;
						default:
							break;
						}
					}
					++count;
					ngDic.Add(mat, val);
					m_NeedItemCount[i] = val;
					m_Material[i].SetSprite(mat);
					m_Material[i].gameObject.SetActive(true);
				}
				else {
					m_NeedItemCount[i] = 0;
					m_Material[i].gameObject.SetActive(false);
				}
			}
			
			
			// シャッターを閉める
			// 単語欄
			ShutterParentManager.sInstance.AutoOpen(false, ShutterParentManager.ShutterType.NORMAL, ngDic);
			
			// 用語情報を閉じて開く演出を追加する必要はないかもしれない（UI上のデザインの問題）
			OpenGoodsInformation();
		}
	}
	
	
	// 注文情報オープン
	void OpenGoodsInformation()
	{
		// 表示する
		if (Vector3.Distance(m_GoodsInfromation.transform.localScale, Vector3.one) > 0) {
			m_GoodsInfromation.animation.Play("OpenDialog");
		}
	}
	
	//作成開始ボタン処理
	public void StartMakeItem()
	{
		ItemListParam ilist = GameController.sInstance.m_ItemList;

		// Collects only the shortfall per material: a recipe needing 3 of a material when the
		// player has 1 records 2.
		Dictionary<ItemList, int> ngDic = new Dictionary<ItemList, int>();
		for(int i=0; i<4; i++) {
			ItemList mat = (i == 0) ? ilist.Param[(int)m_TargetItem].Material_0 :
								((i == 1) ? ilist.Param[(int)m_TargetItem].Material_1 :
									((i == 2) ? ilist.Param[(int)m_TargetItem].Material_2 : 
										ilist.Param[(int)m_TargetItem].Material_3));
			int val = (i == 0) ? ilist.Param[(int)m_TargetItem].MaterialCount_0 :
								((i == 1) ? ilist.Param[(int)m_TargetItem].MaterialCount_1 :
									((i == 2) ? ilist.Param[(int)m_TargetItem].MaterialCount_2 : 
										ilist.Param[(int)m_TargetItem].MaterialCount_3));				
			
			if (mat != ItemList.NONE   &&   PlayerController.GetItemCount(mat) < val) {
				ngDic.Add(mat, val - PlayerController.GetItemCount(mat));
			}
		}
		
		// 予約枠に空きがあったら
		if (m_FacilityManager.GetFacilityCount() > m_FacilityManager.m_WaitTimeList.Count) {
			bool alreadyWorking = false;
			alreadyWorking = CatController.IsAlreadyWorking(m_FacilityManager.gameObject);

			// 猫が空いていたら作れる
			if(PlayerController.GetFreeCatCount() > 0 || alreadyWorking == true) {
				
				if(ngDic.Count == 0) {
					// 作れる
					if(m_FacilityManager.SetItem((int)m_TargetItem)) {
						TouchController.sInstance.GoCat(m_FacilityManager.name);
						
						//予約枠演出
		 				List<ItemList> inItems = m_FacilityManager.GetWaitItemList();
						GameObject obj = (GameObject)Instantiate(m_ReserveEffect);
						// The effect goes on the frame of the newest queued entry; with two
						// entries queued that is frame 1.
						obj.transform.parent = m_ReserveFrameList[inItems.Count-1].transform;
						obj.transform.localPosition = new Vector3(0f,35f,-1f);
						// Only the first entry gets the plain crop animation; later entries use
						// the child variant.
						string animeName = (inItems.Count == 1) ? "ReserveCropAnimation" : "ReserveCropChildAnimation";
						m_ReserveItemList[inItems.Count-1].animation.Play(animeName);
					}
					TutorialController.OnTapButton(Tutorial.ButtonType.FACILITY_COOK);
				}
				// アイテムが足らない
				else {
					// Flattens the shortage map into numbered keys Item_n and ShortageCountItem_n,
					// both using the same n for each material, for the caution dialog.
					Dictionary<string,int> d = new Dictionary<string, int>();
					int cnt = 0;
					foreach(ItemList key in ngDic.Keys) {
						d.Add("Item_" + cnt.ToString(), (int)key);
						d.Add("ShortageCountItem_" + cnt.ToString(), ngDic[key]);
						cnt++;
					}
					UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_FACILITY_ITEM, d);
				}
			}
			// 猫が足らない→エラーを表示する
			else if (PlayerController.GetFreeCatCount() < 1 && alreadyWorking == false) {
				// Offers buying a cat when the shop line has one and the shop's cat count exceeds
				// the player's total; otherwise the player is told to wait.
				if (PlayerController.CheckShopLineItem(ItemList.NYANKO) && 
				    UIController.GetDialog<ShopDialog>().NyankoCount () > PlayerController.GetAllCatCount ()) {
				UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_BUY);
			} else {
				UIController.OpenCautionDialog(CautionDialog.CautionType.EMPTY_CATS_WAIT);
				}
			}

		} else {
			// Reaching here means every unlocked frame is busy; isFullExtend is 1 only when no
			// further frame can be unlocked.
			SetUIState(UIState.CLOSE);
			Dictionary<string,int> d = new Dictionary<string, int>();
			d.Add ("FacilityId", m_FacilityManager.m_ProcessingFacilityId);
    		d.Add ("isFullExtend", (m_ReserveFrameList.Length == m_FacilityManager.GetFacilityCount())?1:0);
			UIController.OpenCautionDialog(CautionDialog.CautionType.FULL_FACILITY, d);
		}
		
		
	}

	//タイマー設定
	private void SetTimer()
	{
		// Remaining seconds of the current job: with a wait of 100 and 25 elapsed it is 75, shown
		// as 01:15 with the meter at 0.25 width.
		float timeNow = m_FacilityManager.m_WaitTime - m_FacilityManager.m_DeltaTime;
		m_ReserveGrowTimerFont.SetText(ConvertTimer((int)timeNow));
		m_ReserveGrowMeter.scale = new Vector2(1.0f - timeNow / m_FacilityManager.m_WaitTime, 1.0f);
		
		//時間短縮ルビー取得
		m_ReserveShortTimeRubyCount = GameController.getShortageRubyCount((long)timeNow);
		m_ReserveShortTimeRubyFont.SetText(m_ReserveShortTimeRubyCount.ToString());
	}
	
	//裏返す
	public void TurnUI()	{
	
		if(debug_flag) {
			SetUIState(UIState.TURNEND);
			return;
		}
		
		// Meant to be called repeatedly: the value climbs by 0.2 per call, then falls by 0.2 per
		// call once it reaches 1.0; when it returns to 0 the flag resets and the state becomes
		// TURNEND.
		m_TurnDeltaTime += (m_TurnAnimFlag)?(-0.2f):(0.2f);
		// Lerp clamps at 1.0, so the board's width shrinks to zero and then grows back as the
		// value climbs and then falls.
		m_BgWaku.scale = Vector2.Lerp(Vector2.one, new Vector2(0.0f, 1.0f), m_TurnDeltaTime);
		m_BgBase.scale = Vector2.Lerp(new Vector2(2.0f, 2.0f), new Vector2(0.0f, 2.0f), m_TurnDeltaTime);
		m_BgTile.scale = Vector2.Lerp(new Vector2(15.0f, 7.5f), new Vector2(0.0f, 7.5f), m_TurnDeltaTime);
		m_ArrowSprite.scale = Vector2.Lerp(Vector2.one, new Vector2(0.0f, 1.0f), m_TurnDeltaTime);
		if(m_TurnDeltaTime >= 1.0f && m_TurnAnimFlag == false) {
			m_TurnAnimFlag = true;
		}
		else if(m_TurnDeltaTime <= 0.0f && m_TurnAnimFlag == true) {
			m_TurnDeltaTime = 0.0f;
			m_TurnAnimFlag = false;
			SetUIState(UIState.TURNEND);
		}
	}
	
	//UIを閉じる
	public void CloseUI()	{
		
		// シャッターを閉める
		foreach(Transform sort in ShutterParentManager.sInstance.m_SortFrames) {
			sort.gameObject.SetActive(false);
		}
		
		ItemListParam ilist = GameController.sInstance.m_ItemList;
		for(int i=0; i<4; i++) {
			ItemList mat = (i == 0) ? ilist.Param[(int)m_TargetItem].Material_0 :
								((i == 1) ? ilist.Param[(int)m_TargetItem].Material_1 :
									((i == 2) ? ilist.Param[(int)m_TargetItem].Material_2 : 
										ilist.Param[(int)m_TargetItem].Material_3));
		}
		
		// 使用アイテム削除
		foreach(GameObject obj in m_UseItemObjList) {
			 // Destroys every object in m_UseItemObjList, then clears the list so it does not keep
			 // references to destroyed objects.
			 Destroy(obj);
		}
		m_UseItemObjList.Clear();
		
		m_CloseDelayDeltaTime = 0.0f;
		m_SelectButton = null;
		
		m_ReserveAnimation.Close();
		
		// Collapsing the panel here is what lets OpenGoodsInformation play its open animation on
		// the next selection.
		m_GoodsInfromation.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		// Deactivating the GameObject also stops Update, so the timer and Escape handling pause
		// until OpenUI reactivates it.
		gameObject.SetActive(false);
		
		UIController.CloseShutter(true);

		TutorialController.OnPopUpClose(Tutorial.PopupType.FACILITY);
	}
	
	//UIを指定時間経過してから閉じる-
	public void CloseUIDelay() {
		// The step is fixed per call rather than per second, so the real delay depends on how
		// often this is called.
		m_CloseDelayDeltaTime += 0.1f;
		if(m_CloseDelayDeltaTime >= m_CloseDelayEndTime) {
			SetUIState(UIState.CLOSE);
		}
	}
	
	//指定時間後CLOSE
	public void CloseUIDelay(float delay) {
		m_CloseDelayDeltaTime += 0.1f;
		if(m_CloseDelayDeltaTime >= delay) {
			SetUIState(UIState.CLOSE);
		}
	}
	
	//UIの状態を変更
	public void SetUIState(UIState state)
	{
		// Entering TURNBOARD hides the front page; entering CLOSE hides the material frames; every
		// state is stored regardless.
		if(state == UIState.TURNBOARD) {
			m_FrontPage.SetActive(false);
		}
		else if(state == UIState.CLOSE) {
			foreach(Transform sort in ShutterParentManager.sInstance.m_SortFrames) {
				sort.gameObject.SetActive(false);
			}
		}
		m_UIState = state;
	}
	public UIState GetUIState() {
		return m_UIState;
	}
	public FacilityUIBoardState GetUIBoardState() {
		return m_UIBoardState;
	}
	
	//予約マスを拡張する
	public void AddSpace()
	{
		m_FacilityManager.AddFacilityCount();
		// Redrawing after the count grows shows the new frame and moves the extension button to
		// the next index with its new cost.
		SetReserveSpace(m_FacilityManager.GetWaitItemList());
	}
	
	//短縮フラグ設定
	public void SkipTime()
	{
		m_FacilityManager.SetShortTimeFlag();
	}

	/// <summary>
	/// Splits seconds into hours, minutes and seconds; 3725 gives 1, 2 and 5, shown as 01:02:05,
	/// while 65 gives 01:05 because the hour field is dropped when zero.
	/// </summary>
	private string ConvertTimer(int time, bool languageFlag = false)
	{
		int hour = time / 3600;
		int min = (time - hour * 3600) / 60;
		int sec = time - (hour * 3600) - (min * 60);
		
		//時間文字列を作る
		string dstStr = string.Empty;
		
		// 用語から取得して設定
		if(languageFlag) {
			if(hour > 0)	dstStr = dstStr + hour.ToString() + GameString.GetString("HOUR");
			if(min > 0)		dstStr = dstStr + min.ToString() + GetMinutesType(min);
			if(sec > 0)		dstStr = dstStr + sec.ToString() + GameString.GetString("SECOND");
		}
		else {
			if(hour > 0)	dstStr = dstStr + ZeroCheck(hour) + ":";
							dstStr = dstStr + ZeroCheck(min) + ":";
							dstStr += ZeroCheck(sec);
		}
		
		return dstStr;
	}
	
	//-----10未満は先頭に0を付ける-------
	private string ZeroCheck(int num)
	{
		if(num < 10) {
			return "0" + num.ToString();
		}
		else {
			return num.ToString();
		}
	}
	
	/// <summary>
	/// Chooses the minute word by the last digit of the count: 27 ends in 7 and takes MINUTES1, 13
	/// takes MINUTES2.
	/// </summary>
	private string GetMinutesType(int m)
	{
		int num = m - (m / 10) * 10;
		if( num == 2 || num == 5 || num == 7 || num == 9 ) {
			return GameString.GetString("MINUTES1");//language防止
		}
		return GameString.GetString("MINUTES2");//language防止
	}

	public void OnEscape()
	{
		// Closing is ignored while some panel is current, so Escape and the close button only act
		// when no panel is open.
		if(PanelManager.m_CurrentPanel == null) {
			TutorialController.OnTapButton(Tutorial.ButtonType.FACILITY_CLOSE);
			CloseUI();
		}
	}
}
