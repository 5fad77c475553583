/// <summary>
/// The player's shop opens at level 3, after the level-up dialog to it has closed: the opening is
/// unlocked and ShopOrderManager.OpenShop plays it (camera, drumroll, clacker, stars, the shop cat
/// running to the counter) and saves it; the step ends when the shop has opened. A shop already
/// open (ShopLevelController counts it open at a start at level 3 or above) is not opened again:
/// the step ends as it begins, unshown.
/// </summary>
public class Tutorial_OpenPlayerShop : TutorialBase
{
    public override bool CanStart()
    {
        return !PanelManager.IsVisible() && PlayerController.GetDummyLevel() >= 3;
    }

    protected override void OnBegin()
    {
        m_Controller.UnlockedOpenPlayerShop = true;
        if (ShopLevelController.IsOpened())
        {
            Finish();
            return;
        }
        ShopOrderManager.sInstance.OpenShop();
    }

    public override void OnOpenPlayerShop()
    {
        Finish();
    }
}
