using UnityEngine;

/// <summary>
/// The axe, once the player has one (level 4 gives it): a dialog tells to tap a tree and drag the
/// axe onto it; the ghost hand points at a tree, and the step ends when a cat is sent to fell one.
/// Until then orders give no axes or pickaxes and show no presents (OrderShopCatManager,
/// OrderLineMenu). Another tool used meanwhile does not count. Felled trees never come back, and
/// the opening island has one tree within reach: a player who has felled it already has done what
/// the step shows, so with no tree within reach it ends as it begins, unshown.
/// </summary>
public class Tutorial_Ax : TutorialBase
{
    const int EXPLAIN = 0;
    const int TAP_TREE = 1;

    public override bool CanStart()
    {
        return !PanelManager.IsVisible() && PlayerController.GetItemCount(ItemList.AX) > 0;
    }

    /// <summary>A tree that can be tapped (in an opened area, its collider on), or null.</summary>
    static Transform TreeInReach()
    {
        foreach (Transform tree in GameController.sInstance.m_TreeBox.transform)
        {
            if (tree.collider != null && tree.collider.enabled) return tree;
        }
        return null;
    }

    protected override void OnBegin()
    {
        if (TreeInReach() == null)
        {
            Finish();
            return;
        }
        OpenDialog("TUTORIAL_AX_TITLE", "TUTORIAL_AX_TEXT", null);
    }

    public override void OnCloseButtonOnPanel()
    {
        if (CurrentState != State.RUNNING || Progress != EXPLAIN) return;
        ClearDialog();
        Progress = TAP_TREE;
        PointAt(TreeInReach());
    }

    public override void OnTapPopupItem(string name)
    {
        if (Progress == TAP_TREE && name == ItemList.AX.ToString()) m_Controller.DeactiveGhostHand();
    }

    public override void OnGoCat(string type)
    {
        if (Progress != TAP_TREE || type != "TREEDESTROY") return;
        m_Controller.DeactiveGhostHand();
        Finish();
    }
}
