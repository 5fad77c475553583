using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UseRubyDialog : PanelManager {
	public TextMeshHelper m_DescriptionFont;
	public TextMeshHelper m_CountFont;
	public Transform m_TextRubyIcon;
	public TextMeshHelper m_CoinCountText;

	public exSprite m_UISprite;
	public exAtlas	m_UIAtlas;
	public exAtlas	m_MainAtlas;

	public Transform m_MoneyCounter;
	public Transform m_RubyCounter;

	private Vector3 m_MoneyCounterDefPos;
	private Vector3 m_RubyCounterDefPos;

	/// <summary>
	/// Guards against a double tap on OK sending more than one ruby request; ResetDoubleTouch
	/// clears it.
	/// </summary>
	private bool m_IsPushOkButton;

	public GameObject				m_GrowMeter;
	public List<ItemList>			m_TargetItemList;
	public exSpriteBorder			m_Meter;
	public TextMeshHelper			m_Timer;
	public exSprite					m_GrowItemSprite;

	private string					m_DescriptionKeyString = "USE_RUBY_TEXT_0";
	private int						m_RubyCount;
	private bool					m_GrowMeterFlag;

	public UseRubyType				m_UseRubyType;

	public GameObject				m_ShortageItemSprites;

	private int	m_AddCoinCount;

	// スキップ用フラグ
    public bool						m_FinishTimerFlag;

    // 各施設管理
    public FieldManager				Field	=	null;
	public AnimalManager			Animal	=	null;
	public TreeManager 				Tree	=	null;
	public ProcessingFacilityManager 	 Facility	=	null;
	public ProcessingFacilityUI2		 FacilityUI	=	null;
	public OrderLineMenu			 OrderLineMenu = null;
	public OrderUserItem             OrderUserItem = null;
	public ExtendFieldManager        ExtendField   = null;



    protected override void StartOpen() 
	{
        m_FinishTimerFlag = false;
        // Brings the money and ruby counters in front of the dialog, 3 units nearer than it;
        // FinishClose sends them back to -10.
        UIController.ForwardMoneyAndRuby(base.transform.position.z - 3);
	}

	protected override void Open() 
	{
		Bounds bounds = m_DescriptionFont.renderer.bounds;
		// Pins the ruby icon to the text's lower-left corner; FinishOpen repeats it once the open
		// animation has placed the text.
		m_TextRubyIcon.position = bounds.min;
	}

	protected override void FinishOpen() 
	{
		Bounds bounds = m_DescriptionFont.renderer.bounds;
		m_TextRubyIcon.position = bounds.min;

		m_IsPushOkButton = false;
	}

	protected override void Opened() 
	{
		CheckTouch();

		if( m_GrowMeterFlag )
		{
			SetTimer();
		}
	}

	protected override void StartClose() 
	{
	}

	protected override void Close() 
	{
	}

	protected override void FinishClose() 
	{
		// Clears every manager reference so a later SetTimer or UseRubyResult cannot act on the
		// target of an earlier opening.
		ResetAllManager();        
        UIController.ForwardMoneyAndRuby(-10.0f);
        m_GrowMeterFlag = false;
        m_FinishTimerFlag = false;
	}

	public override void ButtonReleased( ButtonManager iButton )
	{
		switch( iButton.name )
		{
		case "ButtonOK":
			if(!m_IsPushOkButton)
			{
				m_IsPushOkButton = true;

				// A ruby count of 0 or NONE type sends no request, yet the tutorial hook below
				// still runs.
				if(m_UseRubyType != UseRubyType.NONE && m_RubyCount > 0)
				{
					WebRequest.sInstance.CheckRuby(m_UseRubyType.ToString(), m_RubyCount.ToString(), ItemList.NONE);
				}
				
				// チュートリアル：ダイアログのOKボタンの押下時に処理を行う
				TutorialController.OnPushOkRubyDialog();
			}
			break;
			
		case "CloseButton":
                UIController.CloseDialog( this.name );
			break;
		}
	}
	
	public void ResetDoubleTouch()
	{
		m_IsPushOkButton = false;
	}

	/// <summary>
	/// Sets up the dialog for tools and coin purchases, which have no manager object and no timer.
	/// </summary>
	public void SetDialog( int count, string type, int coin_count = 0)
	{
		m_FinishTimerFlag = false;
		
		m_TargetItemList.Clear();
		ResetAllManager();

		m_RubyCount = count;
		m_CountFont.SetText( m_RubyCount.ToString() );

		m_CoinCountText.gameObject.SetActive(false);
		m_UISprite.scale = new Vector2(2.5f,2.5f);
		m_UISprite.transform.localPosition = new Vector3(0,0,-3);

		switch (type)
		{
			case "ShortageAx":
				m_DescriptionKeyString = "USE_RUBY_TEXT_5";
				m_TargetItemList.Add(ItemList.AX);
				
				m_UseRubyType = UseRubyType.shortage_tools;
				m_GrowMeterFlag = false;
				
				m_GrowMeter.SetActive( false );
				m_UISprite.gameObject.SetActive(true);
				m_ShortageItemSprites.SetActive(false);
				
				// Item sprites are laid out in the atlas in ItemList order, starting at "Item000".
				m_UISprite.SetSprite( m_MainAtlas, m_MainAtlas.GetIndexByName("Item000") + (int)m_TargetItemList[0], false );
				
				break;
			
			case "ShortagePickAx":
				m_DescriptionKeyString = "USE_RUBY_TEXT_5";
				m_TargetItemList.Add(ItemList.PICKAX);
				
				m_UseRubyType = UseRubyType.shortage_tools;
				m_GrowMeterFlag = false;
				
				m_GrowMeter.SetActive( false );
				m_UISprite.gameObject.SetActive(true);
				m_ShortageItemSprites.SetActive(false);
				
				m_UISprite.SetSprite( m_MainAtlas, m_MainAtlas.GetIndexByName("Item000") + (int)m_TargetItemList[0], false );
				
				break;
				
			case "BuyCoin":
				m_DescriptionKeyString = "USE_RUBY_TEXT_6";
				m_TargetItemList.Add(ItemList.COIN);
				
				m_UseRubyType = UseRubyType.buy_money;
				m_GrowMeterFlag = false;
				
				m_GrowMeter.SetActive( false );
				m_UISprite.gameObject.SetActive(true);
				m_ShortageItemSprites.SetActive(false);
				m_CoinCountText.gameObject.SetActive(true);
				m_CoinCountText.SetText(coin_count.ToString() + " "+GameString.GetString("COIN_COUNT", false, true));

				m_UISprite.SetSprite( m_MainAtlas, m_MainAtlas.GetIndexByName("Item000") + (int)m_TargetItemList[0], false );
				m_UISprite.scale = new Vector2(2,2);
				m_UISprite.transform.localPosition = new Vector3(-200,0,-3);

				Debug.Log("coin_count:"+coin_count);
				m_AddCoinCount = coin_count;
				
				break;

		}

		// Only the TEXT_5 format takes a second argument, the item's name, so it is the only one
		// given two.
		if(m_DescriptionKeyString == "USE_RUBY_TEXT_5")
		{
			m_DescriptionFont.SetText(string.Format( GameString.GetString( m_DescriptionKeyString ), m_RubyCount.ToString(), GameString.GetStringInSentence( m_TargetItemList[0].ToString() ) ));
		}else{
			m_DescriptionFont.SetText(string.Format( GameString.GetString( m_DescriptionKeyString ), m_RubyCount.ToString()));
		}
	}

	/// <summary>
	/// Sets up the dialog from the components on mngObj; checks run in order, so where several
	/// match, the last sets the key and type while earlier items stay in the list.
	/// </summary>
	public void SetDialog( int count, GameObject mngObj, string type )
	{
		m_FinishTimerFlag = false;
		
		m_TargetItemList.Clear();
		ResetAllManager();

		m_CoinCountText.gameObject.SetActive(false);
        m_UISprite.scale = new Vector2(2.5f, 2.5f);
        m_UISprite.transform.localPosition = new Vector3(0, 0, -3);

		string 	spriteName	=	string.Empty;
		exAtlas	atlas		=	m_UIAtlas;

		// 各施設の管理を消して代わりに対応したデータを代入する
		FieldManager field = mngObj.GetComponent < FieldManager >();
		if( field != null )
		{
			this.Field  = field;
			m_DescriptionKeyString = "USE_RUBY_TEXT_0";
			m_TargetItemList.Add( this.Field.m_GrowItem );
			m_UseRubyType = UseRubyType.skiptime_crops;
		}

		AnimalManager animal = mngObj.GetComponent < AnimalManager >();
		if( animal != null )
		{
			this.Animal = animal;
			m_DescriptionKeyString = "USE_RUBY_TEXT_0";
			m_TargetItemList.Add( (ItemList)this.Animal.m_GrowItem );
			m_UseRubyType = UseRubyType.skiptime_animal;
		}

		TreeManager tree = mngObj.GetComponent < TreeManager >();
		if( tree != null )
		{
			this.Tree = tree;
			m_DescriptionKeyString = "USE_RUBY_TEXT_0";
			m_TargetItemList.Add( (ItemList)this.Tree.m_GrowItem );
			m_UseRubyType = UseRubyType.skiptime_fruit;
		}

		ProcessingFacilityManager facility = mngObj.GetComponent < ProcessingFacilityManager >();
		if( facility != null )
		{
			this.Facility = facility;
			m_DescriptionKeyString = "USE_RUBY_TEXT_0";
			// Buildings keep an id into the item table, so their item comes from that table's
			// ObjectName.
			m_TargetItemList.Add( GameController.sInstance.m_ItemList.Param[this.Facility.FacilityItemListId].ObjectName );
			m_UseRubyType = UseRubyType.skiptime_building;
		}

		ProcessingFacilityUI2 facilityUI = mngObj.GetComponent < ProcessingFacilityUI2 >();
		if( facilityUI != null )
		{
			this.FacilityUI  = facilityUI;

			if( type == "skiptime")
			{
				m_DescriptionKeyString = "USE_RUBY_TEXT_0";
				// Only the first waiting item is shown and used for the sprite.
				m_TargetItemList.Add( this.FacilityUI.m_FacilityManager.GetWaitItemList()[0] );
				m_UseRubyType = UseRubyType.skiptime_goods;
			}
			else if(type == "extend")
			{
				spriteName  = "FULL_FACILITY";
				m_DescriptionKeyString = "USE_RUBY_TEXT_1";
				m_UseRubyType = UseRubyType.extend_facilitybox;
			}
			else if(type== "shortage")
			{
				spriteName  = "box";
				m_DescriptionKeyString = "USE_RUBY_TEXT_4";
				m_UseRubyType = UseRubyType.shortage_material;

				ItemListParam param = GameController.sInstance.m_ItemList;
				// Exactly four material slots are filled, in order; unused ones are NONE and their
				// icons get hidden below.
				m_TargetItemList.Add( param.Param[(int)this.FacilityUI.m_TargetItem].Material_0 );
				m_TargetItemList.Add( param.Param[(int)this.FacilityUI.m_TargetItem].Material_1 );
				m_TargetItemList.Add( param.Param[(int)this.FacilityUI.m_TargetItem].Material_2 );
				m_TargetItemList.Add( param.Param[(int)this.FacilityUI.m_TargetItem].Material_3 );

				IEnumerable<ItemIconSprite> to_sprites =  m_ShortageItemSprites.GetComponentsInChildren< ItemIconSprite >(true)
					.Where(c => c.name=="ItemSprite");
				int j=0;
				// Assumes no more than four "ItemSprite" children, as index j reads the four-slot
				// list.
				foreach(ItemIconSprite sprite in to_sprites)
				{
					if(m_TargetItemList[j] != ItemList.NONE)
					{
						sprite.gameObject.SetActive(true);
						sprite.SetSprite(m_TargetItemList[j]);
					}
					else
					{
						sprite.gameObject.SetActive(false);
					}
					j++;
				}
			}
		}

		OrderLineMenu orderLineMenu = mngObj.GetComponent < OrderLineMenu >();
		if( orderLineMenu != null )
		{
			this.OrderLineMenu  = orderLineMenu;
			spriteName  = "kago";
			m_DescriptionKeyString = "USE_RUBY_TEXT_2";
			m_UseRubyType = UseRubyType.skiptime_visitor;
		}

		OrderUserItem orderUserItem = mngObj.GetComponent < OrderUserItem >();
		if( orderUserItem != null )
		{
			this.OrderUserItem  = orderUserItem;
			m_DescriptionKeyString = "USE_RUBY_TEXT_5";
			m_TargetItemList.Add( this.OrderUserItem.m_Item );
			m_UseRubyType = UseRubyType.shortage_orderitem;
			
			IEnumerable<ItemIconSprite> to_sprites =  m_ShortageItemSprites.GetComponentsInChildren< ItemIconSprite >(true)
				.Where(c => c.name=="ItemSprite");
			foreach(ItemIconSprite sprite in to_sprites)
			{
				sprite.gameObject.SetActive(true);
				sprite.SetSprite(m_TargetItemList[0]);
			}

		}

		ExtendFieldManager extendField = mngObj.GetComponent < ExtendFieldManager >();
		if( extendField != null )
		{
			this.ExtendField  = extendField;
			spriteName  = "kanban";
			atlas = m_MainAtlas;
			m_DescriptionKeyString = "USE_RUBY_TEXT_3";
			m_UseRubyType = UseRubyType.skiptime_extendfield;
		}

		m_RubyCount = count;
		m_CountFont.SetText( m_RubyCount.ToString() );

		if( type == "skiptime" )
		{
			m_GrowMeterFlag = true;

			m_GrowMeter.SetActive( true );
			m_UISprite.gameObject.SetActive(false);
			m_ShortageItemSprites.SetActive(false);

			// Facilities named by sprite use their own atlas; crops and the rest fall back to the
			// item sprite by id.
			if( spriteName != string.Empty )
			{	
				int spriteNumber = atlas.GetIndexByName( spriteName );
				UIController.sInstance.SetSpriteAutoScale( m_GrowItemSprite, spriteNumber, 75.0f, atlas );
			}
			else
			{
				int spriteNumber = m_MainAtlas.GetIndexByName("Item000") + (int)m_TargetItemList[0];
				UIController.sInstance.SetSpriteAutoScale( m_GrowItemSprite, spriteNumber, 75.0f, m_MainAtlas );
			}

			// Fills in the timer now so the first frame shows no stale value.
			SetTimer();
		}
		else if(type == "extend")
		{
			m_GrowMeterFlag = false;

			m_GrowMeter.SetActive( false );
			m_UISprite.gameObject.SetActive(true);
			m_ShortageItemSprites.SetActive(false);

			m_UISprite.SetSprite( m_UIAtlas, m_UIAtlas.GetIndexByName( spriteName ), false );
		}
		else if(type == "shortage")
		{
			m_GrowMeterFlag = false;

			m_GrowMeter.SetActive( false );
			m_UISprite.gameObject.SetActive(false);
			m_ShortageItemSprites.SetActive(true);
		}
		else
		{
			m_GrowMeterFlag = false;

			m_GrowMeter.SetActive( false );
			m_UISprite.gameObject.SetActive(false);
			m_ShortageItemSprites.SetActive(false);
		}
		
		if(m_DescriptionKeyString == "USE_RUBY_TEXT_5")
		{
			m_DescriptionFont.SetText(string.Format( GameString.GetString( m_DescriptionKeyString ), m_RubyCount.ToString(), GameString.GetStringInSentence( m_TargetItemList[0].ToString() ) ) );
		}else{
			m_DescriptionFont.SetText(string.Format( GameString.GetString( m_DescriptionKeyString ), m_RubyCount.ToString()) ) ;
		}
	}

	/// <summary>
	/// Updates the remaining time and meter for the one target that is set, and closes the dialog
	/// once that wait is over.
	/// </summary>
	private void SetTimer()
	{
		int second = 0;
		if( Field != null )
		{
			second = (int)(GrowMeter.sInstans.Farm.m_GrowTime - GrowMeter.sInstans.Farm.m_FixedTime);
			// A negative remainder means the wait ended while the dialog was open.
			if( second < 0 )
			{
                UIController.CloseDialog( this.name );
				return;
			}

			m_Timer.SetText( GameController.sInstance.ConvertTimer( second ) );

			float diff = GrowMeter.sInstans.Farm.m_FixedTime / GrowMeter.sInstans.Farm.m_GrowTime;

			// The meter's width is the elapsed share: 30 of 120 seconds gives 0.25.
			m_Meter.scale = new Vector2( diff, 1.0f );
		}
		else if( Animal != null )
		{
			second = (int)(GrowMeter.sInstans.Animal.GrowTime - GrowMeter.sInstans.Animal.m_FixedTime);
			// These kinds close on m_FinishTimerFlag instead of a negative remainder.
			if (m_FinishTimerFlag)
            {
                UIController.CloseDialog( this.name );
                return;
            }

            m_Timer.SetText( GameController.sInstance.ConvertTimer( second ) );

			float diff = GrowMeter.sInstans.Animal.m_FixedTime / GrowMeter.sInstans.Animal.GrowTime;
			
			m_Meter.scale = new Vector2( diff, 1.0f );
		}
		else if( Tree != null )
		{
			second = (int)(GrowMeter.sInstans.Tree.m_GrowTime - GrowMeter.sInstans.Tree.m_FixedTime);
			if (m_FinishTimerFlag)
			{
				UIController.CloseDialog( this.name );
				return;
			}
			
			m_Timer.SetText( GameController.sInstance.ConvertTimer( second ) );
			
			float diff = GrowMeter.sInstans.Tree.m_FixedTime / GrowMeter.sInstans.Tree.m_GrowTime;
			
			m_Meter.scale = new Vector2( diff, 1.0f );
		}
		else if( FacilityUI != null )
		{
			second 		= (int)FacilityUI.m_FacilityManager.m_WaitTime - (int)FacilityUI.m_FacilityManager.m_DeltaTime;
			if (m_FinishTimerFlag)
			{
				UIController.CloseDialog( this.name );
				return;
			}

			m_Timer.SetText( GameController.sInstance.ConvertTimer( second ) );

			float diff = FacilityUI.m_FacilityManager.m_DeltaTime / FacilityUI.m_FacilityManager.m_WaitTime;
			
			m_Meter.scale = new Vector2( diff, 1.0f );
		}
		else if( Facility != null )
		{
			second = (int)(GrowMeter.sInstans.Facility.m_BuildingTime - GrowMeter.sInstans.Facility.m_BuildingFixedTime);
			if( second < 0 )
			{
				UIController.CloseDialog( this.name );
				return;
			}
			
			m_Timer.SetText( GameController.sInstance.ConvertTimer( second ) );

			float diff = GrowMeter.sInstans.Facility.m_BuildingFixedTime / GrowMeter.sInstans.Facility.m_BuildingTime;
			
			m_Meter.scale = new Vector2( diff, 1.0f );
		}
		else if( OrderLineMenu != null )
		{
			second = (int)OrderLineMenu.GetDiffTime();
			if( second < 0 )
			{
				UIController.CloseDialog( this.name );
				return;
			}

			m_Timer.SetText( GameController.sInstance.ConvertTimer( second ) );

			// Elapsed share from the time left: 300 wait with 60 left gives 0.8.
			float diff = ((float)OrderLineMenu.m_RevisitWaitTime - OrderLineMenu.GetDiffTime() ) / OrderLineMenu.m_RevisitWaitTime;
			
			m_Meter.scale = new Vector2( diff, 1.0f );
		}else if (ExtendField != null)
        {
            second = ExtendField.GetDiffTime();
            if (second < 0)
            {
                UIController.CloseDialog( this.name );
                return;
            }

            m_Timer.SetText( GameController.sInstance.ConvertTimer( second ) );

			float diff = ((float)ExtendField.GetExtendTime() - (float)second) / ExtendField.GetExtendTime();
			
			m_Meter.scale = new Vector2( diff, 1.0f );
        }

		//ルビー購入警告を消すために追加
		int tmp_rubycount = GameController.getShortageRubyCount(second);
		// Only lowers the price, never raises it, as time runs down and the ruby cost drops with
		// it.
		if(m_RubyCount > tmp_rubycount){
			m_RubyCount = tmp_rubycount;
			// This resets the description with one argument; the two-argument TEXT_5 form is not
			// used here.
			m_DescriptionFont.SetText(string.Format( GameString.GetString( m_DescriptionKeyString ), m_RubyCount.ToString()));
			m_CountFont.SetText( m_RubyCount.ToString() );
			
			Bounds bounds = m_DescriptionFont.renderer.bounds;
			// The text width may have changed, so the icon is pinned again.
			m_TextRubyIcon.position = bounds.min;
		}
		
	}

	/// <summary>
	/// Applies the paid effect to the chosen target, then closes the dialog.
	/// </summary>
	public void UseRubyResult()
	{
		switch( m_UseRubyType )
		{
			case UseRubyType.skiptime_crops:
			{
				if( Field != null )
				{
					Field.SkipTime();

				}
				break;
			}
			case UseRubyType.skiptime_animal:
			{
				if( Animal != null )
				{
					Animal.SkipTime();
				}
				break;
			}
			case UseRubyType.skiptime_fruit:
			{
				if( Tree != null )
				{
					Tree.SkipTime();
				}
				break;
			}
			case UseRubyType.skiptime_goods:
			{
				if( FacilityUI != null )
				{
					FacilityUI.SkipTime();
				}
				break;
			}
			case UseRubyType.skiptime_building:
			{
				if( Facility != null )
				{
					Facility.SkipTime();
				}
				break;
			}
			case UseRubyType.extend_facilitybox:
			{
				if( FacilityUI != null )
				{
					FacilityUI.AddSpace();
				}
				break;
			}
			case UseRubyType.skiptime_visitor:
			{
				if( OrderLineMenu != null )
				{
					OrderLineMenu.SkipTime();
				}
				break;
			}
			case UseRubyType.skiptime_extendfield:
			{
				if( ExtendField != null )
					ExtendField.SkipTime();
				break;
			}
			case UseRubyType.shortage_orderitem:
			{
				if( OrderUserItem != null )
				{
					OrderUserItem.AddShortageItem();
				}
				break;
			}
			case UseRubyType.shortage_tools:
			{
				PlayerController.AddItemCount( m_TargetItemList[0], 1 );

				break;
			}
			case UseRubyType.buy_money:
			{
				// The same amount goes to both AddDummyMoney and AddMoney, with opposite flags.
				PlayerController.AddDummyMoney( m_AddCoinCount, true );
				PlayerController.AddMoney( m_AddCoinCount, false );
				// ログ出力
				if (m_AddCoinCount != 0) {
					LogController.I.SendCoinLogData(0, m_AddCoinCount, "CoinShop");					
				}
				break;
			}
			case UseRubyType.shortage_material:
			{
				if( FacilityUI != null )
				{
					ItemListParam param = GameController.sInstance.m_ItemList;

					List<int> shortages = new List<int>();
					shortages.Add(param.Param[(int)this.FacilityUI.m_TargetItem].MaterialCount_0);
					shortages.Add(param.Param[(int)this.FacilityUI.m_TargetItem].MaterialCount_1);
					shortages.Add(param.Param[(int)this.FacilityUI.m_TargetItem].MaterialCount_2);
					shortages.Add(param.Param[(int)this.FacilityUI.m_TargetItem].MaterialCount_3);

					for( int i = 0; i < m_TargetItemList.Count; i++ )
					{
						if( m_TargetItemList[i] != ItemList.NONE )
						{
							// Grants only what is lacking: needing 5 while holding 2 adds 3;
							// holding enough adds none.
							int count = shortages[i] - PlayerController.GetItemCount( m_TargetItemList[i] );
							if(count > 0 ){
								PlayerController.AddItemCount( m_TargetItemList[i], count );
							}
						}
					}
					// Making the item starts only after the materials are made up.
					FacilityUI.StartMakeItem();
				}
				break;
			}
		}

        UIController.CloseDialog( this.name );
	}

	private void ResetAllManager()
	{
		this.Field 					=	null;
		this.Animal 				=	null;
		this.Tree 					=	null;
		this.Facility 				=	null;
		this.FacilityUI 			=	null;
		this.OrderLineMenu 			=	null;
		this.OrderUserItem 			=	null;
		this.ExtendField 			= 	null;
	}
}
