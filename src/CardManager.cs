/*
 * Puts this card's item picture on every mark sprite at start, then switches it between open and
 * closed. Opening shows the face object and disables the box collider so the card can't be hit
 * again until it is closed.
 */
using UnityEngine;

public class CardManager : MonoBehaviour
{
	public ItemList m_ItemKind;
	public Transform m_OpenCard;
	public exSprite[] m_Mark = new exSprite[3];
	public exAtlas m_MainAtlas;

	void Start ()
	{
		int mainListNum = m_MainAtlas.GetIndexByName( "Item000" );

		for (int i = 0; i < m_Mark.Length; i++)
		{
			// The sprite index is the ItemList value added to the atlas index of "Item000", so a
			// kind of 3 picks the third sprite after it.
			m_Mark[i].SetSprite( m_MainAtlas, (int)m_ItemKind + mainListNum, false );
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void CardOpen()
	{
		m_OpenCard.gameObject.SetActive( true );
		this.GetComponent<BoxCollider>().enabled = false;
	}

	public void CardClose()
	{
		m_OpenCard.gameObject.SetActive( false );
		this.GetComponent<BoxCollider>().enabled = true;
	}

	public void CardDestroy()
	{
		Destroy( this.gameObject );
	}

}
