/*
 * Runs the order tutorial. A reset shows the label with a count of 3. ActiveIcon swaps in the
 * icon, and DeactiveIcon swaps it back and lowers the count to 2.
 */
using UnityEngine;



public class TutorialAnime_Order : TutorialAnimeBase
{
	public GameObject m_icon;
	public GameObject m_label;
	public TextMesh counter1;
	public TextMesh counter2;
	public TextMeshHelper title;

	private void SetCounter(int n)
	{
		string c = "" + n;
		counter2.text = counter1.text = c;
		// The title text is set again from its key each time the counter changes.
		title.SetTextByKeyString("NORMAL_MEMO_TITLE",true);
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		SetCounter(3);

		m_icon.SetActive(false);
		m_label.SetActive(true);

	}


	private void ActiveIcon()
	{
		m_icon.SetActive(true);
		m_label.SetActive(false);
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap);
	}

	private void DeactiveIcon()
	{
        m_icon.SetActive(false);
		m_label.SetActive(true);
		SetCounter(2);
	}

	private void PlayBasketSE()
	{
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.BasketTap);
	}

}
