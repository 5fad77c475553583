using UnityEngine;

/// <summary>
/// Asks a player whose age is not registered for the birth year and month before a ruby purchase
/// (AddRubyDialog opens it as "DialogBirth"). OK registers them on the server and closes; the
/// player then chooses the item again.
/// </summary>
public class BirthDialog : PanelManager
{
    public Keyboard m_YearButton;
    public Keyboard m_MonthButton;

    public override void ButtonReleased(ButtonManager iButton)
    {
        switch (iButton.name)
        {
        case "CloseButton":
            UIController.CloseDialog(name, null);
            break;
        case "YearButton":
            m_YearButton.Open(delegate(Keyboard.RESULT result, string text) { });
            break;
        case "MonthButton":
            m_MonthButton.Open(delegate(Keyboard.RESULT result, string text) { });
            break;
        case "OkButton":
            int year, month;
            // What can't be read as a number goes to the server as 0, which it refuses as an invalid birth date.
            int.TryParse(m_YearButton.GetText(), out year);
            int.TryParse(m_MonthButton.GetText(), out month);
            WebRequest.sInstance.UpdateUserAge(year, month,
                result => { UIController.CloseDialog(name, null); },
                () => { UIController.OpenNetworkErrorDialog(); });
            break;
        }
    }

    protected override void StartOpen()
    {
        m_YearButton.Clear();
        m_MonthButton.Clear();
    }

    protected override void FinishClose()
    {
        gameObject.SetActive(false);
    }
}
