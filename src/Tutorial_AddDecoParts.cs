/// <summary>
/// Decorations, from level 2 (where the shop button is unlocked, GameController.DeBugAddLevel): the
/// shop button is shown and a dialog shows a decoration carried with the move arrows onto free
/// ground and decided. The ghost hand points at the shop button; the shop closed without buying
/// points it there again. The step ends when a decoration is placed.
/// </summary>
public class Tutorial_AddDecoParts : TutorialBase
{
    const int EXPLAIN = 0;
    const int OPEN_SHOP = 1;
    const int BUY = 2;
    const int PLACE = 3;

    public override bool CanStart()
    {
        return !PanelManager.IsVisible() && PlayerController.GetDummyLevel() >= 2;
    }

    protected override void OnBegin()
    {
        m_Controller.ActiveShopButton();
        OpenDialog("TUTORIAL_DECO_TITLE", "TUTORIAL_DECO_TEXT", m_Controller.m_animeAddDecoPartsPrefab);
    }

    public override void OnCloseButtonOnPanel()
    {
        if (CurrentState != State.RUNNING || Progress != EXPLAIN) return;
        ClearDialog();
        Progress = OPEN_SHOP;
        PointAt(m_Controller.m_ShopButton.transform);
    }

    public override void OnOpenShopDialog()
    {
        if (Progress != OPEN_SHOP) return;
        m_Controller.DeactiveGhostHand();
        Progress = BUY;
    }

    public override void OnCloseShopDialog()
    {
        if (Progress != BUY) return;
        Progress = OPEN_SHOP;
        PointAt(m_Controller.m_ShopButton.transform);
    }

    public override void OnOpenObjectMoveAssist(UnityEngine.GameObject obj)
    {
        if (Progress == EXPLAIN) return;
        m_Controller.DeactiveGhostHand();
        Progress = PLACE;
    }

    public override void OnPurchaseObject(ObjectManager obj)
    {
        if (GameController.sInstance.m_ItemList.Param[obj.m_ObjectType].ShopType != ShopType.DECORATION) return;
        m_Controller.DeactiveGhostHand();
        Finish();
    }
}
