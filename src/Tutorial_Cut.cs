/// <summary>
/// Harvesting: once a field is ripe a dialog shows the ripe fields being tapped; the ghost hand
/// then points at a ripe field. The first harvest opens a second dialog (a harvest gives back the
/// seed and one more, m_twiceCropPrefab), and the step ends when that one is closed. A tap on a
/// field still growing shows its meter and leaves the step as it is.
/// </summary>
public class Tutorial_Cut : TutorialBase
{
    const int EXPLAIN = 0;
    const int HARVEST = 1;
    const int TWICE = 2;

    public override bool CanStart()
    {
        return !PanelManager.IsVisible() && Tutorial_Seed.FindField(FieldManager.FieldState.FINISH) != null;
    }

    protected override void OnBegin()
    {
        OpenDialog("TUTORIAL_CUT_TITLE", "TUTORIAL_CUT_TEXT", m_Controller.m_animeCutPrefab);
    }

    public override void OnCloseButtonOnPanel()
    {
        if (CurrentState != State.RUNNING) return;
        if (Progress == EXPLAIN)
        {
            ClearDialog();
            Progress = HARVEST;
            PointAt(Tutorial_Seed.FindField(FieldManager.FieldState.FINISH));
        }
        else if (Progress == TWICE)
        {
            ClearDialog();
            Finish();
        }
    }

    public override void OnHarvest(FieldManager field)
    {
        if (Progress != HARVEST) return;
        m_Controller.DeactiveGhostHand();
        Progress = TWICE;
        OpenDialog("TUTORIAL_TWICECROP_TITLE", "TUTORIAL_TWICECROP_TEXT", m_Controller.m_twiceCropPrefab);
    }
}
