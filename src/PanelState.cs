/// <summary>
/// Steps of a dialog's open and close sequence, in the order PanelManager runs them.
/// </summary>
public enum PanelState
{
    NONE,
    START_OPEN,
    OPEN,
    FINISH_OPEN,
    OPENED,
    START_CLOSE,
    CLOSE,
    FINISH_CLOSE,
}
