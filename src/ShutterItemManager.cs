using UnityEngine;

public class ShutterItemManager : MonoBehaviour
{
	public exSpriteFont m_CountFont;
	public exSprite     m_ItemIcon;
	public exSprite[]   m_ItemChildIcon = new exSprite[9];

	public ItemList m_ItemList;
	public int      m_Count;

	void Start()
	{
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		// The GameObject's name must match an ItemList member exactly, or Enum.Parse throws and
		// the box never gets its count or icon.
		m_ItemList = (ItemList)System.Enum.Parse(typeof(ItemList), this.name);
		int index = m_ItemIcon.atlas.GetIndexByName("Item000");

		// TNアイテムデータから所持数を取得
		m_Count = PlayerController.GetItemCount(m_ItemList);
		SetItemCount(m_Count);

        // Icon sprites sit in the atlas in item order right after "Item000", so the enum value is
        // the offset.
        m_ItemIcon.SetSprite(m_ItemIcon.atlas, index + (int)m_ItemList);
        foreach (exSprite itemChild in m_ItemChildIcon)
        {
            itemChild.SetSprite(m_ItemIcon.atlas, index + (int)m_ItemList);
        }
	}

	void Update()
	{
	}

	public void SetItemCount (int count, bool active = false)
	{
		m_Count = count;

		// 所持数が0かつ非アクティブ表示設定ならオブジェクトを非表示
		if (m_Count <= 0 && !active)
		{
			this.gameObject.SetActive (false);
			return;
		}
		// 所持数が0でもアクティブならオブジェクトを表示
		else
		{
			this.gameObject.SetActive (true);
		}

		m_CountFont.text = m_Count.ToString ();

		// アイテムアイコン背景の調整
		// 10の位からアイコン数を決める
		// 10未満のときは所持数があれば1、なければ0
		int iconCount = m_Count / 10;
		if (iconCount <= 0)
		{
			iconCount = (m_Count <= 0) ? 0 : 1;
		}
		// 9以上は9に調整
		else if (iconCount >= 9)
		{
			iconCount = 9;
		}

		// 所持数による調整
		for (int i = 0; i < m_ItemChildIcon.Length; i++)
		{
			// Assumes nine children; a shorter array shows fewer icons and a longer one is never
			// switched on past nine.
			m_ItemChildIcon[i].gameObject.SetActive(i < iconCount);
		}
	}
}
