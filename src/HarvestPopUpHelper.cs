using UnityEngine;

/// <summary>
/// Shows unlocked harvest icons around a background whose size grows with the count.
/// </summary>
public class HarvestPopUpHelper : MonoBehaviour {

	public exSprite[] m_Icons;
	public exSprite m_Bg;

	Vector2[] m_BgScaleList = new Vector2[3]{ new Vector2(1,1), new Vector2(1.5f, 1.5f), new Vector2(2,2)};
	
	Vector3[] m_IconPositionList1 = new Vector3[2]{ new Vector3(-100, 200f, -1), new Vector3(-225, 100, -1)};
	Vector3[] m_IconPositionList2 = new Vector3[5]{  new Vector3(-100,275,-1), new Vector3(-230, 200f, -1), new Vector3(-330, 90, -1), new Vector3(-240, 330, -1),new Vector3(-360, 215, -1) };
	Vector3[] m_IconPositionList3 = new Vector3[]
	{
		new Vector3(-75, 360, -1),
		new Vector3(-200, 350, -1),
		new Vector3(-335, 305, -1),
		new Vector3(-420, 190, -1),
		new Vector3(-460, 85, -1),

		new Vector3(-160, 475, -1),
		new Vector3(-300, 470, -1),
		new Vector3(-430, 420, -1),
		new Vector3(-505, 305, -1),
		new Vector3(-550, 190, -1),
	};


	void Start()
	{
	}
	
	void Update()
	{
	}

	public void SetUI()
	{
		int	level = PlayerController.GetLevel();
		ItemListParam	itemParam = GameController.sInstance.m_ItemList;
		System.Collections.Generic.List<int>	lockSettingList = new System.Collections.Generic.List<int>();
		int itemDisplayCount = 0;
		for( int i = 0; i < m_Icons.Length; i++)
		{
			// Assumes the first m_Icons.Length entries of the item table line up with the icons by
			// index.
			lockSettingList.Add( itemParam.Param[i].UnLockLevel);
		}
		// Counts unlocked items only, so icons 0..count-1 are shown, which relies on lower indices
		// unlocking first.
		for ( int i = 0; i < lockSettingList.Count; i++)
		{
			if ( lockSettingList[i] <= level)
			{
				itemDisplayCount++;
			}
		}
		for (int i = 0; i < m_Icons.Length; i++){
			m_Icons[i].gameObject.SetActive ( false);
		}
		m_Bg.gameObject.SetActive ( true);
		// Layouts: up to 2 icons use the small set, 3 to 5 the middle set, 6 to 10 the large set;
		// more than 10 would overrun m_IconPositionList3.
		if ( itemDisplayCount > 5) {
			m_Bg.scale = m_BgScaleList[2];
			for (int i = 0; i < itemDisplayCount; i++)
			{
				m_Icons[i].gameObject.SetActive ( true);
				m_Icons[i].transform.localScale = new Vector3(1f, 1f, 1f);
				m_Icons[i].transform.localPosition = m_IconPositionList3[i];
			}
		} else if ( itemDisplayCount > 2) {
			m_Bg.scale = m_BgScaleList[1];
			for (int i = 0; i < itemDisplayCount; i++)
			{
				m_Icons[i].gameObject.SetActive ( true);
				m_Icons[i].transform.localScale = new Vector3(1f, 1f, 1f);
				m_Icons[i].transform.localPosition = m_IconPositionList2[i];
			}
		} else {
			m_Bg.scale = m_BgScaleList[0];
			for (int i = 0; i < itemDisplayCount; i++)
			{
				m_Icons[i].gameObject.SetActive ( true);
				m_Icons[i].transform.localScale = new Vector3(1f, 1f, 1f);
				m_Icons[i].transform.localPosition = m_IconPositionList1[i];
			}
		}
	}
}
