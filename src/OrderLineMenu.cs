using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class OrderLineMenu : MonoBehaviour
{
    public int m_OrderId;               // 管理しているOrderの番号
    private List<ItemList> m_OrderItem = new List<ItemList>();  // 依頼で必要なアイテム
    private List<int> m_OrderItemCount = new List<int>();  // 依頼で必要なアイテムの数
    public exAtlas m_MainAtlas;

    public TextMeshHelper m_TimerTextMesh;
    public exSpriteBorder m_TimerMeter;
    public GameObject m_ShortageButton;
    public exSpriteAnimation m_CatAnimation;
    public Transform m_CatOptionList;

    // 色味
    private Color NORMAL_TEXT_COLOR = new Color( 0.596f, 0.525f, 0.443f );
    private Color SPECIAL_TEXT_COLOR = Color.white;
    private Color NORMAL_OUTLINE_COLOR = Color.clear;
    private Color SPECIAL_OUTLINE_COLOR = new Color( 0.660f, 0.337f, 0.019f, 1.000f );
    private Color NORMAL_TITLE_COLOR = new Color( 0.757f, 0.714f, 0.647f );
    private Color SPECIAL_TITLE_COLOR = new Color( 0.780f, 0.473f, 0.050f );

    private int m_WaitId = -1;
    public long m_RevisitWaitTime = 300;      // 再度依頼を受けるまでの時間
    private bool m_TimeCountFlag = false;
    private long m_RevisitTime;           // 依頼後経過時間

    private bool m_MovingFlag = false;

    private OrderShopCatManager m_CatMng = null;

    private bool m_FlashFlag = false;
    public exSpriteAnimation m_FlashAnimation;                // ピリオ用フラッシュ
    public exGUIBorder m_NormalMemoBorder;
    public exGUIBorder m_SpecialMemoBorder;

    #region UI
    // ボタンが押された時に呼ばれる関数
    public void ButtonReleased( ButtonManager iButton )
    {
        switch ( iButton.name )
        {
            case "LineMenu_0":
            case "LineMenu_1":
            case "LineMenu_2":
            case "LineMenu_3":
            case "LineMenu_4":
            case "LineMenu_5":
            case "LineMenu_6":
            case "LineMenu_7":
            case "LineMenu_8":
            case "LineMenu_9":
            case "LineMenu_10":
            case "ButtonOK":
                // While the customer is still waiting, tapping anywhere on the memo offers to skip
                // the wait with premium currency instead of opening the order.
                if ( m_TimeCountFlag )
                {
                    UIController.OpenUseRubyDialog( GameController.getShortageRubyCount( GetDiffTime() ), gameObject, "skiptime", 0 );
                    return;
                }
                if ( m_MovingFlag )
                {
                    return;
                }
                // When this customer is already the one selected in the order dialog, only the
                // line dialog is closed.
                if ( m_CatMng.transform.name == UIController.GetDialog<ShopOrderDialog>().m_SelectCatName )
                {
                    UIController.CloseDialog( "DialogOrderLine" );
                    return;
                }
                OrderLineDialog lineDialog = null;
                // The line dialog is shrunk, hidden and its background and touch state reset by
                // hand before the order dialog opens. Its texture is released only after the new
                // dialog is open.
                foreach ( GameObject dialog in UIController.DialogList )
                {
                    if ( dialog.name == "DialogOrderLine" )
                    {
                        dialog.transform.localScale = Vector3.zero;
                        lineDialog = dialog.GetComponent<OrderLineDialog>();
                        BackGroundAnimation.sInstance.SetBg( false );
                        PanelManager.m_CurrentPanel = PanelManager.sInstance;
                        TouchController.m_TouchableFlag = true;
                        dialog.SetActive( false );
                    }
                }
                // The panel back-history is cleared so that backing out of the order dialog does
                // not return to the line dialog.
                PanelManager.m_OldPanelList.Clear();
                PanelManager.m_OldStateList.Clear();
                UIController.OpenShopOrderDialog( m_CatMng );
                if ( lineDialog != null )
                {
                    lineDialog.TextureRelease();
                }
                break;
            case "ButtonByeBye":
                TutorialController.CatByebye();
                ShopLineManager.sInstance.SetByeByeCat( m_CatMng );
                UIController.CloseDialog( "DialogOrderLine" );
                ShopOrderDialog orderDialog = UIController.GetDialog<ShopOrderDialog>();
                // The order dialog is also closed when the customer sent away is the one it shows,
                // or when money has already been added for an order.
                if ( m_CatMng.transform.name == orderDialog.m_SelectCatName
                    || ( OrderAddMoney.sInstance != null && OrderAddMoney.sInstance.m_AlreadyAddMoneyFlag ) )
                {
                    PanelManager.ClosePanelReserve( "DialogShopOrder" );
                }
                break;
            case "ShortageButton":
                if ( m_TimeCountFlag )
                {
                    UIController.OpenUseRubyDialog( GameController.getShortageRubyCount( GetDiffTime() ), gameObject, "skiptime", 0 );
                }
                break;
        }
    }
    #endregion
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if ( m_TimeCountFlag )
        {
            long diffTime = GetDiffTime();

            // This is the fraction of the wait still left. For example, 300 s total with 60 s
            // remaining gives (300-60)/300 = 0.8. The value is capped at 1 so the bar never
            // overdraws.
            float tempMeter = (float)( m_RevisitWaitTime - diffTime ) / m_RevisitWaitTime;

            m_TimerMeter.scale = new Vector2( tempMeter < 1 ? tempMeter : 1, 1 );

            m_TimerTextMesh.SetText( GameController.sInstance.ConvertTimer( (int)diffTime ) );

            // The customer becomes "moving" once the countdown reaches zero. The wait slot is then
            // released, so a SkipTime call after this has no effect.
            if ( diffTime <= 0 )
            {
                m_TimerTextMesh.SetText( GameString.GetString( "ORDERLINEMOVE", false, true ) );
                m_ShortageButton.SetActive( false );
                m_TimeCountFlag = false;
                m_MovingFlag = true;

                m_WaitId = -1;
            }
        }

        // 猫の待機アニメーション
        if ( m_CatAnimation.gameObject.activeSelf && !m_CatAnimation.IsPlaying( string.Empty ) )
        {
            m_CatAnimation.Play( "waitflont" );
            foreach ( Transform option in m_CatOptionList )
            {
                option.GetComponent<CatOptionAnimationManager>().SetAnimation();
            }
        }
    }

    private IEnumerator FlashAnimation()
    {
        m_FlashFlag = true;

        yield return new WaitForSeconds( UnityEngine.Random.Range( 0.5f, 3f ) );

        m_FlashAnimation.gameObject.SetActive( true );
        m_FlashAnimation.Play( "FlashAnimation" );

        yield return new WaitForSeconds( 0.4f );

        m_FlashAnimation.gameObject.SetActive( false );
        m_FlashFlag = false;

        yield break;
    }

    // 時間をカウントするために使用
    public long GetDiffTime()
    {
        // The value is negated so that the result counts down to zero, going from the remaining
        // seconds to 0 when the wait is over.
        return -GameController.GetDiffTime(m_RevisitTime);
    }

    public void SkipTime()
    {
        // The shared wait list is written as well as the local time so that the skip survives
        // rebuilding this menu.
        if ( m_TimeCountFlag )
        {
            m_RevisitTime = GameController.GetNowTime();
            ShopLineManager.sInstance.m_WaitTimeList[m_WaitId] = GameController.GetNowTime();
        }
    }
    public void SetOrderLineMenu( OrderShopCatManager order )
    {
        m_CatMng = order;
        m_OrderId = m_CatMng.m_OrderId;

        m_MovingFlag = false;
        m_TimeCountFlag = false;    // 時間管理はやめる

        OrderList orderList = GameController.sInstance.m_OrderList;
        m_OrderItem.Clear();
        m_OrderItemCount.Clear();
        // Up to four required items are collected in order, skipping NONE. The item and count
        // lists stay the same length so index i matches in both.
        if ( orderList.Param[m_OrderId].Order_0 != ItemList.NONE )
        {
            m_OrderItem.Add( orderList.Param[m_OrderId].Order_0 );
            m_OrderItemCount.Add( orderList.Param[m_OrderId].OrderCount_0 );
        }
        if ( orderList.Param[m_OrderId].Order_1 != ItemList.NONE )
        {
            m_OrderItem.Add( orderList.Param[m_OrderId].Order_1 );
            m_OrderItemCount.Add( orderList.Param[m_OrderId].OrderCount_1 );
        }
        if ( orderList.Param[m_OrderId].Order_2 != ItemList.NONE )
        {
            m_OrderItem.Add( orderList.Param[m_OrderId].Order_2 );
            m_OrderItemCount.Add( orderList.Param[m_OrderId].OrderCount_2 );
        }
        if ( orderList.Param[m_OrderId].Order_3 != ItemList.NONE )
        {
            m_OrderItem.Add( orderList.Param[m_OrderId].Order_3 );
            m_OrderItemCount.Add( orderList.Param[m_OrderId].OrderCount_3 );
        }

        foreach ( Transform obj in transform )
        {
            // とりあえずtrueにする
            obj.gameObject.SetActive( true );

            // 必要なアイテムの表示
            for ( int i = 0; i < 4; i++ )
            {
                // The children Item_0 to Item_3 show the collected items. Any slot beyond the
                // number of required items is hidden.
                if ( obj.name == "Item_" + i.ToString() )
                {
                    if ( m_OrderItem.Count > i )
                    {
                        obj.gameObject.SetActive( true );
                        obj.GetComponent<ItemIconSprite>().SetSprite( m_OrderItem[i] );
                        obj.FindChild( "Count" ).GetComponent<TextMeshHelper>().SetText( m_OrderItemCount[i].ToString() );
                        // The check mark shows when the player already owns at least the required
                        // count.
                        obj.FindChild( "Check" ).gameObject.SetActive( PlayerController.GetItemCount( m_OrderItem[i] ) >= m_OrderItemCount[i] );
                    }
                    else
                    {
                        obj.gameObject.SetActive( false );
                    }
                }
            }
            switch ( obj.name )
            {
                case "Title":
                    var title = obj.gameObject.GetComponent<TextMeshHelper>();
                    title.Color = NORMAL_TITLE_COLOR;
                    title.SetTextByKeyString("NORMAL_MEMO_TITLE", true);
                    break;
                case "Timer":
                    // 通常依頼で非表示
                    obj.gameObject.SetActive( false );
                    break;
                case "Money":
                    var money = obj.FindChild( "Text" ).GetComponent<TextMeshHelper>();
                    money.Color = NORMAL_TEXT_COLOR;
                    money.OutlineColor = NORMAL_OUTLINE_COLOR;
                    money.SetText( ShopOrderManager.sInstance.GetOrderMoney( m_OrderId ).ToString() );
                    break;
                case "Exp":
                    var exp = obj.FindChild( "Text" ).GetComponent<TextMeshHelper>();
                    exp.Color = NORMAL_TEXT_COLOR;
                    exp.OutlineColor = NORMAL_OUTLINE_COLOR;
                    exp.SetText( orderList.Param[m_OrderId].ExperiencePoint.ToString() );
                    break;
                case "SpecialItems":
                    // チュートリアル終了後に特殊アイテムを表示
                    if ( TutorialController.IsTutorialEnd( "Ax" ) )
                    {
                        obj.gameObject.SetActive( true );
                        int specialIndex = 0;
                        ItemListParam itemList = GameController.sInstance.m_ItemList;
                        foreach ( Transform special in obj )
                        {
                            // A special slot is hidden when the cat has fewer special items than
                            // slots, or when the entry's ItemId is -1.
                            if ( m_CatMng.m_SpecialItemList.Count <= specialIndex || m_CatMng.m_SpecialItemList[specialIndex].ItemId == -1 )
                            {
                                special.gameObject.SetActive( false );
                            }
                            else
                            {
                                special.gameObject.SetActive( true );
                                ItemList specialItem = itemList.Param[m_CatMng.m_SpecialItemList[specialIndex].ItemId].ObjectName;
                                // Coins use their own dedicated icon object instead of an item
                                // sprite.
                                if ( specialItem != ItemList.COIN )
                                {
                                    special.FindChild( "Item" ).GetComponent<ItemIconSprite>().SetSprite( specialItem, new Vector2( 60f, 60f ) );
                                    special.FindChild( "Item" ).gameObject.SetActive( true );
                                    special.FindChild( "Item_Coin" ).gameObject.SetActive( false );
                                }
                                else
                                {
                                    special.FindChild( "Item" ).gameObject.SetActive( false );
                                    special.FindChild( "Item_Coin" ).gameObject.SetActive( true );
                                }
                            }
                            specialIndex++;
                        }
                    }
                    else
                    {
                        obj.gameObject.SetActive( false );
                    }
                    break;
            }
        }

        exSpriteBorder exBorder = gameObject.GetComponent<exSpriteBorder>();
        exBorder.color = Color.white;
        // A memo reused from the waiting state was half transparent, so the colour and paper
        // border are restored to normal here.
        exBorder.SetBorder(m_NormalMemoBorder, exBorder.atlas, exBorder.atlas.GetIndexByName("order_paper"));

        // 猫更新
        m_CatAnimation.GetComponent<exSprite>().color = order.m_CatLooks.COROL;

        Transform catOption = m_CatAnimation.transform.FindChild( "Option" );

        foreach ( Transform option in catOption )
        {
            if ( order.m_CatLooks.OptionList.Contains( option.name ) )
            {
                option.gameObject.SetActive( true );
                if ( option.name == "MABUTA" )
                {
                    option.GetComponent<exSprite>().color = order.m_CatLooks.COROL;
                }
                else if ( option.name == "FLOWER_BASE" )
                {
                    option.GetComponent<exSprite>().color = order.m_CatLooks.FlowerColor;
                }
            }
            else
            {
                option.gameObject.SetActive( false );
            }
        }
    }
    /// <summary>
    /// Switches the memo into the countdown state. The id indexes ShopLineManager's wait time list,
    /// and only the lines, title and timer stay visible.
    /// </summary>
    public void SetOrderLineWait( int id )
    {
        m_WaitId = id;
        m_RevisitTime = ShopLineManager.sInstance.m_WaitTimeList[m_WaitId];
        m_TimeCountFlag = true;
        m_MovingFlag = false;

        m_ShortageButton.SetActive( true );

        foreach ( Transform obj in transform )
        {
            switch ( obj.name )
            {
                case "Lines":
                case "MemoTitle":
                case "Timer":
                    obj.gameObject.SetActive( true );
                    break;
                default:
                    obj.gameObject.SetActive( false );
                    break;
            }
        }

        GetComponent<exSpriteBorder>().color = new Color( 1f, 1f, 1f, 0.5f );
    }
    /// <summary>
    /// Switches the memo into the state where the customer is arriving. The bar is shown full and
    /// no skip is offered.
    /// </summary>
    public void SetOrderLineMove()
    {
        m_TimeCountFlag = false;
        m_MovingFlag = true;

        m_ShortageButton.SetActive( false );

        foreach ( Transform obj in transform )
        {
            switch ( obj.name )
            {
                case "Lines":
                case "MemoTitle":
                case "Timer":
                    obj.gameObject.SetActive( true );
                    break;
                default:
                    obj.gameObject.SetActive( false );
                    break;
            }
        }

        m_TimerMeter.scale = Vector2.one;
        m_TimerTextMesh.SetText( GameString.GetString( "ORDERLINEMOVE", false, true ) );
        GetComponent<exSpriteBorder>().color = new Color( 1f, 1f, 1f, 0.5f );

    }
}
