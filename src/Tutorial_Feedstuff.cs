using UnityEngine;

/// <summary>
/// Feeding: a dialog shows food dragged from the pen's popup onto the hungry hens; the ghost hand
/// then points at the coop. Once a fed hen has grown its egg, a second dialog (m_feedstuff2Prefab)
/// tells to tap the pen to collect it, and the step ends when it is collected. Food given to
/// another kind of animal does not count.
/// </summary>
public class Tutorial_Feedstuff : TutorialBase
{
    const int EXPLAIN = 0;
    const int FEED = 1;
    const int GROWING = 2;
    const int COLLECT = 3;

    /// <summary>The string keys' middle part; the second dialog's is this and "2".</summary>
    protected virtual string Key { get { return "FEEDSTUFF"; } }

    protected virtual ItemList Product { get { return ItemList.EGG; } }

    protected virtual GameObject Picture { get { return m_Controller.m_animeFeedstuffPrefab; } }

    protected virtual GameObject Picture2 { get { return m_Controller.m_feedstuff2Prefab; } }

    protected virtual GameObject PenBox { get { return GameController.sInstance.m_ChickenCoopBox; } }

    Transform Pen()
    {
        return PenBox.transform.childCount > 0 ? PenBox.transform.GetChild(0) : null;
    }

    public override bool CanStart()
    {
        return !PanelManager.IsVisible();
    }

    protected override void OnBegin()
    {
        OpenDialog("TUTORIAL_" + Key + "_TITLE", "TUTORIAL_" + Key + "_TEXT", Picture);
    }

    public override void OnCloseButtonOnPanel()
    {
        if (CurrentState != State.RUNNING || (Progress != EXPLAIN && Progress != COLLECT)) return;
        ClearDialog();
        if (Progress == EXPLAIN) Progress = FEED;
        // No pen yet (the apiary is bought in the shop): the hand points at the shop button.
        PointAt(Pen() ?? m_Controller.m_ShopButton.transform);
    }

    public override void OnFeed(AnimalManager animal)
    {
        if (Progress != FEED || (ItemList)animal.m_GrowItem != Product) return;
        m_Controller.DeactiveGhostHand();
        Progress = GROWING;
    }

    public override void OnGrowth(AnimalManager animal)
    {
        if (Progress != GROWING || (ItemList)animal.m_GrowItem != Product) return;
        Progress = COLLECT;
        OpenDialog("TUTORIAL_" + Key + "2_TITLE", "TUTORIAL_" + Key + "2_TEXT", Picture2);
    }

    public override void OnCompletionItem(ItemList item)
    {
        if (Progress != COLLECT || item != Product) return;
        m_Controller.DeactiveGhostHand();
        Finish();
    }
}
