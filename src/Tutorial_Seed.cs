using UnityEngine;

/// <summary>
/// Sowing: a dialog shows how a seed is dragged from a field's popup onto the field; once it is
/// closed the ghost hand points at an empty field, and the step ends when a seed is sown. A tap on
/// a field that is not empty leaves the hand where it is.
/// </summary>
public class Tutorial_Seed : TutorialBase
{
    const int EXPLAIN = 0;
    const int TAP_FIELD = 1;
    const int SOWING = 2;

    /// <summary>The string keys' middle part (TUTORIAL_SEED_TITLE, TUTORIAL_SEED_TEXT).</summary>
    protected virtual string Key { get { return "SEED"; } }

    protected virtual GameObject Picture { get { return m_Controller.m_animeSeedPrefab; } }

    /// <summary>The first field in this state, or null.</summary>
    public static FieldManager FindField(FieldManager.FieldState state)
    {
        foreach (Transform child in GameController.sInstance.m_FieldBox.transform)
        {
            FieldManager field = child.GetComponent<FieldManager>();
            if (field != null && field.m_State == state) return field;
        }
        return null;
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
        if (CurrentState != State.RUNNING || Progress != EXPLAIN) return;
        ClearDialog();
        Progress = TAP_FIELD;
        PointAt(FindField(FieldManager.FieldState.NONE));
    }

    public override void OnTapField(FieldManager field)
    {
        if (Progress != TAP_FIELD || field.m_State != FieldManager.FieldState.NONE) return;
        m_Controller.DeactiveGhostHand();
        Progress = SOWING;
    }

    public override void OnSeed(FieldManager field, ItemList item)
    {
        m_Controller.DeactiveGhostHand();
        Finish();
    }
}
