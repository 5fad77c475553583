/*
 * Runs the planting tutorial. A reset hides every plot texture and shows 8 on the counter.
 * Action(i) reveals plot i, spawns a wheat item animation under it and lowers the counter, so the
 * first Action after a reset shows 7.
 */
using UnityEngine;

public class TutorialAnime_Seed : TutorialAnimeBase
{
	[SerializeField]
	private GameObject useItemSpritePrefab;

	public GameObject[] m_Texture;
	public GameObject m_Popup;
	public GameObject m_WheatIcon;
	public TextMesh m_WheatCounter1;
	public TextMesh m_WheatCounter2;

	public GameObject m_PopupWheatIcon;

	private int counter = 8;

	protected override void ResetAnimation()
	{
		base.ResetAnimation();
		for (int i = 0; i < m_Texture.Length; ++i)
		{
			m_Texture[i].SetActive(false);
		}
		this.counter = 8;
		m_WheatCounter1.text = m_WheatCounter2.text = "8";
		m_Popup.SetActive(false);
		m_WheatIcon.SetActive(false);
		m_PopupWheatIcon.SetActive(true);
	}


	private void Action(int i)
	{
		GameObject obj = m_Texture[i];
		obj.SetActive(true);

		//星作成
		base.CreateUseItemAnimation(obj.transform.position, ItemList.WHEAT, obj.transform);

		m_WheatCounter1.text = m_WheatCounter2.text = "" + (--counter);
	}

	private void ActiveWheatIcon()
	{
		m_PopupWheatIcon.SetActive(false);
		m_WheatIcon.SetActive(true);

		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap);
	}
}
