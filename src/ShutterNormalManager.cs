using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// シャッター得点アイテム画面のコントローラー
/// </summary>
public class ShutterNormalManager : MonoBehaviour
{
	public static ShutterNormalManager sInstance;

	public GameObject m_ShutterBoxPrefab;
	public Transform  m_ItemListObject;
	public Transform  m_ShutterTanaBg;
	public GameObject m_ShutterTanaHeader;
	public List<ItemList> m_SortItems;

	/// <summary>
	/// インスタンスの登録
	/// </summary>
	void Awake()
	{
		sInstance = this;
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	void Start()
	{
		SetInnerShutter();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{

	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	public void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		}
	}

	/// <summary>
	/// 内側のシャッター処理
	/// </summary>
	public void SetInnerShutter(Dictionary<ItemList, int> SortItems = null)
	{
		// Rebuilt from the hierarchy each time, so boxes must be configured before SortBoxes reads
		// m_Count.
		m_Boxes.Clear();
		foreach (Transform child in m_ItemListObject)
		{
			var boxManage = child.GetComponent<ShutterNormalBoxManager>();
			if (boxManage != null)
			{
				boxManage.SetShutterBoxParam(SortItems);
				m_Boxes.Add(boxManage);
			}
		}

		SortBoxes(SortItems == null ? null : SortItems.Keys.ToList());
	}

	/// <summary>
	/// アイテムボックスの表示順序を調整
	/// </summary>
	public void SortBoxes(List<ItemList> SortItems = null)
	{
		if (SortItems != null)
		{
			var sortBoxes = m_Boxes.Where(c => SortItems.Contains(c.m_ItemName)).ToList();
			// Requested boxes are pulled out and put in front, so they keep the count-then-ID
			// order among themselves.
			m_Boxes.Sort(new BoxesCompare());
			m_Boxes = m_Boxes.Except(sortBoxes).ToList();
			m_Boxes.InsertRange(0, sortBoxes);

            // This dereferences sInstance before the null check further down, so
            // ShutterParentManager must already exist here.
            for (int i = 0; i < ShutterParentManager.sInstance.m_SortFrames.Length; i++)
            {
                ShutterParentManager.sInstance.m_SortFrames[i].gameObject.SetActive(sortBoxes.Count > i);
            }
		}
		else
		{
			m_Boxes.Sort(new BoxesCompare());
            foreach (var sortFrame in ShutterParentManager.sInstance.m_SortFrames)
            {
                sortFrame.gameObject.SetActive(false);
            }
		}

		// オブジェクトの存在をチェック
		if (ShutterParentManager.sInstance != null)
		{
			int count = SortItems == null ? m_Boxes.Count(c => c.m_Count > 0) : m_Boxes.Count(c => c.m_Count > 0 || SortItems.Contains(c.m_ItemName));
			if (count > 0)
			{
				m_ShutterTanaHeader.SetActive(true);
				m_ShutterTanaBg.gameObject.SetActive(true);

				// The shelf is three boxes wide and each row is 145 units tall; count 7 gives row
				// 2 with a remainder, so the background sits on the third row.
				int row = count / 3;

				if (count % 3 == 0)
				{
					ShutterParentManager.sInstance.SetLimit(146 * (row > 3 ? row - 4 : 0) + 40);
					m_ShutterTanaBg.localPosition = new Vector3(185, (row - 1) * -145, 6.9f);
				}
				else
				{
					ShutterParentManager.sInstance.SetLimit(146 * (row > 3 ? row - 3 : 1) + 40);
					m_ShutterTanaBg.localPosition = new Vector3(185, row * -145, 6.9f);
				}

				// Up to nine boxes fit without scrolling, and up to twelve need only a small fixed
				// scroll, overriding the value set above.
				if (count <= 9)
				{
					ShutterParentManager.sInstance.SetLimit(0);
				}
				else if (count <= 12)
				{
					ShutterParentManager.sInstance.SetLimit(60);
				}
			}
			else
			{
				m_ShutterTanaHeader.SetActive(false);
				m_ShutterTanaBg.gameObject.SetActive(false);
			}
		}

		// 表示座標修整
		int j = 0;
		for (int i = 0; i < m_Boxes.Count; i++)
		{
			int column = i % 3;

			m_Boxes[i].transform.localPosition = new Vector3(column * 185, j * -145, 6);

			if (column == 2)
			{
				j++;
			}
		}
	}

	/// <summary>
	/// アイテムBOXソートクラス
	/// </summary>
	class BoxesCompare : Comparer<ShutterNormalBoxManager>
	{
		public override int Compare (ShutterNormalBoxManager x, ShutterNormalBoxManager y)
		{
			// アイテム保有数で比較
			if (x.m_Count != y.m_Count)
			{
				// Higher counts come first; ties fall back to ascending item number so the order
				// stays stable.
				return y.m_Count - x.m_Count;
			}
			// アイテムID順で並び順比較
			else
			{
				return (int)x.m_ItemName - (int)y.m_ItemName;
			}
		}
	}

	List<ShutterNormalBoxManager> m_Boxes = new List<ShutterNormalBoxManager>();
}
