using UnityEngine;

/// <summary>
/// The first order: once a visitor cat waits at the player's shop, a dialog shows how an order is
/// filled, the ghost hand points at the cat, and the player opens its order, fills it and closes
/// the order dialog. Until the order is cleared (Progress 8 and below) the order dialog cannot be
/// closed (TutorialController.PlayingOrderTutorial), so the cat asks for order 0 and what the
/// player lacks of it is given when its dialog opens.
/// </summary>
public class Tutorial_Order : TutorialBase
{
    const int EXPLAIN = 0;
    const int TAP_CAT = 1;
    const int OPENING = 2;
    const int FILLING = 3;
    const int CLEARED = 9;

    OrderShopCatManager m_Cat;

    static OrderShopCatManager WaitingCat()
    {
        ShopLineManager line = ShopLineManager.sInstance;
        if (line == null || line.m_VisitCatList.Count == 0) return null;
        OrderShopCatManager cat = line.m_VisitCatList[0].GetComponent<OrderShopCatManager>();
        return cat.m_CatState == OrderShopCatManager.CatState.WAITSHOP ? cat : null;
    }

    public override bool CanStart()
    {
        return !PanelManager.IsVisible() && WaitingCat() != null;
    }

    protected override void OnBegin()
    {
        m_Cat = WaitingCat();
        // The plainest order: two wheat, the crop the merchant gives a player who has none.
        m_Cat.m_OrderId = 0;
        OpenDialog("TUTORIAL_ORDER_TITLE", "TUTORIAL_ORDER_TEXT", m_Controller.m_animeOrderPrefab);
    }

    public override void OnCloseButtonOnPanel()
    {
        if (CurrentState != State.RUNNING || Progress != EXPLAIN) return;
        ClearDialog();
        Progress = TAP_CAT;
        m_Controller.ActiveGhostHand(m_Cat.transform.position, "Tap");
    }

    public override void OnTapOrderChara()
    {
        if (Progress != TAP_CAT) return;
        m_Controller.DeactiveGhostHand();
        Progress = OPENING;
    }

    public override void OnOrderShopFinishOpen(OrderShopCatManager cat)
    {
        // The order may also be opened from the shop or the order line, without tapping the cat.
        if (Progress != TAP_CAT && Progress != OPENING) return;
        m_Controller.DeactiveGhostHand();
        Progress = FILLING;
        foreach (OrderUserItem item in Object.FindObjectsOfType<OrderUserItem>()) item.AddShortageItem();
    }

    public override void OnClearOrder()
    {
        if (Progress == FILLING) Progress = CLEARED;
    }

    public override void OnCloseShopOrderDialog()
    {
        if (Progress == CLEARED) Finish();
    }
}
