using UnityEngine;

public class ShutterBoxManager : MonoBehaviour {
	public ItemList m_ItemName;

	public exSprite[] m_ItemSpriteList;
	public TextMeshHelper m_ItemCountText;
	public int m_Count;

	public exSprite m_MoveItemSprite;
	public TextMeshHelper m_MoveItemCount;

	public GameObject m_SoldOutObj;
	public exSprite m_SoldOutSprite;

	public Animation m_CounterBaseAnimation;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Sets the item and count. One sprite shows per 10 in stock, at least 1 when any is left and
	/// at most 9, e.g. 5 gives 1, 35 gives 3, 200 gives 9.
	/// </summary>
	public void SetShutterBoxParam(ItemList item, int count){
		m_Count = count;
		m_ItemName = item;
		exAtlas atlas = m_ItemSpriteList [0].atlas;
		// Item sprites are laid out in the atlas from "Item000" in ItemList order.
		int baseIndex = atlas.GetIndexByName ("Item000");
		int spriteCount = m_Count/10;
		if (spriteCount <= 0) {
			spriteCount = m_Count <= 0 ? 0 : 1;
		} else if (spriteCount >= 9) {
			spriteCount = 9;
		}

		for (int i = 0; i < m_ItemSpriteList.Length; i++) {
			m_ItemSpriteList [i].SetSprite (atlas, baseIndex + (int)item, false);
			m_ItemSpriteList [i].gameObject.SetActive (i < spriteCount);
		}

		m_MoveItemSprite.SetSprite (atlas, baseIndex + (int)item, false);

		m_SoldOutSprite.SetSprite (atlas, baseIndex + (int)item, false);

		// A zero or negative count shows red text and the sold-out mark, and hides the moving
		// item.
		if (m_Count > 0) {
			m_MoveItemCount.Color = Color.black;
			m_ItemCountText.Color = Color.black;
            m_SoldOutObj.SetActive(false);
			m_MoveItemSprite.gameObject.SetActive (true);
		} else {
			m_MoveItemCount.Color = Color.red;
			m_ItemCountText.Color = Color.red;
            m_SoldOutObj.SetActive(true);
			m_MoveItemSprite.gameObject.SetActive (false);
		}
		m_MoveItemCount.SetText(m_Count.ToString());
		m_ItemCountText.SetText(m_Count.ToString());
		m_MoveItemSprite.transform.name = m_ItemName.ToString ();
	}

	/// <summary>
	/// Updates only the count; the sprites set by the other overload are kept.
	/// </summary>
	public void SetShutterBoxParam(int count){
		m_Count = count;
		int spriteCount = m_Count/10;
		if (spriteCount <= 0) {
			spriteCount = m_Count <= 0 ? 0 : 1;
		} else if (spriteCount >= 9) {
			spriteCount = 9;
		}
		for (int i = 0; i < m_ItemSpriteList.Length; i++) {
			m_ItemSpriteList [i].gameObject.SetActive (i < spriteCount);
		}
		if (m_Count > 0) {
			m_MoveItemCount.Color = Color.black;
			m_ItemCountText.Color = Color.black;
			m_SoldOutObj.SetActive(false);
			m_MoveItemSprite.gameObject.SetActive (true);
		} else {
			m_MoveItemCount.Color = Color.red;
			m_ItemCountText.Color = Color.red;
			m_SoldOutObj.SetActive(true);
			m_MoveItemSprite.gameObject.SetActive (false);
		}
		m_MoveItemCount.SetText(m_Count.ToString());
		m_ItemCountText.SetText(m_Count.ToString());
		m_CounterBaseAnimation.Play ("ItemCounter");
	}
}
