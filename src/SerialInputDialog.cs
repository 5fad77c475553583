using UnityEngine;

public class SerialInputDialog : PanelManager
{
    private const int					CAMPAIGN_ADVANCED_REGISTRATION = 1;
    
    public TextMeshHelper				m_SerialTitle;
    public TextMeshHelper				m_InputSubTitle;
    public TextMeshHelper				m_FailureText;
    public TextMeshHelper				m_InputText;
    public TextMeshHelper				m_InstructionsText;
    public Keyboard						m_InputButton;
    
    private Keyboard					m_CurrentKeyboard;
    
	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name) {
		case "CloseButton":
			UIController.CloseDialog(name, null);
			break;
			
		case "OkButton":
			InputCheck();
			break;
			
        case "InputButton":
			m_CurrentKeyboard = m_InputButton.GetComponent<Keyboard>();
			// The keyboard result and text are ignored here; the entered code is read from
			// m_InputButton when OK is pressed.
			m_CurrentKeyboard.Open(
				delegate(Keyboard.RESULT result, string text) {
					m_CurrentKeyboard = null;
				}		
			);
			break;
		}
	}
    
    protected override void StartOpen() 
    {
        SetText();
        // Clears the previous entry on every open so an old code is not sent again.
        m_InputButton.Clear();
    }

    protected override void Open() 
    {
    }

    protected override void FinishOpen() 
    {
    }

    protected override void Opened() 
    {
        CheckTouch();
    }

    protected override void StartClose() 
    {
    }

    protected override void Close() 
    {
    }

    protected override void FinishClose() 
    {
        // The dialog object is deactivated after closing, so it must be activated before it is
        // opened again.
        gameObject.SetActive(false);
    }

	private void SetText()
	{
		m_SerialTitle.SetTextByKeyString("INPUT_SERIAL_TITLE", true);
		m_InputSubTitle.SetTextByKeyString("INPUT_SERIAL_SUBTITLE", true);
		m_InputText.SetTextByKeyString("INPUT", true);
		m_InstructionsText.SetTextByKeyString("INPUT_SERIAL_ATTENTION", true);
	}
	
	// 등록코드 요청
	void InputCheck() {
		// Every code is sent under campaign type 1; the success and failure callbacks leave the
		// dialog unchanged.
		WebRequest.sInstance.InputSerialCode(CAMPAIGN_ADVANCED_REGISTRATION, m_InputButton.GetText(), 
			delegate {
				// 완료
		    },delegate {
				// 실패
			}
		);
	}
    
    void InputSccess() {
        
    }
}
