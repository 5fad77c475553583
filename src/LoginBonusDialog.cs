using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary> 
/// ログインボーナスダイアログコントローラー. 
///  
/// </summary>
public class LoginBonusDialog : PanelManager 
{
	#region static variable
	public const string HATENAIMG = "dialog_hatena";
	public const string RUBYIMG   = "Item400";
	public const string EXPIMG    = "ExpStar";
	public const string COINIMG   = "Item401";
	public const string AXIMG     = "Item403";
	public const string PICKELIMG = "Item404";
	public const string CATIMG    = "";
	public const string DECOIMG   = "";

	public const string CAT_WAIT = "waitflont"; // 待機アニメ.
	public const string CAT_RUN  = "runFlont";			// 走るアニメ.
	public const string CAT_GLAD = "glad";			// うれしいアニメ.

	/// <summary>
	/// 移動制限値.
	/// </summary>
	private const float SCROLLLIMIT    = -7500.0f;
	
	private const float SHEET1POSITION = 4550.0f;
	private const float SHEET2POSITION = 3500.0f;
	private const float SHEET3POSITION = 2550.0f;
	
	// 本棚の個数.
	private const int	POINTCOUNT = 30;

	// スプライトオブジェクトのポジション.
	private const float ITEM_SINGLE_X_POS = -310.0f;
	private const float ITEM_DOUBLE_X_POS = -340.0f;

	#endregion

	#region enum
	/// <summary>
	/// ダイアログのタイプ.
	/// </summary>
	public enum PageType : int
	{
		TOP = 0,	// トップ画面.
		POPUP,		// アイテムダイアログ
		NONE,
	}
	/// <summary>
	/// アイテムのタイプ.
	/// </summary>
	public enum ItemType : int
	{
		RUBYID = 1,	// ルビーID.
		EXPID,
		COINID,		// コインID.
		AXID,
		PICKELID,
		CATID,
	}
	#endregion

	// ページのタイプ.
	public PageType m_PageType;
	// ログインモデル
	public LoginBonusModel m_LoginBonusModel;
	// 猫オブジェクト.
	public GameObject m_CatObject;
	//　アイテム取得などメイン画像.
	public exAtlas m_MainAtlas;

	// 本棚シートギャラリーオブジェクト.
	public GameObject m_SheetObject;			
	// スクロールオブジェクト.
	public GameObject m_Scroller;
	// 閉じるボタン.
	public GameObject m_CloseButton;
	// 猫オブジェ.
	public GameObject m_Cat;
	// 星.
	public GameObject m_Star;
	// 星パーティクル.
	public Transform m_StarParticle;
	// アイテム情報
	public GameObject m_ItemDetailPopup;

	// スタート時のテキスト
	public TextMeshHelper m_StartText;
	
	// 星のコメント.
	public TextMeshHelper m_StarComment;
	
	// ダイアログ生成オブジェクト.
	List<GameObject> m_InstantiateObjects = new List<GameObject>();

	// タッチしていいか.
	bool m_TouchFlag = false;
	
	// 今日の本棚.
	GameObject m_TodayTarget = null;
	// 猫の表示状態.
	private string m_CatAnimName = string.Empty;
	
	#region UI Call Event
	
	/// <summary>
	/// ダイアログ起動後.
	/// </summary>
	protected override void StartOpen()
	{
		// ロケール.
		m_StartText.SetTextByKeyString ("LOGINBONUS_START",true);
		m_StarComment.SetTextByKeyString ("LOGINBONUS_COMMENT",true);
		// ダイアログを準備していない状態にしておく.
		m_CloseButton.SetActive( false );
		m_Scroller.SetActive( false );

		// 制限値設定.
		SetLimit(SCROLLLIMIT);
		// 本棚の情報を設定.
		SetDialog();

		EL_Singleton<SoundManager>.GetInstance ().Play 
			(SoundManager.JINGLE.DailyBonus);
	}
	/// <summary>
	/// 起動中
	/// </summary>
	protected override void Open()
	{

	}
	/// <summary>
	/// ダイアログ起動終了時.
	/// </summary>
	protected override void FinishOpen()
	{
		StartLoginAnimation();
	}
	/// <summary>
	/// ダイアログが表示されている時.
	/// </summary>
	protected override void Opened()
	{
		// Touch, inertia and limit checks stay off until ShowPresentDetail sets the flag, so the
		// player cannot scroll while the sheet is moving to today's box.
		if( m_TouchFlag )
		{
			CheckTouch();
			UpdateReverb();
			OverLimitCheck();
		}

		// An empty name only replays the current cat animation if it has stopped, so this call
		// keeps the cat looping every frame.
		SetCatAnim(string.Empty );
		// The star particle follows the sheet at 1/16 of its scroll, a parallax effect. For
		// example, a sheet x of -1600 puts the particle at 450 + 100 = 550.
		m_StarParticle.transform.localPosition = new Vector3(450- m_SheetObject.transform.localPosition.x /16.0f, 
		                                                           	0,  -1.5f );
	}
	/// <summary>
	/// ダイアログ閉じ始め.
	/// </summary>
	protected override void StartClose()
	{
	}
	/// <summary>
	/// ダイアログ閉じ中.
	/// </summary>
	protected override void Close()
	{
		
	}
	/// <summary>
	/// ダイアログ閉じ終わり.
	/// </summary>
	protected override void FinishClose()
	{
		// 終了したのでアイテム情報を取っておく.
		ItemType itemType = (ItemType)m_LoginBonusModel.itemList[m_LoginBonusModel.mark - 1].id;
		int itemCount = m_LoginBonusModel.itemList[m_LoginBonusModel.mark - 1].count;

		m_TouchFlag = false;
		m_CatAnimName = string.Empty;
		// リセット.
		m_SheetObject.transform.localPosition = Vector3.zero;
		// Scale zero hides the detail popup until its OpenDialog animation plays again.
		m_ItemDetailPopup.transform.localScale = new Vector3( 0, 0, 1.0f );
		// 生成オブジェクト破棄.
		foreach( GameObject obj in m_InstantiateObjects )
		{
			// Only boxes 3 to 30 are destroyed here. Bonus_1 and Bonus_2 stay as templates for the
			// next open.
			Destroy( obj );
		}
		TutorialLine.StopTutorial = false;
		// 後始末.
		gameObject.SetActive(false);
	}
	#endregion
	
	#region Button CallBack
	/// <summary>
	/// ボタンが押し込まれた.
	/// </summary>
	/// <param name='bm'>
	/// Bm.
	/// </param>
	public void ButtonPressed( ButtonManager iButton )
	{
	}
	/// <summary>
	/// ボタンが離された.
	/// 処理がかぶらないようにダイアログで継承.
	/// </summary>
	/// <param name='bm'>
	/// Bm.
	/// </param>
	public override void ButtonReleased( ButtonManager iButton )
	{
		switch( iButton.name )
		{
		case "BackButton": // 戻るボタン.
			BackButtonLogic();
			break;
		case "CloseButton": // 閉じるボタンボタン.
			UIController.CloseDialog( name );
			break;
		case "Stamp":
			LoginBonusPopupDialog dialog = UIController.GetDialog<LoginBonusPopupDialog>();
			dialog.m_LoginBonusModel = m_LoginBonusModel;

			// The day comes from the box's label text, so it must parse as an integer from 1 to
			// the list length.
			int index = int.Parse( iButton.transform.FindChild("StampNumberText").GetComponent<TextMesh>().text );
			ItemType itemType = (ItemType)m_LoginBonusModel.itemList[index-1].id;
			dialog.m_IconSpriteIndex = GetSpriteIndex( itemType );
			UIController.OpenDialog( "DialogLoginBonusPopup" );
			break;

		case "Star":
			ClosePresentDetail();
			break;
		default:
			break;
		}		

	}
	#endregion
	
	/// <summary>
	/// 本棚の情報を設定.
	/// </summary>
	private void SetDialog()
	{
		GameObject sample1 = m_SheetObject.transform.FindChild( "Bonus_1" ).gameObject;
		GameObject sample2 = m_SheetObject.transform.FindChild( "Bonus_2" ).gameObject;
		// Boxes 1 and 2 already exist in the scene and are cloned for days 3 to 30. Odd days copy
		// Bonus_1 and sit lower, at y -120; even days copy Bonus_2 at y -50.
		for( int num = 3; num <= POINTCOUNT; num ++ )
		{
			bool isOddDay = !( num % 2 == 0 );
			// 交互にオブジェクトを出す.
			GameObject obj = (GameObject)Instantiate( isOddDay ? sample1 : sample2 );
			obj.name = "Bonus_" + num;
			obj.transform.parent = m_SheetObject.transform;
			// 位置.
			obj.transform.localPosition = new Vector3( num * 280, ( isOddDay ) ? -120 : -50 ,-1.0f );
			obj.transform.localScale = Vector3.one;
			obj.transform.FindChild("Number").GetComponent<TextMeshHelper>().SetText( num.ToString() );
			if( num == POINTCOUNT )
			{
				// The last box has nothing after it, so its connecting border is hidden.
				obj.transform.FindChild("border").gameObject.SetActive( false );
			}

			m_InstantiateObjects.Add( obj );
		}
		// mark is the 1-based day to claim today and must match an existing box name.
		m_TodayTarget = m_SheetObject.transform.FindChild( "Bonus_" + m_LoginBonusModel.mark ).gameObject;
		
		// The cat starts at the previous day's box and later runs to today's box, so a box named
		// "Bonus_" + (mark - 1) must exist.
		Vector3 previousDayPos = m_SheetObject.transform.FindChild( "Bonus_" + ( m_LoginBonusModel.mark - 1) ).localPosition;
		m_Cat.transform.localPosition = previousDayPos + new Vector3(0, -70,-4.0f);
		SetPresentView();
	}
	/// <summary>
	///  プレゼントの表示を設定.
	/// </summary>
	private void SetPresentView()
	{
		// 親.
		var registerdParent = 
			from c in m_SheetObject.GetComponentsInChildren<Transform>()
				where c.name.Contains( "Bonus_" )
					select c;
		// Days before mark are drawn opened and empty. The mark day is closed, with its item
		// hidden at scale zero until OpenPresent. Later days show their item bobbing.
		for( int num = 1; num <= POINTCOUNT; num ++ )
		{
			Transform parent = m_SheetObject.transform.FindChild( "Bonus_" + num );
			// すでに取得しているもの.
			if( num < m_LoginBonusModel.mark )
			{
				foreach( Transform child in parent )
				{
					switch( child.name )
					{
					case  "GetItem":
						child.gameObject.SetActive( false );
						break;
					case  "Present":
						child.localPosition = new Vector3( 20, -30, -1 );
						Transform futa = child.FindChild( "Futa" );
						futa.localPosition = new Vector3( -50, -50, -0.1f );
						futa.localEulerAngles = new Vector3( 0, 0, 20 );
						break;
					default:
						break;
					}

				}
			}
			// 本日.
			else if( num == m_LoginBonusModel.mark )
			{
				ItemType itemType = (ItemType)m_LoginBonusModel.itemList[num-1].id;
				foreach( Transform child in parent )
				{
					switch( child.name )
					{
					case  "GetItem":
						SetPresentSprite( child.GetComponent<ItemIconSprite>(), itemType );
						child.localScale = Vector3.zero;
						child.gameObject.SetActive( true );
						int itemValue = m_LoginBonusModel.itemList[num-1].count;
						
						SetItemCountText(itemType,itemValue,child.FindChild("ItemCount").GetComponent<TextMeshHelper>());
						child.FindChild("BackLight").gameObject.SetActive( true );
						break;
					case  "Present":
						child.localPosition = new Vector3( 0, -30, -1 );
						Transform futa = child.FindChild( "Futa" );
						futa.localPosition = new Vector3( 0, 0, -0.1f);
						futa.localEulerAngles = Vector3.zero;
						break;
					default:
						break;
					}
				}
				// 詳細パネルにアイテムの情報を入れておく.
				foreach( Transform child in m_ItemDetailPopup.transform )
				{
					switch( child.name )
					{
					case "Item":
						child.GetComponent<exSprite>().color = Color.white;
						child.GetComponent<ItemIconSprite>().SetSprite(GetItemName( itemType ));
						int itemCount = m_LoginBonusModel.itemList[num-1].count;
						// Counts above 1 shift the icon further left, leaving room for the count
						// text.
						float itemXPosiion = itemCount > 1 ? ITEM_DOUBLE_X_POS : ITEM_SINGLE_X_POS;
						child.localPosition = new Vector3( itemXPosiion, 170, -1 );
						SetItemCountText(itemType,itemCount,child.FindChild("ItemCount").GetComponent<TextMeshHelper>());

						child.FindChild("ItemName").GetComponent<TextMeshHelper>().SetTextByKeyString( GetItemName(itemType).ToString(),true );
						break;
					}
				}
			}
			// まだ取得していない.
			else
			{
				foreach( Transform child in parent )
				{
					switch( child.name )
					{
					case  "GetItem":
						ItemType itemType = (ItemType)m_LoginBonusModel.itemList[num-1].id;
						SetPresentSprite( child.GetComponent<ItemIconSprite>(), itemType );
						int itemValue = m_LoginBonusModel.itemList[num-1].count;
						SetItemCountText(itemType,itemValue,child.FindChild("ItemCount").GetComponent<TextMeshHelper>());
						child.FindChild("BackLight").gameObject.SetActive( false );
						child.gameObject.SetActive( true );
						// A random start delay of 0 to 1 second keeps the future rewards from
						// bobbing in step.
						float time = UnityEngine.Random.value;
						iTween.MoveBy(child.gameObject, iTween.Hash("y", 10, "time", 2.0f, "delay", time,"easetype","easeInOutQuad","looptype","pingpong"));
						break;
					case  "Present":
						child.localPosition = new Vector3( 0, -30, -1 );
						Transform futa = child.FindChild( "Futa" );
						futa.localPosition = new Vector3( 0, 0, -0.1f );
						futa.localEulerAngles = Vector3.zero;
						break;
					default:
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// アイテムカウントのラべる.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="count">Count.</param>
	/// <param name="text">Text.</param>
	private void SetItemCountText( ItemType item, int count, TextMeshHelper text )
	{
		// Coins and rubies always show the bare amount. Other items show "xN" only for more than
		// one, and nothing for a single item.
		if( item == ItemType.COINID || item == ItemType.RUBYID )
		{
			text.SetText (count.ToString());
		}
		else if( count > 1 )
		{
			text.SetText ("x"+count );
		}
		else
		{
			text.SetText (string.Empty);
		}
	}


	/// <summary>
	/// 戻るボタンのロジック.
	/// </summary>
	private void BackButtonLogic()
	{
		switch( m_PageType )
		{
		// ヘルプ画面.
		case PageType.TOP:
			break;
		// 本棚シートを閉じた時.
		case PageType.POPUP:
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// スプライトを取得.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="itemType">Item type.</param>
	private void SetPresentSprite( ItemIconSprite sprite, ItemType itemType  )
	{
		if( itemType == ItemType.RUBYID )
		{
			sprite.SetSprite( ItemList.RUBY, new Vector2( 90, 90 ) );
		}
		else if( itemType == ItemType.COINID )
		{
			sprite.SetSprite( ItemList.COIN, new Vector2( 100, 100 ) );
		}
		else if( itemType == ItemType.AXID )
		{
			sprite.SetSprite( ItemList.AX, new Vector2( 150, 150 ) );
		}
		else if( itemType == ItemType.PICKELID )
		{
			sprite.SetSprite( ItemList.PICKAX, new Vector2( 150, 150 ) );
		}
		else
		{
			ItemListParam param = GameController.sInstance.m_ItemList;
			// IDs of 1000 and up refer to the item list, with ObjectId = id - 1000; for example,
			// 1023 looks up ObjectId 23. If nothing matches, the sprite is left as it was.
			if( (int)itemType >= 1000 )
			{
				// IDにあったアイテムを取得する.
				int itemId = (int)itemType - 1000;
				var query = 
					from c in param.Param
						where c.ObjectId == itemId
							select c.ObjectName;

				foreach( var item in query )
				{
					sprite.SetSprite( item, new Vector2( 180, 180 ) );
				}
			}

		}
	}
	/// <summary>
	/// 画像番号を取得.
	/// </summary>
	/// <returns>The G.</returns>
	/// <param name="itemType">Item type.</param>
	private int GetSpriteIndex( ItemType itemType )
	{
		if( itemType == ItemType.RUBYID )
		{
			return m_MainAtlas.GetIndexByName(RUBYIMG);
		}
		else if( itemType == ItemType.COINID )
		{
			return m_MainAtlas.GetIndexByName(COINIMG);
		}
		else if( itemType == ItemType.AXID )
		{
			return  m_MainAtlas.GetIndexByName(AXIMG);
		}
		else if( itemType == ItemType.PICKELID )
		{
			return m_MainAtlas.GetIndexByName(PICKELIMG);
		}
		else if( (int)itemType >= 1000 )
		{
			// IDにあったアイテムを取得する.
			int itemId = (int)itemType - 1000;

			// Atlas sprites for list items are named "Item" plus the ObjectId.
			string name = "Item"+itemId;
			return m_MainAtlas.GetIndexByName(name);
		}
		// -1 means no atlas entry applies to this type.
		return -1;
	}
	/// <summary>
	/// アイテムス名前を取得する.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="itemType">Item type.</param>
	private ItemList GetItemName( ItemType itemType  )
	{
		if( itemType == ItemType.RUBYID )
		{
			return ItemList.RUBY;
		}
		else if( itemType == ItemType.COINID )
		{
			return ItemList.COIN;
		}
		else if( itemType == ItemType.AXID )
		{
			return ItemList.AX;
		}
		else if( itemType == ItemType.PICKELID )
		{
			return ItemList.PICKAX;
		}
		else if( (int)itemType >= 1000 )
		{
			// IDにあったアイテムを取得する.
			ItemListParam param = GameController.sInstance.m_ItemList;
			int itemId = (int)itemType - 1000;
			var query = 
				from c in param.Param
					where c.ObjectId == itemId
						select c.ObjectName;
			
			foreach( var item in query )
			{
				// Only the first matching entry is used.
				return item;
			}
			
		}
		// NONE is returned when the type is unknown or no list entry matches.
		return ItemList.NONE;
	}
	
	/// <summary>
	/// 猫をかべる.
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="parent">Parent.</param>
	private void CreateCat( Vector3 pos, Transform parent )
	{
		GameObject cat = (GameObject)Instantiate( m_CatObject );
		cat.transform.parent = parent;
		cat.transform.localPosition = pos;
	}

	/// <summary>
	/// ログインアニメーションをスタートする.
	/// </summary>
	private void StartLoginAnimation()
	{
		// MoveBy is relative, so this only brings today's box to x 280 when the sheet starts from
		// x 0, as FinishClose leaves it. For example, day 10 at x 2800 gives a move of -2520.
		float posX  = -m_TodayTarget.transform.localPosition.x + 280;

		// 動的に止まる.
		iTween.MoveBy(m_SheetObject,  iTween.Hash("x", posX,"time", 1.0f,
		                                          "easetype", "easeInOutQuart",
		                                          "oncomplete", "MoveCat", "oncompletetarget", gameObject ));
	}
	/// <summary>
	/// 猫を動かす
	/// </summary>
	private void MoveCat()
	{
		SetCatAnim(CAT_RUN);
		// MoveTo works in world space, so today's box world position is used rather than its local
		// one.
		Vector3 pos = m_TodayTarget.transform.position + new Vector3(-80,-70,-5.0f);
		iTween.MoveTo( m_Cat, iTween.Hash("position", pos,"time", 1.0f,"easetype", "linear", "oncomplete", "OpenPresent","oncompletetarget", gameObject ));

	}

	/// <summary>
	/// プレゼントボックスの蓋が開く.
	/// </summary>
	private void OpenPresent()
	{
		SetCatAnim( CAT_WAIT );
		
		// Each step's delay is the sum of the earlier steps' times: shake 0.5 s, squash 0.3 s,
		// restore 0.2 s.
		float delayTime = 0.0f;
		float timer = 0.0f;
		// ボックスシェイク
		timer = 0.5f;

		iTween.ShakePosition( m_TodayTarget.transform.FindChild("Present").gameObject, 
		                     iTween.Hash("amount",new Vector3( 10,10, 0 ),
		            "time",timer, "delay", delayTime));
		
		delayTime += timer;
		//　開くボタン押し込みエフェクト
		timer = 0.3f;
		
		iTween.ScaleTo( m_TodayTarget.transform.FindChild("Present").gameObject, 
		                iTween.Hash("x",1.5f,"y", 0.5f,
		            "time",timer, "delay", delayTime));
		
		delayTime += timer;
		
		// 開いて戻ってくる.
		timer = 0.2f;
		
		iTween.ScaleTo( m_TodayTarget.transform.FindChild("Present").gameObject, 
		                iTween.Hash("x",1.0f,"y", 1.0f,
		            "time",timer, "delay", delayTime));
		
		delayTime += timer;
		
		// 蓋を移動.　放物線を描くように設定.
		Vector3 currentPos =  m_TodayTarget.transform.FindChild("Present/Futa").position;
		// The two path points make the lid rise 80 units, then fall 50 below its start, 40 to the
		// left.
		Vector3[] points = 
		{
			new Vector3(currentPos.x-20.0f, currentPos.y + 80.0f, currentPos.z),
			new Vector3(currentPos.x-40.0f, currentPos.y - 50.0f, currentPos.z)
		};
		
		timer = 0.3f;
		// The lid starts 0.1 s before the restore ends (at 0.9 s), so it lifts while the box is
		// still springing back.
		iTween.MoveTo( m_TodayTarget.transform.FindChild("Present/Futa").gameObject,
		              iTween.Hash("path",points, "time",timer, "delay", delayTime-0.1f,
		            "easetype", "linear"));
		
		iTween.RotateTo(m_TodayTarget.transform.FindChild("Present/Futa").gameObject,
		                iTween.Hash("z",15.0f, "time",timer, "delay", delayTime-0.1f, "easetype", "linear"));
		
		GameObject item = m_TodayTarget.transform.FindChild("GetItem").gameObject;
		//	プレゼントボックスからアイテム出現
		Vector3[] itemPoints = 
		{
			item.transform.position + new Vector3(0.0f,-100.0f, 0.0f),
			item.transform.position
		};
		
		iTween.MoveTo( item,
		              iTween.Hash("path",itemPoints, "time",timer, "delay", delayTime,
		            "easetype", "linear"));
		// サイズを設定した値に戻す.
		iTween.ScaleTo( item, iTween.Hash("scale", Vector3.one,"time", timer, "delay", delayTime,
		                                  "easetype","linear","oncomplete","ShowPresentDetail",
		                                  "oncompletetarget",gameObject));
		
		delayTime += timer;
	}
	/// <summary>
	/// アイテムの詳細を表示する.
	/// </summary>
	private void ShowPresentDetail()
	{
		SetCatAnim( CAT_GLAD );
		m_TouchFlag = true;
		m_Star.GetComponent<exSpriteAnimation>().Play("StarAnime");
		m_Star.GetComponent<Star>().EnabledTap = true;
		m_ItemDetailPopup.animation.Play("OpenDialog");
		m_CloseButton.SetActive( true );

		// 上下を動かす
		iTween.MoveBy(m_ItemDetailPopup, iTween.Hash("y", 10,
		                                             "time", 2.0f,
		                                             "easetype", "easeInOutQuad",
		                                             "looptype", "pingpong"));
	}
	
	/// <summary>
	/// アイテムの詳細を閉じる.
	/// </summary>
	private void ClosePresentDetail()
	{
		// The popup closes only when it is fully open at exactly scale one, so a tap during its
		// open animation is ignored.
		if (Vector3.Distance(m_ItemDetailPopup.transform.localScale, Vector3.one) == 0.0f )
		{
			m_ItemDetailPopup.animation.Play("CloseDialog");
		}
	}
	
	/// <summary>
	/// 猫のアニメーションを開始する.
	/// </summary>
	/// <param name="animName"></param>
	private void SetCatAnim( string animName = "" )
	{		
		exSpriteAnimation anim = m_Cat.GetComponent<exSpriteAnimation>();
		// A non-empty name always switches the animation. An empty name keeps the current one
		// playing, and falls back to the wait animation if none has been set.
		if( animName != string.Empty )
		{
			m_CatAnimName = animName;
		}
		else if (anim.IsPlaying (m_CatAnimName))
		{
			return;
		}
		else if (m_CatAnimName == string.Empty )
		{
			m_CatAnimName = CAT_WAIT;
		}
		
		anim.Play (m_CatAnimName);
		
	}
	/// <summary>
	/// プレイヤーにアイテムを追加.
	/// </summary>
	public void SetLoginBonusItem()
	{
		// Today's reward is the list entry at mark - 1, because mark is 1-based.
		ItemType itemType = (ItemType)m_LoginBonusModel.itemList[m_LoginBonusModel.mark - 1].id;
		int itemValue = m_LoginBonusModel.itemList[m_LoginBonusModel.mark - 1].count;
		// ルビー.
		if( itemType == ItemType.RUBYID )
		{
		}
		// コイン.
		else if( itemType == ItemType.COINID )
		{
			PlayerController.AddMoney( itemValue , false);
			PlayerController.AddDummyMoney( itemValue );
		}
		// オノ.
		else if( itemType == ItemType.AXID )
		{
			PlayerController.AddItemCount( ItemList.AX, itemValue );
		}
		// ツルハシ.
		else if( itemType == ItemType.PICKELID )
		{
			PlayerController.AddItemCount( ItemList.PICKAX, itemValue );
		}
		// アイテム用ショップ.
		else if( (int)itemType >= 1000 )
		{
			// IDにあったアイテムを取得する.
			ItemListParam param = GameController.sInstance.m_ItemList;
			int itemId = (int)itemType - 1000;
			var query = 
			from c in param.Param
				where c.ObjectId == itemId
					select c.ObjectName;

			foreach( var item in query )
			{
				// List items are added one at a time, count times, to both the box list and the
				// shop's pending count.
				for( int cout=0; cout< itemValue; cout++ )
				{
					PlayerController.AddBoxItemList( item, 1 );

					ShopLevelController.AddYetCountItem( item, 1 );
				}
				// Only the first entry matching the ID is granted.
				break;
			}
		}
	}
}
