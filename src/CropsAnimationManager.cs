using System;
using UnityEngine;

public class CropsAnimationManager : MonoBehaviour
{
	public Transform m_Harvest;

	public GameObject m_UICropObj;

	public ItemList m_GrowItem;

	public bool m_IsSetCrops = true;

	private EX2D_AlphaAnimation m_AlphaScript;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void StartAlphaAnimation()
	{
		exSprite sprite = base.GetComponent<exSprite>();
		this.m_AlphaScript = base.GetComponent<EX2D_AlphaAnimation>();
		// 0.2 per frame finishes the fade in about six frames.
		this.m_AlphaScript.SetAnimation(sprite, EX2D_AlphaAnimation.AnimationType.FADE_OUT, 0.2f);
	}

	public void SetUICrops(ItemList item)
	{
		if (!this.m_IsSetCrops) {
			return;
		}
		GameObject uiCrop = (GameObject)UnityEngine.Object.Instantiate(this.m_UICropObj);
		// The copy is parented under the shutter icon and placed at the crop's screen point
		// through the UI camera.
		uiCrop.transform.parent = UIController.sInstance.m_ShutterIcon;
		Vector3 screenPoint = GameController.sInstance.m_MainCamera.WorldToScreenPoint(this.transform.position);
		uiCrop.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
		// z is set to 1 in local space after positioning so it sorts within the UI layer.
		uiCrop.transform.localPosition = new Vector3(uiCrop.transform.localPosition.x, uiCrop.transform.localPosition.y, 1f);
		uiCrop.GetComponent<UICropAnimation>().SetCropItemSprite(item);
	}
}
