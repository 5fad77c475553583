using ex2D.Detail;
using UnityEngine;

public class ShopLevelDialog : PanelManager
{
	public TextMeshHelper m_ShopPopularityText;

	public TextMeshHelper m_ShopNyankoCountText;

	public TextMeshHelper m_ShopCatLineText;

	public TextMeshHelper m_ShopHintText;

	public TextMeshHelper m_HintText;

	public TextMeshHelper m_ShopLevelText;

	public TextMeshHelper m_ShopLevelMeterText;

	public exSpriteBorder m_ShopLevelMeter;

	public ExtendShopIconManager m_ExtendShop;

	public TextMeshHelper m_RankText;

	public RankObjectManager m_RankObject;

	public TextMeshHelper m_Ato;

	public TextMeshHelper m_De;

	public TextMeshHelper m_AddVisitorText;

	public TextMeshHelper m_ExtendFiendText;

	public TextMeshHelper m_CountText;

	public TextMeshHelper m_MaxText;

	public GameObject m_CountObjects;

	public GameObject m_NextOpenObjects;

	public override void ButtonReleased(ButtonManager iButton)
	{
		string buttonName;
		buttonName = iButton.name;
		// Only the button named "CloseButton" reacts; any other button release is ignored.
		if (buttonName != "CloseButton")
		{
			return;
		}
		UIController.CloseDialog(base.name, null);
	}

	protected override void StartOpen()
	{
		this.TextSet();
		this.UISet();
	}

	protected override void Open()
	{
	}

	protected override void FinishOpen()
	{
	}

	protected override void Opened()
	{
		base.CheckTouch();
	}

	protected override void StartClose()
	{
	}

	protected override void Close()
	{
	}

	protected override void FinishClose()
	{
		// The dialog is deactivated, not destroyed, so the next open runs TextSet again on the
		// same objects.
		base.gameObject.SetActive(false);
	}

	private void TextSet()
	{
		int shopLevel;
		shopLevel = ShopLevelController.GetShopLevel();
		// The next-expansion row starts shown on every open; only the limit-level branch hides it,
		// so reopening after reaching the limit must reach that branch.
		this.m_NextOpenObjects.SetActive(true);
		// A level above the limit matches neither branch and leaves the count row and max notice
		// as they were from the last open.
		if (shopLevel < ShopLevelController.GetLimitLevel())
		{
			this.m_CountObjects.SetActive(true);
			this.m_MaxText.gameObject.SetActive(false);
		}
		else if (shopLevel == ShopLevelController.GetLimitLevel())
		{
			this.m_MaxText.gameObject.SetActive(true);
			this.m_CountObjects.SetActive(false);
			this.m_NextOpenObjects.SetActive(false);
			this.m_MaxText.SetTextByKeyString("SHOPLEVEL_MAX", true);
		}
		// These labels are set on every branch, even when their rows are hidden at the limit.
		this.m_AddVisitorText.SetTextByKeyString("SHOPLEVEL_ADD_VISITOR", true);
		this.m_ExtendFiendText.SetTextByKeyString("SHOPLEVEL_EXTEND_FIELD", true);
		this.m_De.SetTextByKeyString("SHOPLEVEL_DE", true);
		this.m_Ato.SetTextByKeyString("SHOPLEVEL_REST", true);
		// The remaining experience is written even at the limit, where the count row is hidden.
		this.m_CountText.SetText(ShopLevelController.GetRemainExperienceToNextLevel().ToString());
		this.m_ExtendShop.UISet();
		this.m_RankObject.RankObjectUISet();
	}

	private void UISet()
	{
	}
}
