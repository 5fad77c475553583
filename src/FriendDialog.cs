using UnityEngine;

public class FriendDialog : PanelManager
{
	/// <summary>
	/// Invite screen, serial-code entry, or an already-entered notice; the two tab buttons show
	/// which is active.
	/// </summary>
	private const int FriendMaxCount = 10;

	public GameObject m_InviteGameObject;
	public GameObject m_InputSerialGameObject;
	public GameObject m_AlreadyInputSerialGameObject;
	public GameObject m_CopyButton;

    public exSpriteBorder m_InviteButton;
    public exSpriteBorder m_InputSerialButton;

    public TextMeshHelper m_InviteButtonText;
    public TextMeshHelper m_InputSerialButtonText;

	public TextMeshHelper m_FriendTitle;
	public TextMeshHelper m_FriendSubTitle;

    public TextMeshHelper m_FriendCountText;
    public TextMeshHelper m_FiendCodeTitle;
    public TextMeshHelper m_FiendCodeText;

    public TextMeshHelper m_CopyText;
    public TextMeshHelper m_MailText;
    public TextMeshHelper m_TwitterText;
    public TextMeshHelper m_LineText;
    public TextMeshHelper m_FaceBookText;

	public GameObject m_FaceBookButton;
	public GameObject m_MailButton;
	public GameObject m_LineButton;
	public GameObject m_TwitterButton;

	private Keyboard m_CurrentKeyboard;

	public Keyboard m_InputButton;
	public TextMeshHelper m_InputSubTitle;
	public TextMeshHelper m_InputAttentionText;
	public TextMeshHelper m_FailureText;
	public TextMeshHelper m_InputText;
	public TextMeshHelper m_FriendCode;
	public TextMeshHelper m_AlreadyInputText;

	private string m_InviteCode = string.Empty;
    private Color m_ActiveBgBorderColor = new Color(0.9f, 0.435f, 0.06f, 1.0f);
    private Color m_NonActiveBgBorderColor = Color.white;
    private Color m_ActiveTextColor = Color.white;
    private Color m_NonActiveTextColor = new Color(0.23f, 0.114f, 0.0f, 1.0f);

	/// <summary>
	/// Guards the OK button so only one FriendInvite request is in flight at a time.
	/// </summary>
	private bool m_PushOkButtonFlag;
	private bool m_AlreadyInputSerialFlag;

	#region Button Function
	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
			case "CloseButton":

                UIController.CloseDialog(name);

				break;
			case "InviteButton":

				InviteUISet();

				break;
			case "SerialInputButton":

				// A player who has already entered a friend's code sees a notice instead of the
				// entry form.
				if(m_AlreadyInputSerialFlag)
				{
					AlreadyInputSerialUISet();
				}
				else
				{
					InputSerialUISet();
				}

				break;
			case "CopyButton":

				Native.CopyText(m_InviteCode);

				break;
			case "MailButton":

				break;
			case "TwitterButton":

				break;
			case "LineButton":

				// The share text template takes the invite code as its {0} argument.
				Native.PostLine(string.Format(GameString.GetString("LINETEXT"), m_InviteCode));

				break;
			case "FaceBookButton":

				break;
			case "InputButton":

				// キーボード開く
				m_CurrentKeyboard = m_InputButton.GetComponent<Keyboard>();
				
				// Keyboard is cleared on close of the callback whatever the result.
				m_CurrentKeyboard.Open((result, text) => 
				                    {
                    				if (result == Keyboard.RESULT.SUCCESS) {
                    				}

                    				m_CurrentKeyboard = null;
                				});
				
				break;
			case "OkButton":

				InputCheck();

				break;

			default:
				break;
		}
	}
	#endregion

#region Dialog AnimationFunction
	protected override void StartOpen()
	{
		TextSet();
		BorderCameraSet();

		m_InputButton.Clear();
		InviteUISet();
		// Serial tab stays hidden until invite info arrives, which sets m_AlreadyInputSerialFlag
		// that the tab depends on.
		m_InputSerialButton.gameObject.SetActive(false);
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
		gameObject.SetActive(false);
	}
#endregion 

	private void TextSet()
	{
		m_InputSerialButtonText.SetTextByKeyString("INPUT_SERIALCODE");
        m_InviteButtonText.SetTextByKeyString("INVITE_FRIEND");

		m_FriendTitle.SetTextByKeyString("FRIEND_TITLE");
		m_FriendSubTitle.SetTextByKeyString("FRIEND_SUBTITLE");

        m_FiendCodeTitle.SetTextByKeyString("INVITE_CODE_TITLE");

		m_CopyText.SetTextByKeyString("COPY");
		m_MailText.SetTextByKeyString("MAIL");
		m_TwitterText.SetTextByKeyString("TWITTER");
		m_LineText.SetTextByKeyString("LINE");
		m_FaceBookText.SetTextByKeyString("FACEBOOK");

		m_InputSubTitle.SetTextByKeyString("FRIEND_SERIALCODE_SUBTITLE");
		m_InputAttentionText.SetTextByKeyString("INPUT_ATTENTION");
		m_FailureText.SetTextByKeyString("INPUT_FAILURE");
		m_InputText.SetTextByKeyString("INPUT");
		m_AlreadyInputText.SetTextByKeyString("ALREADY_INPUT_FRIEND_SERIAL");
	}

    private void InviteUISet()
    {
		m_InviteGameObject.SetActive(true);
        m_InputSerialGameObject.SetActive(false);
        m_AlreadyInputSerialGameObject.SetActive(false);
            
        m_InviteButton.color = m_ActiveBgBorderColor;
        m_InviteButtonText.SetColor(m_ActiveTextColor);

        m_InputSerialButton.color = m_NonActiveBgBorderColor;
        m_InputSerialButtonText.SetColor(m_NonActiveTextColor);
            
		// The active tab's collider is disabled so pressing it again does nothing; the other tab's
		// is enabled.
		var inviteCollider = m_InviteButton.GetComponent<BoxCollider>();

        if(inviteCollider != null)
        {
            inviteCollider.enabled = false;
        }

		var serialCollider = m_InputSerialButton.GetComponent<BoxCollider>();

		if(serialCollider != null)
		{
			serialCollider.enabled = true;
		}

		WebRequest.sInstance.GetFriendInviteInfo((FriendInviteInfoModel result) => 
		    {
			// Shows remaining invites as maxInviteCount minus inviteCount.
			m_FriendCountText.SetText(string.Format(GameString.GetString("FRIEND_COUNT"), result.maxInviteCount - result.inviteCount));
   			m_InviteCode = result.inviteCode;
			m_FiendCodeText.SetText(m_InviteCode);
			m_AlreadyInputSerialFlag = result.alreadyInvite;

			m_InputSerialButton.gameObject.SetActive(true);
		});

		SNSCheck();

		// Switching back to the invite tab also re-allows an OK press.
		m_PushOkButtonFlag = false;	// OKボタンを押したかのフラグを解除
    }

	private void BorderCameraSet()
	{
		Camera borderCamera = null;

		// Outside the main scene no UIController exists, so the title screen's camera is used
		// instead.
		if(UIController.sInstance != null)
		{
			borderCamera = UIController.sInstance.m_UICamera;
		}
		else
		{
			borderCamera = GameObject.Find("TitleCamera").camera;
		}

		if(borderCamera != null)
		{
			m_InviteButton.renderCamera = borderCamera;
			m_InputSerialButton.renderCamera = borderCamera;
		}
	}

	private void InputSerialUISet()
	{
		m_InviteGameObject.SetActive(false);
		m_InputSerialGameObject.SetActive(true);
		m_AlreadyInputSerialGameObject.SetActive(false);

		m_InviteButton.color = m_NonActiveBgBorderColor;
		m_InviteButtonText.SetColor(m_NonActiveTextColor);
		
		m_InputSerialButton.color = m_ActiveBgBorderColor;
		m_InputSerialButtonText.SetColor(m_ActiveTextColor);
		
		var inviteCollider = m_InviteButton.GetComponent<BoxCollider>();
		
		if(inviteCollider != null)
		{
			inviteCollider.enabled = true;
		}
		
		var serialCollider = m_InputSerialButton.GetComponent<BoxCollider>();
		
		if(serialCollider != null)
		{
			serialCollider.enabled = false;
		}


		m_FailureText.gameObject.SetActive(false);
		m_FriendCode.SetText(string.Empty);
	}

	private void AlreadyInputSerialUISet()
	{
		m_InviteGameObject.SetActive(false);
		m_InputSerialGameObject.SetActive(false);
		m_AlreadyInputSerialGameObject.SetActive(true);
		
		m_InviteButton.color = m_NonActiveBgBorderColor;
		m_InviteButtonText.SetColor(m_NonActiveTextColor);
		
		m_InputSerialButton.color = m_ActiveBgBorderColor;
		m_InputSerialButtonText.SetColor(m_ActiveTextColor);
		
		var inviteCollider = m_InviteButton.GetComponent<BoxCollider>();
		
		if(inviteCollider != null)
		{
			inviteCollider.enabled = true;
		}
		
		var serialCollider = m_InputSerialButton.GetComponent<BoxCollider>();
		
		if(serialCollider != null)
		{
			serialCollider.enabled = false;
		}

	}

	private void InputCheck()
	{
		if(!m_PushOkButtonFlag)
		{
			m_PushOkButtonFlag = true;	//	二重送信阻止

            WebRequest.sInstance.FriendInvite(
				m_InputButton.GetText(),
				() => 
				{
					// Reset in both callbacks, so a failure lets the player retry.
					m_PushOkButtonFlag = false;	//	おされてないよー
					WebRequest.sInstance.GetPresentList();
					Debug.Log("invite!!!");
				},
				() => 
				{
					m_PushOkButtonFlag = false;	//	おされてないよー
					Debug.Log("failer");
				});
		}
	}

	private void InputSccess()	//	検索成功したと仮定
	{
	}
	
	private void InputFailure()		//	検索失敗したと仮定
	{
		m_InputButton.Clear();
		m_FailureText.gameObject.SetActive(false);
	}

	public void SNSCheck()
	{
		m_MailButton.SetActive(false);
		m_FaceBookButton.SetActive(false);
		m_TwitterButton.SetActive(false);
		// LINE sharing is shown only when its Android package is installed; other share buttons
		// stay hidden.
		m_LineButton.SetActive(Native.checkInstallPackage("jp.naver.line.android"));
	}
}
