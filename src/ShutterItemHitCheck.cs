using UnityEngine;

public class ShutterItemHitCheck : MonoBehaviour {

	public GameObject m_HitObj;
	public GameObject m_ItemCountBase;
	public exSpriteFont m_ItemCountFont;

	public ItemList m_Item;
	public int m_ItemCount;
	ShutterItemManager m_ShutterItemMng;

	// Use this for initialization
	void Start () {
		// Expects ShutterItemManager two levels up the hierarchy.
		m_ShutterItemMng = transform.parent.parent.GetComponent<ShutterItemManager>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerStay(Collider other){
		// Keeps the last object touching it; this is never cleared when the contact ends.
		m_HitObj = other.gameObject;
	}

	public void SetItem(ItemList item){
		m_Item = item;
	}

	public void SetCount(int num){
		m_ItemCount = num;
		m_ItemCountFont.text = m_ItemCount.ToString ();
		m_ItemCountBase.SetActive (true);
		// An empty slot cannot be hit.
		GetComponent<BoxCollider>().enabled = m_ItemCount > 0;
	}

	public void DecrementCount(int num = 1){
		m_ItemCount -= num;
		m_ItemCountFont.text = m_ItemCount.ToString ();
		m_ShutterItemMng.SetItemCount (m_ItemCount, true);
		// At zero or below the count shows red and the slot can no longer be hit.
		if (m_ItemCount <= 0) {
			m_ItemCountFont.topColor = Color.red;
			m_ItemCountFont.botColor = Color.red;
			GetComponent<BoxCollider>().enabled = false;
		} else {
			m_ItemCountFont.topColor = Color.black;
			m_ItemCountFont.botColor = Color.black;
		}
	}
}
