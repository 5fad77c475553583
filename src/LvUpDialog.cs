using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Level-up dialog. StartOpen fills up to six unlock slots from the level master row, counts new
/// shop items for the badge and keeps the coin reward, which is paid out only in FinishClose.
/// </summary>
public class LvUpDialog : PanelManager
{
    public TextMeshHelper		m_LevelFont;
	public Transform			m_Crackers;

	public BackLightAnimation	m_LevelBackLight;
	public Transform[]			m_UnlockItemList;
	public Transform			m_AnimalBox;
	public TextMeshHelper		m_LevelUpText;
	public Animation			m_AnimalSubItem0;
	public Animation			m_AnimalSubItem1;
	public Transform            m_CloseButton;

	/// <summary>
	/// Not read anywhere in this class.
	/// </summary>
	List< int >					m_NewItemNum = new List< int >();
	int							m_CoinCounter = 0;
	bool						m_AnimalGetFlag = false;
	float						m_DeltaTime	= 0f;

	// ★1
	protected override void	StartOpen()
	{
		// Clears the pending level-up flag first, so the dialog is not queued again for this
		// level-up.
		PlayerController.SetLvUpFlag( false );

		// The displayed level doubles as the row index into the level and item master data, so
		// every lookup below depends on it being in range.
		int dummyLevel = PlayerController.GetDummyLevel();
		int newShopItemNum = 0;
		int coinCounter = 0;
		m_LevelFont.SetText( dummyLevel.ToString() );
		m_LevelBackLight.SetSpeedRate( 0.1f );
		m_CloseButton.GetComponent<ButtonManager>().SetDisableCollider();

		LevelController levelMasterData = GameController.sInstance.m_LevelController;
		ItemListParam itemMasterData = GameController.sInstance.m_ItemList;

		List< ItemList > unlockItems = new List< ItemList >();

		// アンロックアイテム0
		unlockItems.Add( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_0 );
		// Empty branch; its condition has no effect.
		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_0 > 0 &&
			levelMasterData.Param[ dummyLevel ].LevelUnLockItem_0 != ItemList.COIN )
		{
		}

		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_0 != ItemList.NONE )
		{
			// Counts as a new shop item only when the item has a ShopType and it is not
			// DECORATION. COIN reaches the else branch only when its ShopType fails this test.
			if( itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_0 ].ShopType != ShopType.NONE &&
				(int)itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_0 ].ShopType != (int)ShopType.DECORATION )
			{
				newShopItemNum += 1;
			}
			else if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_0 == ItemList.COIN )
			{
				// Plain assignment, not a sum: if several slots hold COIN, the last slot wins.
				coinCounter = levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_0;
			}
		}

		// アンロックアイテム1
		unlockItems.Add( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_1 );
		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_1 > 0 &&
			levelMasterData.Param[ dummyLevel ].LevelUnLockItem_1 != ItemList.COIN )
		{
		}

		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_1 != ItemList.NONE )
		{
			if( itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_1 ].ShopType != ShopType.NONE &&
				(int)itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_1 ].ShopType != (int)ShopType.DECORATION )
			{
				newShopItemNum += 1;
			}
			else if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_1 == ItemList.COIN )
			{
				coinCounter = levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_1;
			}
		}

		// アンロックアイテム2
		unlockItems.Add( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_2 );
		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_2 > 0 &&
			levelMasterData.Param[ dummyLevel ].LevelUnLockItem_2 != ItemList.COIN )
		{
		}

		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_2 != ItemList.NONE )
		{
			if( itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_2 ].ShopType != ShopType.NONE &&
				(int)itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_2 ].ShopType != (int)ShopType.DECORATION )
			{
				newShopItemNum += 1;
			}
			else if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_2 == ItemList.COIN )
			{
				coinCounter = levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_2;
			}
		}

		// アンロックアイテム3
		unlockItems.Add( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_3 );
		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_3 > 0 &&
			levelMasterData.Param[ dummyLevel ].LevelUnLockItem_3 != ItemList.COIN )
		{
		}

		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_3 != ItemList.NONE )
		{
			if( itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_3 ].ShopType != ShopType.NONE &&
				( int )itemMasterData.Param[ ( int )levelMasterData.Param[ dummyLevel ].LevelUnLockItem_3 ].ShopType != (int)ShopType.DECORATION )
			{
				newShopItemNum += 1;
				// Only in slot 3 is CHICKENCOOP taken off the new-shop list, while it still adds
				// to the badge count.
				if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_3 == ItemList.CHICKENCOOP )
				{
					PlayerController.RemoveNewShopItemList( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_3 );
				}
			}
			else if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_3 == ItemList.COIN )
			{
				coinCounter = levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_3;
			}
		}

		// アンロックアイテム4
		unlockItems.Add( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_4 );
		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_4 > 0 &&
			levelMasterData.Param[ dummyLevel ].LevelUnLockItem_4 != ItemList.COIN )
		{
		}

		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_4 != ItemList.NONE )
		{
			if( itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_4 ].ShopType != ShopType.NONE &&
				(int)itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_4 ].ShopType != (int)ShopType.DECORATION )
			{
				newShopItemNum += 1;
			}
			else if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_4 == ItemList.COIN )
			{
				coinCounter = levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_4;
			}
		}
		
		// アンロックアイテム5
		unlockItems.Add( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_5 );
		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_5 > 0 &&
			levelMasterData.Param[ dummyLevel ].LevelUnLockItem_5 != ItemList.COIN )
		{
		}

		if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_5 != ItemList.NONE )
		{
			if( itemMasterData.Param[ (int)levelMasterData.Param[ dummyLevel ].LevelUnLockItem_5 ].ShopType != ShopType.NONE &&
				( int )itemMasterData.Param[ ( int )levelMasterData.Param[ dummyLevel ].LevelUnLockItem_5 ].ShopType != (int)ShopType.DECORATION )
			{
				newShopItemNum += 1;
			}
			else if( levelMasterData.Param[ dummyLevel ].LevelUnLockItem_5 == ItemList.COIN )
			{
				coinCounter = levelMasterData.Param[ dummyLevel ].LevelUnLockItemCount_5;
			}
		}

		// アイテム表示にキャラはいらないはずだから消してしまう
		if( unlockItems.Any( c => c == ItemList.CHICKENCOOP ) )
		{
			// Removes only the first CHICKENCOOP and appends NONE so the list stays at six
			// entries. The loop below indexes it by m_UnlockItemList, so the list must be at least
			// that long.
			unlockItems.Remove( ItemList.CHICKENCOOP );
			unlockItems.Add( ItemList.NONE );
		}

		// バッジオン
		if( newShopItemNum > 0 )
		{
			// レベル４の時は初めて解禁になるショップのタブを押していない＆拡張ワークス
			// レベル４の時は拡張ワークス以外の物は初期から解禁されていてタブを押してしまっている為バッジオンを1つ減らす
			if( dummyLevel == 4 )
			{
				// At level 4 the badge is one lower than the counted items, per the note above.
				// With a single new item the badge becomes ShopBadgeOn(0).
				newShopItemNum--;
			}

			UIController.ShopBadgeOn( newShopItemNum );
		}

		// コインがある場合
		m_CoinCounter = coinCounter;
		// This log is sent when the dialog opens and FinishClose sends another one for the same
		// coins. A negative count is logged here but never paid.
		if( coinCounter != 0 )
		{
			LogController.I.SendCoinLogData(
				LogController.CoinGetHistoryTable.LevelUp,
				coinCounter,
				"LevelUp"
			);
		}

		ItemListParam itemListParam = GameController.sInstance.m_ItemList;

		// アイテム１つあたりの処理
		int itemCount = 0;
		m_AnimalGetFlag = false;
		// Icons are chosen by atlas index: the index of "Item000" plus the ItemList enum value.
		// This assumes the atlas holds the item icons in enum order.
		exAtlas iconAtlas = m_AnimalBox.FindChild("MainItem").GetComponent<exSprite>().atlas;
		int iconTopIndex = iconAtlas.GetIndexByName("Item000");
		for( int i = 0; i < m_UnlockItemList.Length; i++ )
		{
			
			// アイテムがなければ飛ばす
			if( unlockItems[ i ] == ItemList.NONE )
			{
				m_UnlockItemList[ i ].gameObject.SetActive( false );
				continue;
			}

			// ショップ解禁ならスルー
			if( unlockItems[ i ] == ItemList.EXTENDSHOP )
			{
				m_UnlockItemList[ i ].gameObject.SetActive( false );
				continue;
			}

			// キャラだった場合
			if( m_AnimalGetFlag ||
				unlockItems[ i ] == ItemList.CHICKENCOOP ||
				unlockItems[ i ] == ItemList.COWPASTURE ||
				unlockItems[ i ] == ItemList.APIARY ||
				unlockItems[ i ] == ItemList.PIGPEN )
			{
				// The animal box takes slot 0 plus slots 1 and 2. Its main icon is unlockItems[0],
				// while its sub icons and its name come from unlockItems[2].
				if( i == 0 )
				{
					foreach( Transform child in m_AnimalBox )
					{
						exSprite childSprite = child.GetComponent<exSprite>();
						switch( child.name )
						{
							case "MainItem":
							{
								childSprite.SetSprite( iconAtlas, iconTopIndex + (int)unlockItems[ 0 ] );
							}
							break;
							case "SubItem_0":
							case "SubItem_1":
							{
								childSprite.SetSprite( iconAtlas, iconTopIndex + (int)unlockItems[ 2 ] );
								childSprite.scale = GetSpriteAutoScale( childSprite );
							}
							break;
							case "New":
							case "BackLight":
							{
								child.gameObject.SetActive( true );
							}
							break;
							case "Name":
							{
								// Looks up the "_r" key first. If that text is missing it falls
								// back to the plain key, whose result is used without a null
								// check.
								var itemName = GameString.GetString( unlockItems[ 2 ].ToString() + "_r", haveAppend: false, orNull: true );

								if (itemName != null)
								{
									var lineBreakIndex = 0;
									if ((int)Property.LanguageIndex == (int)Property.LANGUAGES.JP)
									{
										lineBreakIndex = itemName.IndexOf("(");
										if (0 <= lineBreakIndex)
										{
											// For Japanese, a line break and a smaller size tag
											// are inserted before the first "(". The size is then
											// based on the length before the bracket. Example:
											// "ABCDEF(xyz)" gives 6, so 8f.
											itemName = itemName.Insert(lineBreakIndex, "<size='24'>\n") + "</size>";
										}
									}
									else
									{
										lineBreakIndex = itemName.Length;
									}
									child.GetComponent<TextMesh>().characterSize = GetItemNameCharacterSize(lineBreakIndex, Property.LanguageIndex);
								} else
								{
									itemName = GameString.GetString( unlockItems[ 2 ].ToString(), haveAppend: false, orNull: true );
									child.GetComponent<TextMesh>().characterSize = GetItemNameCharacterSize(itemName.Length, Property.LanguageIndex);
								}
								child.GetComponent<TextMeshHelper>().SetText( itemName );
							}
							break;
						}
					}
					m_UnlockItemList[ 0 ].gameObject.SetActive( false );
					m_UnlockItemList[ 1 ].gameObject.SetActive( false );
					m_UnlockItemList[ 2 ].gameObject.SetActive( false );
					m_AnimalBox.gameObject.SetActive( true );
					m_AnimalGetFlag = true;

					// Together with the loop's i++, this skips slots 1 and 2, which the animal box
					// covers. itemCount gains 3 for the three hidden slots.
					i = i + 2;
					itemCount += 3;
				}
				else
				{
					foreach( Transform child in m_UnlockItemList[ i ] )
					{
						switch( child.name )
						{
							case "Item":
							{
								child.GetComponent<ItemIconSprite>().SetSprite( unlockItems[ i ] );
							}
							break;
							case "New":
							case "BackLight":
							{
								// The New and BackLight badges show only for items whose own
								// unlock level equals the displayed level.
								child.gameObject.SetActive( itemListParam.Param[ (int)unlockItems[ i ] ].UnLockLevel == dummyLevel );
							}
							break;
							case "Name":
							{
								var itemName = GameString.GetString( unlockItems[ i ].ToString() + "_r", haveAppend: false, orNull: true );

								if (itemName != null)
								{
									var lineBreakIndex = 0;
									if ((int)Property.LanguageIndex == (int)Property.LANGUAGES.JP)
									{
										lineBreakIndex = itemName.IndexOf("(");
										if (0 <= lineBreakIndex)
										{
											itemName = itemName.Insert(lineBreakIndex, "<size='24'>\n") + "</size>";
										}
									}
									else
									{
										lineBreakIndex = itemName.Length;
									}
									child.GetComponent<TextMesh>().characterSize = GetItemNameCharacterSize(lineBreakIndex, Property.LanguageIndex);
								} else
								{
									itemName = GameString.GetString( unlockItems[ i ].ToString(), haveAppend: false, orNull: true );
									child.GetComponent<TextMesh>().characterSize = GetItemNameCharacterSize(itemName.Length, Property.LanguageIndex);
								}
								child.GetComponent<TextMeshHelper>().SetText( itemName );
							}
							break;
						}
					}
					m_UnlockItemList[ i ].gameObject.SetActive( true );
					itemCount += 1;
				}
			}
			// アイテムだった場合
			else
			{
				foreach( Transform child in m_UnlockItemList[ i ] )
				{
					switch( child.name )
					{
						case "Item":
						{
							child.GetComponent<exSprite>().color = Color.white;
							child.GetComponent<ItemIconSprite>().SetSprite( unlockItems[ i ] );
						}
						break;
						case "New":
						case "BackLight":
						{
							child.gameObject.SetActive( itemListParam.Param[ (int)unlockItems[ i ] ].UnLockLevel == dummyLevel );
						}
						break;
						case "Name":
						{
							var itemName = GameString.GetString( unlockItems[ i ].ToString() + "_r", haveAppend: false, orNull: true );

							if (itemName != null)
							{
								var lineBreakIndex = 0;
								if ((int)Property.LanguageIndex == (int)Property.LANGUAGES.JP)
								{
									lineBreakIndex = itemName.IndexOf("(");
									if (0 <= lineBreakIndex)
									{
										itemName = itemName.Insert(lineBreakIndex, "<size='24'>\n") + "</size>";
									}
								}
								else
								{
									lineBreakIndex = itemName.Length;
								}
								child.GetComponent<TextMesh>().characterSize = GetItemNameCharacterSize(lineBreakIndex, Property.LanguageIndex);
							} else
							{
								itemName = GameString.GetString( unlockItems[ i ].ToString(), haveAppend: false, orNull: true );
								child.GetComponent<TextMesh>().characterSize = GetItemNameCharacterSize(itemName.Length, Property.LanguageIndex);
							}

							if( unlockItems[ i ] == ItemList.COIN )
							{
								// The coin slot's name is prefixed with the amount. Example: 500
								// coins shows "500" followed by the item name.
								child.GetComponent<TextMeshHelper>().SetText( m_CoinCounter.ToString() + itemName );
							}
							else
							{
								child.GetComponent<TextMeshHelper>().SetText( itemName );
							}
						}
						break;
					}
				}
				m_UnlockItemList[ i ].gameObject.SetActive( true );
				m_AnimalBox.gameObject.SetActive( false );
				itemCount += 1;
			}
		}

		m_LevelUpText.SetText( GetLevelUpText( levelMasterData, dummyLevel, unlockItems ) );
		SetIconPos( itemCount );

		UIAnimation( "start", itemCount );
		// Saves on the next frame to keep the cleared level-up flag and the badge state. The coins
		// are not added until the dialog closes.
		AutoSave.SaveWhenNextFrame();
	}
	// ★ItemNameのCharacterSizeを算出する
	// 見栄え重視のために、ハードコードにています
	private static float GetItemNameCharacterSize(int nameLength, Property.LANGUAGES language)
	{
		if ((int)language != (int)Property.LANGUAGES.JP)
		{
			// Non-Japanese: 70 divided by the text length, capped at 8. Example: 14 characters
			// gives 5, and 5 or fewer characters give 8.
			return Mathf.Min(70.0f / nameLength, 8f);
		}

		// Japanese: 8 for names shorter than 7 characters, otherwise 6.
		return (nameLength < 7) ? 8f : 6f;
	}

	// ★2
	protected override void	Open()
	{
	}

	// ★3
	protected override void	FinishOpen()
	{
	}

	// ★4
	protected override void	Opened()
	{
		CheckTouch();
	}

	// ★5
	protected override void	StartClose()
	{
	}

	// ★6
	protected override void	Close()
	{
	}

	// ★7
	protected override void	FinishClose()
	{
		TutorialController.OnLevelUp();
		QuizController.OnLevelUp();

		// Coins are added on close, not on open, so closing the dialog is what pays the reward.
		if( m_CoinCounter > 0 )
		{
			PlayerController.AddDummyMoney( m_CoinCounter, true );
			LogController.I.SendCoinLogData(
				LogController.CoinGetHistoryTable.LevelUp,
				m_CoinCounter,
				"LevelUP"
			);
		}

		gameObject.SetActive( false );
	}

	// ★★★ボタンが押されたときのコールバック(リリース)
	public override void ButtonReleased( ButtonManager iButton )
	{
		switch( iButton.name )
		{
			case "CloseButton":
			{
				UIController.CloseDialog( this.name );
				HideClackerParticle();
			}
			break;
		}
	}

	/// <summary>
	/// The same close logic as ButtonReleased. Any other button name makes the ItemIconBox child
	/// with that name replay its tap animation.
	/// </summary>
	public void ButtonPressed( ButtonManager iButton )
	{
		switch( iButton.name )
		{
			case "CloseButton":
			{
				UIController.CloseDialog( this.name );
				HideClackerParticle();
			}
			break;
			default:
			{
				Transform itemIconBox = this.transform.FindChild( "ItemIconBox" );
				if( itemIconBox != null )
				{
					foreach( Transform child in itemIconBox )
					{
						if( child.name == iButton.name )
						{
							// パーティクル起動
							child.animation.Stop();
							child.animation.Play( "TapLevelUpIcon" );
						}
					}
				}
			}
			break;
		}
	}

	void SetIconPos( int count )
	{
		// With the animal box, its three slots count as one cell, so count becomes itemCount - 2.
		// Example: animal plus 2 items is 5, which becomes 3.
		count = m_AnimalGetFlag ? count - 2 : count;
		GetComponent<exSpriteBorder>().width = ( count < 3 ) ? 630 : 750;

		foreach( Transform child in transform )
		{
			switch( child.name )
			{
				case "Bg":
				{
					child.GetComponent<exSpriteBorder>().width = ( count < 3 ) ? 290 : 350;
				}
				break;
				case "CloseButton":
				{
					child.localPosition = ( count < 3 ) ? new Vector3( 430.0f, 300.0f, -75.0f ) : new Vector3( 540.0f, 300.0f, -75.0f );
				}
				break;
				case "Star":
				{
					if( m_AnimalGetFlag )
					{
						child.localPosition = ( count < 4 ) ? new Vector3( 0.0f, 190.0f, -3.0f ) : new Vector3( -440.0f, 200.0f, -3.0f );
					}
					else
					{
						child.localPosition = ( count < 5 ) ? new Vector3( 0.0f, 190.0f, -3.0f ) : new Vector3( -440.0f, 200.0f, -3.0f );
					}
				}
				break;
				case "LevelUpText":
				{
					if( m_AnimalGetFlag )
					{
						child.localPosition = ( count < 4 ) ? new Vector3( 0.0f, 60.0f, -5.0f ) : new Vector3( 0.0f, 175.0f, -5.0f );
					}
					else
					{
						child.localPosition = ( count < 5 ) ? new Vector3( 0.0f, 60.0f, -5.0f ) : new Vector3( 0.0f, 175.0f, -5.0f );
					}
				}
				break;
			}
		}

		for( int i = 0; i < m_UnlockItemList.Length; i++ )
		{
			// Slot 0 sizes its parent's border, because slot 0 is moved through its parent, which
			// also holds the animal box.
			exSpriteBorder border = ( i != 0 ) ? m_UnlockItemList[ i ].GetComponent<exSpriteBorder>() : m_UnlockItemList[ i ].parent.GetComponent<exSpriteBorder>();

			float width = 0.0f;
			float height = 0.0f;
			Vector3 newPos = Vector3.zero;
			Vector3 namePos = Vector3.zero; 
			Vector3 itemPos = Vector3.zero; 

			if( count < 2 )
			{
				width = 220.0f;
				height = 220.0f;
				newPos = new Vector3( 0.0f, 140.0f, -3.0f );
				namePos = new Vector3( 0.0f, -110.0f, -5.0f );
				itemPos = new Vector3( 0.0f, -2.0f, -2.0f );
			}
			else if( count < 5 && !m_AnimalGetFlag )
			{
				width = 170.0f;
				height = 220.0f;
				newPos = new Vector3( 0.0f, 140.0f, -3.0f );
				namePos = new Vector3( 0.0f, -110.0f, -5.0f );
				itemPos = new Vector3( 0.0f, -2.0f, -2.0f );
			}
			else
			{
				width = 160.0f;
				height = 150.0f;
				newPos = new Vector3( 0.0f, 85.0f, -3.0f );
				namePos = new Vector3( 0.0f, -60.0f, -5.0f );
				itemPos = new Vector3( 0.0f, 5.0f, -2.0f );
			}

			// キャラはあり得ないけど念の為
			if( m_AnimalGetFlag )
			{
				height = ( count < 4 ) ? 220.0f : 150.0f;
				newPos = ( count < 4 ) ? new Vector3( 0.0f, 140.0f, -3.0f ) : new Vector3( 0.0f, 85.0f, -3.0f );
				namePos = ( count < 4 ) ? new Vector3( 0.0f, -110.0f, -5.0f ) : new Vector3( 0.0f, -60.0f, -5.0f );
				itemPos = ( count < 4 ) ? new Vector3( 0.0f, -2.0f, -2.0f ) : new Vector3( 0.0f, 5.0f, -2.0f );
				border.height = height;

				if( i == 0 )
				{
					border.width = 320.0f;
					m_AnimalBox.FindChild( "New" ).transform.localPosition = newPos;
					m_AnimalBox.FindChild( "Name" ).transform.localPosition = namePos;
					m_AnimalBox.FindChild( "MainItem" ).transform.localPosition = itemPos;
					m_AnimalBox.FindChild( "MainItem" ).GetComponent<exSprite>().scale = ( count < 4 ) ? new Vector2( 2.0f, 2.0f ) : new Vector2( 1.5f, 1.5f );
				}
				else
				{
					border.width = width;
					m_UnlockItemList[ i ].FindChild( "New" ).transform.localPosition = newPos;
					m_UnlockItemList[ i ].FindChild( "Name" ).transform.localPosition = namePos;
					m_UnlockItemList[ i ].FindChild( "Item" ).transform.localPosition = itemPos;
				}
			}
			else
			{
				border.width = width;
				border.height = height;
				m_UnlockItemList[ i ].FindChild( "New" ).transform.localPosition = newPos;
				m_UnlockItemList[ i ].FindChild( "Name" ).transform.localPosition = namePos;
				m_UnlockItemList[ i ].FindChild( "Item" ).transform.localPosition = itemPos;
			}
		}

		if( m_AnimalGetFlag )
		{
			// Only cell counts 2 to 4 have positions here. Any other count keeps the positions
			// already in the scene.
			switch( count )
			{
				case 2:
				{
					m_UnlockItemList[ 0 ].parent.localPosition = new Vector3( -140.0f, -170.0f, 1.0f );
					m_UnlockItemList[ 3 ].localPosition = new Vector3( 250.0f, -170.0f, 1.0f );
				}
				break;
				case 3:
				{
					m_UnlockItemList[ 0 ].parent.localPosition = new Vector3( -250.0f, -170.0f, 1.0f );
					m_UnlockItemList[ 3 ].localPosition = new Vector3( 125.0f, -170.0f, 1.0f );
					m_UnlockItemList[ 4 ].localPosition = new Vector3( 375.0f, -170.0f, 1.0f );
				}
				break;
				case 4:
				{
					m_UnlockItemList[ 0 ].parent.localPosition = new Vector3( -120.0f, 0.0f, 0.0f );
					m_UnlockItemList[ 3 ].localPosition = new Vector3( 250.0f, 0.0f, 0.0f );
					m_UnlockItemList[ 4 ].localPosition = new Vector3( -125.0f, -235.0f, 0.0f );
					m_UnlockItemList[ 5 ].localPosition = new Vector3( 125.0f, -235.0f, 0.0f );
				}
				break;
			}
		}
		else
		{
			switch( count )
			{
				case 1:
				{
					m_UnlockItemList[ 0 ].parent.localPosition = new Vector3( 0.0f, -170.0f, 1.0f );
				}
				break;
				case 2:
				{
					m_UnlockItemList[ 0 ].parent.localPosition = new Vector3( -125.0f, -170.0f, 1.0f );
					m_UnlockItemList[ 1 ].localPosition = new Vector3( 125.0f, -170.0f, 1.0f );
				}
				break;
				case 3:
				{
					m_UnlockItemList[ 0 ].parent.localPosition = new Vector3( -250.0f, -170.0f, 1.0f );
					m_UnlockItemList[ 1 ].localPosition = new Vector3( 0.0f, -170.0f, 1.0f );
					m_UnlockItemList[ 2 ].localPosition = new Vector3( 250.0f, -170.0f, 1.0f );
				}
				break;
				case 4:
				{
					m_UnlockItemList[ 0 ].parent.localPosition = new Vector3( -375.0f, -170.0f, 1.0f );
					m_UnlockItemList[ 1 ].localPosition = new Vector3( -125.0f, -170.0f, 1.0f );
					m_UnlockItemList[ 2 ].localPosition = new Vector3( 125.0f, -170.0f, 1.0f );
					m_UnlockItemList[ 3 ].localPosition = new Vector3( 375.0f, -170.0f, 1.0f );
				}
				break;
				case 5:
				{
					m_UnlockItemList[ 0 ].parent.localPosition = new Vector3( -250.0f, 0.0f, 0.0f );
					m_UnlockItemList[ 1 ].localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
					m_UnlockItemList[ 2 ].localPosition = new Vector3( 250.0f, 0.0f, 0.0f );
					m_UnlockItemList[ 3 ].localPosition = new Vector3( -125.0f, -235.0f, 0.0f );
					m_UnlockItemList[ 4 ].localPosition = new Vector3( 125.0f, -235.0f, 0.0f );
				}
				break;
				case 6:
				{
					m_UnlockItemList[ 0 ].parent.localPosition = new Vector3( -250.0f, 0.0f, 0.0f );
					m_UnlockItemList[ 1 ].localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
					m_UnlockItemList[ 2 ].localPosition = new Vector3( 250.0f, 0.0f, 0.0f );
					m_UnlockItemList[ 3 ].localPosition = new Vector3( -250.0f, -235.0f, 0.0f );
					m_UnlockItemList[ 4 ].localPosition = new Vector3( 0.0f, -235.0f, 0.0f );
					m_UnlockItemList[ 5 ].localPosition = new Vector3( 250.0f, -235.0f, 0.0f );
				}
				break;
			}
		}
	}

	void UIAnimation( string type, int itemCount = 0 )
	{
		if( m_AnimalGetFlag )
		{
			// Drops one so the layout threshold counts the animal box as fewer cells. Example:
			// animal plus 3 items is 6, which becomes 5 and selects the "2" animations.
			itemCount--;
			m_AnimalSubItem0.Play( "SubItem0Animation" );
			m_AnimalSubItem1.Play( "SubItem1Animation" );
		}
		m_CloseButton.animation.Play( "CloseButtonAnimation" );

		// Above four cells, each child tries its "<name>_<type>2Animation" first and falls back to
		// the plain one. Icons always use the plain one and play only if they are active.
		if( 4 < itemCount )
		{
			foreach( Transform child in this.transform )
			{
				string animationName = child.name + "_" + type + "2Animation";
				if( child.animation != null )
				{
					if( child.animation[ animationName ] != null )
					{
						child.animation.Play( animationName );
					}
					else
					{
						animationName = child.name + "_" + type + "Animation";
						if( child.animation[ animationName ] != null )
						{
							child.animation.Play( animationName );
						}
					}
				}

				if( child.name == "ItemIconBox" )
				{
					foreach( Transform icon in child )
					{
						animationName = icon.name + "_" + type + "Animation";
						if( icon.animation != null &&
							icon.gameObject.activeSelf &&
							icon.animation[ animationName ] != null )
						{
							icon.animation.Play( animationName );
						}
					}
				}
			}
		}
		else
		{
			foreach( Transform child in this.transform )
			{
				string animationName = child.name + "_" + type + "Animation";
				if( child.animation != null &&
					child.animation[ animationName ] != null )
				{
					child.animation.Play( animationName );
				}

				if( child.name == "ItemIconBox" )
				{
					foreach( Transform icon in child )
					{
						animationName = icon.name + "_" + type + "Animation";
						if( icon.animation != null &&
							icon.gameObject.activeSelf &&
							icon.animation[ animationName ] != null )
						{
							icon.animation.Play( animationName );
						}
					}
				}
			}
		}
	}

	string GetLevelUpText( LevelController param, int level, List< ItemList > unlockItems )
	{
		ItemListParam itemMasterData = GameController.sInstance.m_ItemList;
		string levelUpText = string.Empty;
		string commentType = param.Param[ level ].CommentType;

		if( commentType != "COMMENT0" )
		{
			levelUpText = GameString.GetString( commentType );
		}
		else
		{
			// Normally up to two items are named, but only one when more than four slots are
			// filled. Only barn, silo or BUILDING items count toward that limit.
			int showItemCounter = ( unlockItems.Count( c => c != ItemList.NONE ) > 4 ) ? 1 : 2;
			int counter = 0;
			foreach( var item in unlockItems )
			{
				// アイテムあり
				if( item != ItemList.NONE )
				{
					// 家畜か畜舎道とショップフラグ以外
					if( itemMasterData.Param[ (int)item ].IsBarnItem ||
						itemMasterData.Param[ (int)item ].IsSiloItem ||
						itemMasterData.Param[ (int)item ].ShopType == ShopType.BUILDING )
					{
						if( levelUpText == string.Empty )
						{
							levelUpText += GameString.GetStringInSentence( item.ToString() );
						}
						else
						{
							levelUpText += " " + GameString.GetString( "CONNECTION0" ) + " " + GameString.GetStringInSentence( item.ToString() );
						}
						counter++;
					}
				}

				if( counter >= showItemCounter )
				{
					break;
				}
			}

			if( Property.LanguageIndex != Property.LANGUAGES.EN )
			{
				levelUpText += GameString.GetString( "COMMENT0" );
			}
			else
			{
				// English puts the COMMENT0 text before the item names; every other language
				// appends it after them.
				levelUpText = GameString.GetString( "COMMENT0" ) + levelUpText;
			}
		}

		return levelUpText;
	}

	void ShowClackerParticle()
	{
		foreach( Transform child in m_Crackers )
		{
			var emitter = child.GetComponent< ParticleEmitter >();
			if( emitter != null )
			{
				emitter.emit = true;
			}
		}
	}

	void HideClackerParticle()
	{
		foreach( Transform child in m_Crackers )
		{
			var emitter = child.GetComponent< ParticleEmitter >();
			if( emitter != null )
			{
				emitter.emit = false;
			}
		}
	}

	Vector2 GetSpriteAutoScale( exSprite sprite, float rate = 150.0f )
	{
		float baseLength = 0.0f;
		float scale = 0.0f;
		// Scales by the longer side so that side becomes rate units. Example: a 300x200 sprite
		// gives 150/300, so 0.5.
		if( ( sprite.width - sprite.height ) < 0.0f )
		{
			baseLength = sprite.height;
		}
		else
		{
			baseLength = sprite.width;
		}

		scale = rate / baseLength;

		return new Vector2( scale, scale );
	}
}
