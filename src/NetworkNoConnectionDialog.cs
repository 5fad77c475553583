using UnityEngine;

//--Dialog
//  |-Container
//    |-PlateObj
//    |-WaterObj
//    |-CloseButton
//    |-ButterflyObj
//    |-SpiderObj
//    |-MainText
//    |-RubyObj
//    | |-Icon
//    | |-Text
//    |-LoginBonusObj
//      |-Icon
//      |-Text
public class NetworkNoConnectionDialog : PanelManager
{
    public TextMeshHelper m_MainText;
    public GameObject m_RubyObject;
    public GameObject m_LoginBonusObject;
    public TextMeshHelper m_RubyText;
    public TextMeshHelper m_LoginBonusText;

    public override void ButtonReleased(ButtonManager iButton)
    {
        switch (iButton.name)
        {
        case "CloseButton":
            UIController.CloseDialog(name, null);
            break;
        }
    }

    protected override void StartOpen()
    {
        m_MainText.SetTextByKeyString ("NETWORK_NO_CONNECTION", true);
        m_RubyText.SetTextByKeyString ("NETWORK_NO_CONNECTION_ADDRUBY", true);
        m_LoginBonusText.SetTextByKeyString ("NETWORK_NO_CONNECTION_LOGINBONUS", true);
    }

    protected override void Open()
    {
    }

    protected override void FinishOpen()
    {
    }

    protected override void Opened()
    {
        CheckTouch ();
    }

    protected override void StartClose()
    {
    }

    protected override void Close()
    {
    }

    protected override void FinishClose()
    {
        // This releases the tutorial pause once the dialog has finished closing, just before the
        // object is deactivated.
        TutorialLine.StopTutorial = false;
        gameObject.SetActive (false);
    }

    /// <summary>
    /// This shows exactly one of the two reward panels. Any other type value leaves both panels as
    /// they were.
    /// </summary>
    public void SetDialog(string type)
    {
        switch (type)
        {
            case "Ruby":
                m_RubyObject.SetActive (true);
                m_LoginBonusObject.SetActive (false);
                break;

            case "LoginBonus":
                m_RubyObject.SetActive (false);
                m_LoginBonusObject.SetActive (true);
                break;
        }
    }
}
