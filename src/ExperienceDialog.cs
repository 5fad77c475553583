using UnityEngine;

/// <summary>
/// Dialog whose only action is closing; FinishClose does not deactivate the object, unlike the
/// other dialogs.
/// </summary>
public class ExperienceDialog : PanelManager {

	protected override void StartOpen(){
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
	}

	public override void ButtonReleased( ButtonManager iButton ) {
		switch( iButton.name ) {
		case "CloseButton":
			UIController.CloseDialog(this.name,null);
			break;
		default:
			break;
		}
	}
}
