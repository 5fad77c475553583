using UnityEngine;
/// <summary> 
/// ログインボーナスのダイアログポップアップ.
///  
/// 
///  adhoc 
/// </summary>
public class LoginBonusPopupDialog : PanelManager
{
	/// <summary>
	/// アイコン表示用.
	/// </summary>
	public exSprite			m_ItemIcon;
	public TextMesh			m_ItemName;
	public TextMesh			m_ItemCount;

	// ログインモデル
	public LoginBonusModel m_LoginBonusModel;
	// アイコンスプライト番号.
	public int m_IconSpriteIndex = 0;
	// ログインボーナスの画像.
	public exAtlas			m_MainAtlas;

	#region UI Call Event

	/// <summary>
	/// ダイアログ起動後. 
	/// </summary>
	protected override void StartOpen()
	{
		// The index set by LoginBonusDialog before opening is passed on here.
		SetIconSprite( (LoginBonusDialog.ItemType)m_IconSpriteIndex );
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

	}
	/// <summary>
	/// ダイアログが表示されている時.
	/// </summary>
	protected override void Opened()
	{
		// Touch is checked every frame while the popup is shown.
		CheckTouch();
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
		Debug.Log( "RELEASED BUTTON : " + iButton.name );
		switch( iButton.name )
		{
		// Tapping the collider box anywhere closes the popup.
		case "ColliderBox": // 戻るボタン.
			UIController.CloseDialog( name );
			break;
		default:
			break;
		}		
		
	}
	#endregion
	/// <summary>
	/// スプライトを設定.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="itemType">Item type.</param>
	void SetIconSprite( LoginBonusDialog.ItemType itemType  )
	{
		if( itemType == LoginBonusDialog.ItemType.CATID )
		{
		}
		else
		{
			// The icon is taken from the atlas by the index set by the main dialog. An index of -1
			// comes from an item type with no sprite.
			if( m_IconSpriteIndex >= 0 )
			{
				m_ItemIcon.SetSprite( m_MainAtlas, m_IconSpriteIndex );
			}
		}
	}

	/// <summary>
	/// 戻るボタンのロジック.
	/// </summary>
	void BackButtonLogic()
	{
	}

}
