/// <summary>
/// From level 5, where visitors come (ShopLineManager._UnlockVisitor) and GameController.DeBugAddLevel
/// unlocks it, the order form button is shown (TutorialController hides it until this step ends) and
/// a dialog with the order form tells what it lists; the step ends when the dialog is closed.
/// </summary>
public class Tutorial_UnlockOrderFormButton : TutorialBase
{
    public override bool CanStart()
    {
        return !PanelManager.IsVisible() && PlayerController.GetDummyLevel() >= 5;
    }

    protected override void OnBegin()
    {
        m_Controller.ActiveOrderLineButton();
        OpenDialog("TUTORIAL_ORDERFORM_TITLE", "TUTORIAL_ORDERFORM_TEXT", m_Controller.m_orderFormPrefab);
    }

    public override void OnCloseButtonOnPanel()
    {
        if (CurrentState != State.RUNNING) return;
        ClearDialog();
        Finish();
    }
}
