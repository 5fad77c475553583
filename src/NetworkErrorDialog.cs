using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Error dialog: a main message and an error code line, with an idle icon animation.
/// </summary>
public class NetworkErrorDialog : PanelManager
{

	public TextMeshHelper m_MainText;
	public TextMeshHelper m_ErrorCordText;
	public exSpriteAnimation m_IconAnimation;

	private const string IconAnimationName = "waitflont";

	public override void ButtonReleased (ButtonManager iButton)
	{
		switch (iButton.name) {
		case "CloseButton":
			UIController.CloseDialog (this.name);
			break;
		default:
			break;
		}
	}

	protected override void Open ()
	{
	}

	protected override void FinishOpen ()
	{
	}

	protected override void Opened ()
	{
		CheckTouch ();

		// Restarts the icon only when it is not already playing, so reopening the dialog does not
		// reset the animation.
		if (!this.m_IconAnimation.IsPlaying (IconAnimationName)) {
			this.m_IconAnimation.Play (IconAnimationName);
		}
	}

	protected override void StartClose()
	{
	}

	protected override void Close()
	{
	}

	protected override void FinishClose()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reads errorLog[0] as the code and [1] as the message. A non-null list needs at least two
	/// entries, or indexing throws. Without them it falls back to NETWORK_ERROR_FATAL and code
	/// 1001.
	/// </summary>
	public void SetErrorText(List<string> errorLog = null) {
		if (errorLog != null && errorLog[1] != null) {
			this.m_MainText.SetText(errorLog[1]);
		} else {
			this.m_MainText.SetTextByKeyString("NETWORK_ERROR_FATAL");
		}

		if (errorLog != null && errorLog[0] != null) {
			this.m_ErrorCordText.SetText (GameString.GetString ("NETWORK_ERRORCODE") + errorLog [0]);
		} else {
			this.m_ErrorCordText.SetText (GameString.GetString ("NETWORK_ERRORCODE") + "1001");
		}
	}
}
