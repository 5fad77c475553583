/// <summary>
/// Checks on the game's state that tutorial and field code share.
/// </summary>
public static class TutorialUtility
{
    /// <summary>True while the shop dialog is the open panel (the field's cats keep quiet then).</summary>
    public static bool IsOpeningShopDialog()
    {
        return PanelManager.m_CurrentPanel is ShopDialog;
    }
}
