/// <summary>
/// Kinds of game events that TutorialController passes on to the running steps.
/// </summary>
public static class Tutorial
{
    public enum BuildingType
    {
        FACILITY,
    }

    public enum ButtonType
    {
        FACILITY_RETURN,
        FACILITY_COOK,
        FACILITY_CLOSE,
    }

    public enum PopupType
    {
        FACILITY,
    }
}
