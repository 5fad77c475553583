using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// シャッター得点アイテムBOXのコントローラー
/// </summary>
public class ShutterNormalBoxManager : MonoBehaviour
{
	public ItemList            m_ItemName;
	public TextMeshHelper  m_ItemCountText;
	public int                 m_Count;

	public exSprite m_ItemSpriteBig;

	void Start()
	{
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		m_ItemName = (ItemList)System.Enum.Parse(typeof(ItemList), this.name);

		var atlas = m_ItemSpriteBig.atlas;
		int index = atlas.GetIndexByName("Item000");
        m_ItemSpriteBig.SetSprite(atlas, index + (int)m_ItemName);
	}

	void Update()
	{

	}

	/// <summary>
	/// 自分のアイテムボックスの情報をセットする
	/// </summary>
	public void SetShutterBoxParam(ItemList item, int count)
	{
		m_Count = count;

		m_ItemName = item;
		var atlas = m_ItemSpriteBig.atlas;
		int index = atlas.GetIndexByName("Item000");
        m_ItemSpriteBig.SetSprite(atlas, index + (int)m_ItemName);

		// 得点アイテムの数だけ表示
		this.gameObject.SetActive(m_Count > 0);
		m_ItemCountText.SetText(UIController.GetItemCountText(m_Count));
	}

	/// <summary>
	/// 出力データから得点アイテムBOXの情報をセットする
	/// </summary>
	public void SetShutterBoxParam(Dictionary<ItemList, int> sortItems)
	{
		// The count is read from the player here rather than taken from the caller, so the sort
		// below sees current holdings.
		m_Count = PlayerController.GetItemCount(m_ItemName);

		bool contains = sortItems != null && sortItems.Keys.Contains(m_ItemName);

		// Requested items stay visible even when the player owns none, so the player can see what
		// is missing.
		this.gameObject.SetActive(m_Count > 0 || contains);

        // Red marks no stock at all, or fewer than the requested amount; the indexer is only
        // reached when contains is true.
        m_ItemCountText.Color = (m_Count <= 0 || (contains && m_Count < sortItems[m_ItemName])) ? Color.red : Color.black;
        m_ItemCountText.SetText(UIController.GetItemCountText(m_Count));
	}
}
