/// <summary>
/// A cat that brings a coin: the next visitor's presents are rolled with a coin forced in
/// (ForcePresentCoin); when the player opens that cat's order a dialog tells about presents, and
/// the step ends once that order is cleared.
/// </summary>
public class Tutorial_AddCoinCat : TutorialBase
{
    const int ROLL_COIN = 0;
    const int WAIT_CAT = 1;
    const int CAT_OPEN = 2;

    /// <summary>
    /// Asked by OrderShopCatManager when it rolls a visitor's presents; true once, for the first
    /// visitor rolled while this step runs.
    /// </summary>
    public static bool ForcePresentCoin()
    {
        Tutorial_AddCoinCat step = GetRunning<Tutorial_AddCoinCat>();
        if (step == null || step.Progress != ROLL_COIN) return false;
        step.Progress = WAIT_CAT;
        return true;
    }

    public override void OnOrderShopFinishOpen(OrderShopCatManager cat)
    {
        if (Progress != WAIT_CAT || !cat.m_SpecialItemList.Exists(p => p.ItemId == (int)ItemList.COIN)) return;
        Progress = CAT_OPEN;
        OpenDialog("TUTORIAL_COIN_TITLE", "TUTORIAL_COIN_TEXT", m_Controller.m_orderFormPrefab);
    }

    public override void OnCloseButtonOnPanel()
    {
        if (Progress == CAT_OPEN) ClearDialog();
    }

    public override void OnClearOrder()
    {
        if (Progress == CAT_OPEN) Finish();
    }

    public override void OnCloseShopOrderDialog()
    {
        // Closed without filling it: wait for the coin cat's order to be opened again.
        if (Progress == CAT_OPEN) Progress = WAIT_CAT;
    }
}
