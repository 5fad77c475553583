/*
 * Runs the beekeeping tutorial. Each bee box has three child bee animations. A reset shows every
 * box empty with hungry bees and sets the counter to 4. Action responds only to box 0: it plays
 * the harvest animation, switches the box sprite, makes the box jump, spawns an item animation and
 * lowers the counter.
 */
using UnityEngine;

public class TutorialAnime_Beekeeping : TutorialAnimeBase
{
	public exSprite[] m_bee;
	private exSpriteAnimation[] m_beeA;
	private exSpriteAnimation[] m_beeB;
	private exSpriteAnimation[] m_beeC;
	public GameObject m_popup;
	public GameObject m_icon;
	public TextMesh m_counter1;
	public TextMesh m_counter2;
	public GameObject m_popupIcon;

	private exAtlas atlas;
	private int emptySprite;
	private int waitSprite;

	private int counter = 4;

	private void _SetAnimation(int i, string animeName)
	{
		string animeA = "bee_a_" + animeName;
		string animeB = "bee_b_" + animeName;
		string animeC = "bee_c_" + animeName;
		this.m_beeA[i].Play(animeA);
		this.m_beeB[i].Play(animeB);
		this.m_beeC[i].Play(animeC);
	}

	protected override void Awake()
	{
		base.Awake();

		// The atlas comes from the first box, so m_bee needs at least one entry, and every box
		// uses this atlas.
		this.atlas = m_bee[0].atlas;
		this.emptySprite = atlas.GetIndexByName("bee_box_empty");
		this.waitSprite = atlas.GetIndexByName("bee_box");


		int max = m_bee.Length;
		m_beeA = new exSpriteAnimation[max];
		m_beeB = new exSpriteAnimation[max];
		m_beeC = new exSpriteAnimation[max];

		for (int i = 0; i < max; ++i)
		{
			Transform parent = m_bee[i].gameObject.transform;
			// Boxes are registered in m_bee order, so JumpAnimal(i) moves box i.
			AddAnimalJumpTarget(m_bee[i].gameObject);
			// Each box must have children named exactly BEE_A, BEE_B and BEE_C, each with an
			// exSpriteAnimation.
			m_beeA[i] = parent.FindChild("BEE_A").GetComponent<exSpriteAnimation>();
			m_beeB[i] = parent.FindChild("BEE_B").GetComponent<exSpriteAnimation>();
			m_beeC[i] = parent.FindChild("BEE_C").GetComponent<exSpriteAnimation>();
		}
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		this.counter = 4;

		m_counter1.text = m_counter2.text = "4";
		m_popup.SetActive(false);
		m_icon.SetActive(false);

		for (int i = 0; i < m_beeA.Length; ++i)
		{
			m_bee[i].SetSprite(atlas, emptySprite);
			m_bee[i].Commit();
			_SetAnimation(i, "hungry");
		}

		m_popupIcon.SetActive(true);
	}

	private void Action(int i)
	{
		// Any index other than 0 returns at once.
		if (i != 0) return;

		_SetAnimation(i, "harvest");


		JumpAnimal(i);

		//星作成
		base.CreateUseItemAnimation(m_bee[i].transform.position, ItemList.ASTRAGALUS, this.transform);


		m_bee[i].SetSprite(atlas, waitSprite);
		m_bee[i].Commit();
		// The counter is decremented before it is shown, so the first harvest after a reset shows
		// 3.
		m_counter1.text = m_counter2.text = "" + (--counter);
	}

	private void ActiveIcon()
	{
		m_icon.SetActive(true);
		m_popupIcon.SetActive(false);

		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PopUpTap);
	}


}
