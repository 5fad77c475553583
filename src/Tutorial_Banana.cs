/// <summary>
/// The banana tree, from the level that opens it: a dialog shows a fruit tree watered to grow; the
/// ghost hand points at the shop button until the shop opens, and the step ends when a tree starts
/// to grow.
/// </summary>
public class Tutorial_Banana : TutorialBase
{
    const int EXPLAIN = 0;
    const int PLANT = 1;

    public override bool CanStart()
    {
        return !PanelManager.IsVisible() && IsUnlocked(ItemList.BANANATREE);
    }

    protected override void OnBegin()
    {
        OpenDialog("TUTORIAL_BANANA_TITLE", "TUTORIAL_BANANA_TEXT", m_Controller.m_animeBananaPrefab);
    }

    public override void OnCloseButtonOnPanel()
    {
        if (CurrentState != State.RUNNING || Progress != EXPLAIN) return;
        ClearDialog();
        Progress = PLANT;
        PointAt(m_Controller.m_ShopButton.transform);
    }

    public override void OnOpenShopDialog()
    {
        m_Controller.DeactiveGhostHand();
    }

    public override void OnTreeGrowStart(TreeManager tree)
    {
        if (Progress != PLANT) return;
        m_Controller.DeactiveGhostHand();
        Finish();
    }
}
