using UnityEngine;

/// <summary>
/// Confirmation for buying a field extension; SetManager must be called before opening so the price
/// and purchase target are known.
/// </summary>
public class ExtendFieldDialog : PanelManager {

	private ExtendFieldManager m_ExtendFieldManager;

	//価格の表示用テキストメッシュ
	public TextMeshHelper m_PriceFont;

	//描画系
	public TextMeshHelper m_TitleFont;
	public TextMeshHelper m_DescriptionFont;
	public TextMeshHelper m_OKButtonFont;
	public TextMeshHelper m_NGButtonFont;
	
	protected override void StartOpen(){

			m_TitleFont.SetTextByKeyString ("EXTENDTITLE");
			m_DescriptionFont.SetTextByKeyString ("EXTENDDESCRIPTION");
			m_OKButtonFont.SetTextByKeyString ("EXTEND_FIELD_OK");
			m_NGButtonFont.SetTextByKeyString ("EXTEND_FIELD_NG");		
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
			this.m_ExtendFieldManager = null;
			break;
			

		case "ConsumeButton":
			// The dialog stays open if StartExtend returns false, so the player can close it or
			// try again.
			if(this.m_ExtendFieldManager != null && this.m_ExtendFieldManager.StartExtend()) {
				UIController.CloseDialog(this.name,null);
				this.m_ExtendFieldManager = null;
			}
			break;

		default:
			break;
		}
	}


	/// <summary>
	/// Shows the manager's price at once; the argument must not be null.
	/// </summary>
	public void SetManager(ExtendFieldManager mng){
		this.m_ExtendFieldManager = mng;
		this.m_PriceFont.SetText(this.m_ExtendFieldManager.GetPrice().ToString());
	}
}
