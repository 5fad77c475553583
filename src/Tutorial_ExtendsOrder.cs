/// <summary>
/// The first order after the shop is extended (shop level 1): the next order the player opens
/// brings presents for certain, a dialog tells about them, and the step ends when that order is
/// cleared and its dialog closed. While that order is open (Progress 1) the order dialog cannot be
/// closed (TutorialController.PlayingOrderTutorial), so what the player lacks of it is given when it opens.
/// </summary>
public class Tutorial_ExtendsOrder : TutorialBase
{
    const int WAIT_ORDER = 0;
    const int FILLING = 1;
    const int CLEARED = 2;

    /// <summary>Called by ShopOrderDialog with the cat whose order it is about to show.</summary>
    public static void SetOrder(OrderShopCatManager cat)
    {
        Tutorial_ExtendsOrder step = GetRunning<Tutorial_ExtendsOrder>();
        if (step == null || step.Progress != WAIT_ORDER) return;
        OrderShopCatManager.SetCertainlyGetSpecialItem();
        step.Progress = FILLING;
    }

    public override bool CanStart()
    {
        return ShopLevelController.GetShopLevel() >= 1;
    }

    public override void OnOrderShopFinishOpen(OrderShopCatManager cat)
    {
        if (Progress == FILLING)
        {
            OpenDialog("TUTORIAL_EXTENDSORDER_TITLE", "TUTORIAL_EXTENDSORDER_TEXT", m_Controller.m_orderFormPrefab);
            foreach (OrderUserItem item in UnityEngine.Object.FindObjectsOfType<OrderUserItem>()) item.AddShortageItem();
        }
    }

    public override void OnCloseButtonOnPanel()
    {
        if (Progress == FILLING) ClearDialog();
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
