/// <summary>
/// The bakery, from the level that opens it: a dialog tells to buy it in the shop, have it built
/// and cook in it; the ghost hand points at the shop button until the shop opens, and at the
/// bakery once its building is completed. The step ends when something is put to cook.
/// </summary>
public class Tutorial_Bakery : TutorialBase
{
    const int EXPLAIN = 0;
    const int BUILD = 1;
    const int COOK = 2;

    public override bool CanStart()
    {
        return !PanelManager.IsVisible() && IsUnlocked(ItemList.BAKERY);
    }

    protected override void OnBegin()
    {
        OpenDialog("TUTORIAL_BAKERY_TITLE", "TUTORIAL_BAKERY_TEXT", m_Controller.m_bakeryPrefab);
    }

    public override void OnCloseButtonOnPanel()
    {
        if (CurrentState != State.RUNNING || Progress != EXPLAIN) return;
        ClearDialog();
        Progress = BUILD;
        PointAt(m_Controller.m_ShopButton.transform);
    }

    public override void OnOpenShopDialog()
    {
        m_Controller.DeactiveGhostHand();
    }

    public override void OnBuildCompletion(Tutorial.BuildingType type)
    {
        if (Progress != BUILD || type != Tutorial.BuildingType.FACILITY) return;
        Progress = COOK;
        PointAt(GameController.sInstance.m_FacilityBox.transform.Find(ItemList.BAKERY.ToString()));
    }

    public override void OnTapButton(Tutorial.ButtonType type)
    {
        // A bakery built before this step began is cooked in at once.
        if (Progress == EXPLAIN || type != Tutorial.ButtonType.FACILITY_COOK) return;
        m_Controller.DeactiveGhostHand();
        Finish();
    }
}
