using UnityEngine;
using System;

/// <summary>
/// Parental gate shown before a purchase or the settings screen: the player must answer a
/// single-digit multiplication correctly before m_NextPanel is opened.
/// </summary>
public class ChargeProtectionDialog : PanelManager {

	public TextMeshHelper m_TitleText;
	public TextMeshHelper m_Title2Text;
	public TextMeshHelper m_CorrectText;
	public TextMeshHelper m_IncorrectText;

	public TextMeshHelper m_QuestionText;

	Keyboard m_CurrentKeyboard;
	public Keyboard m_InputAnswer;

	int q0;
	int q1;
	int q2;
	int q3;
	int answer;

	public PurchaseItemModel m_PurchaseItemModel = null;
	public PanelManager m_NextPanel = null;

	protected override void StartOpen(){
		m_InputAnswer.Clear ();


		// The question is regenerated on every open, so a previous answer cannot be reused.
		CreateQuestion ();

		QuestionTextSet ();

		TextSet ();
		FirstTextActiveSet ();
	}

	protected override void Open(){
	}
	
	protected override void FinishOpen(){
	}
	
	protected override void Opened() {
		CheckTouch();
	}


	
	
	protected override void StartClose() {

	}
	
	protected override void Close() {
	}
	
	protected override void FinishClose() {
		gameObject.SetActive(false);
	}
	
	public override void ButtonReleased( ButtonManager iButton ) {
		
		switch( iButton.name ) {
			
		case "CloseButton":
			UIController.CloseDialog(this.name,null);
			break;
			
		case "InputAnswer":
			m_CurrentKeyboard = m_InputAnswer.GetComponent<Keyboard>();
			m_CurrentKeyboard.Open((result, text) => {
				if (result == Keyboard.RESULT.SUCCESS){
					m_InputAnswer.SetText (text);
				}
				m_CurrentKeyboard = null;
			});
			break;
		case "OKButton":
			AnswerCheck();
			break;
		default:
			break;
		}
	}

	void CreateQuestion(){
		Debug.Log ("CreateQuestion");
		q0 = 0;
		q1 = 0;
		q2 = 0;
		q3 = 0;
		answer = 0;

		do{
			// Range(int,int) excludes the upper bound, so each factor is 1..9 and the answer is
			// 1..81, e.g. 7 x 8 = 56.
			q0 = UnityEngine.Random.Range (1, 10);
			q1 = UnityEngine.Random.Range (1, 10);
			answer = q0 * q1;
		}while(answer<0);

	}

	//問題をセットする
	public void QuestionTextSet(){
		string q_0 = q0.ToString ();
		string q_1 = q1.ToString ();
		m_QuestionText.SetText (q_0 + " x " + q_1+"=");
	}
	
	void TextSet() {
		m_TitleText.SetTextByKeyString("PROTECTION_TITLE");
		m_Title2Text.SetTextByKeyString("PROTECTION_QUESTION");
		m_IncorrectText.SetTextByKeyString("PROTECTION_INCORRECT");
	}
	
	void FirstTextActiveSet(){
		m_TitleText.gameObject.SetActive(true);
		m_Title2Text.gameObject.SetActive(true);
		m_QuestionText.gameObject.SetActive(true);
		m_IncorrectText.gameObject.SetActive(false);
		m_CorrectText.gameObject.SetActive(false);
		
	}

	void AnswerCheck(){
		// Plain string comparison: leading zeros or spaces in the input count as wrong, e.g. "056"
		// does not match 56.
		if (m_InputAnswer.GetText () == answer.ToString ()) {
			Success();
		} else {
			Failure();
		}
	}

	void Success(){

		// The next panel is chosen only after this dialog has finished closing; m_NextPanel must
		// be assigned, and names other than the two cases below open nothing.
		UIController.CloseDialog(this.name, () => 
		                         {
			switch(m_NextPanel.name){
			case "DialogAddRuby":
				Native.TrackPageView("/InputParentalGateSccess/Ruby");
				// Server log is skipped while the game is still booting; the page-view tracking
				// above is still sent.
				if(GameController.IsStartBoot()==false){
					WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/InputParentalGateSccess/Ruby") + "]");
				}
				AddRubyDialog addRubyDialog = UIController.GetDialog<AddRubyDialog>();
				if(addRubyDialog != null){
				addRubyDialog.gameObject.SetActive(true);
				addRubyDialog.PlayOpenAnimation("OpenDialog",addRubyDialog);}
				break;
			case "DialogConfig":
				Native.TrackPageView("/InputParentalGateSccess/Config");
				if(GameController.IsStartBoot()==false){
					WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/InputParentalGateSccess/Config") + "]");
				}
				UIController.OpenDialog("DialogConfig");
				break;
			default:
				break;
			}
		});

	}

	void Failure(){
		m_IncorrectText.gameObject.SetActive(true);
		m_Title2Text.gameObject.SetActive(false);
		m_InputAnswer.Clear ();

		// A wrong answer replaces the question with a new one instead of letting the player retry
		// the same one.
		CreateQuestion ();
		QuestionTextSet ();

		Native.TrackPageView("/InputParentalGateFailure");
		WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson ((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/InputParentalGateFailure") + "]");
	}
	
}
