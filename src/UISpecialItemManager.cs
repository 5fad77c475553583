using UnityEngine;

public class UISpecialItemManager : MonoBehaviour
{
	public	exSprite	m_GetItem;
	public	exSpriteBorder m_CounterBase;
	public	TextMeshHelper m_ItemCountText;
	public  bool 		m_AddDummyMoneyFlag = false;
	public 	int			m_MoneyCount = -1;	//def
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Sprite names must run in ItemList order from Item000, since the frame is found by offset
	/// from it.
	/// </summary>
	public void SetItem( ItemList item , int itemCount , int animationType )
	{
		//Set Get Item Sprite
		int indexId = m_GetItem.atlas.GetIndexByName("Item000");
		m_GetItem.SetSprite(m_GetItem.atlas ,indexId + (int)item, false );
		if ( itemCount > 1 )
		{
			m_CounterBase.gameObject.SetActive( true );
			// Counts up to three digits use the base width of 120; each further digit adds 20, so
			// 12345 gives 160.
			int chaNum = itemCount.ToString().Length - 3;
			m_CounterBase.width = 120f + (( chaNum > 0 ) ? chaNum * 20f : 0 );
			m_ItemCountText.SetText(itemCount.ToString());
		}
		else
		{
			m_CounterBase.gameObject.SetActive( false );
		}
		
		//Animation
		animation.Play( "GetSpecialItemBox_" + animationType.ToString() );
		this.transform.FindChild( "PresentFuta" ).animation.Play( "GetSpecialItemFuta_" + animationType.ToString() );
		this.transform.FindChild( "Item" ).animation.Play( "GetSpecialItem_" + animationType.ToString() );
		
		//money
		if ( item == ItemList.COIN )
		{
			m_MoneyCount = itemCount;
		}
	}
	
	/// <summary>
	/// Called from the animation; coins add the money once however often it fires, other items play
	/// the storage sound.
	/// </summary>
	public void PlaySound()
	{
		if ( m_MoneyCount > 0 )
		{
			if ( m_AddDummyMoneyFlag == false )
			{
				m_AddDummyMoneyFlag = true;
				PlayerController.AddDummyMoney( m_MoneyCount , true );
			}
		}
		else
		{
			SoundManager.GetInstance().Play( SoundManager.SE.BarnEnter, -1 );
		}
	}
	
	public void DestroyThis()
	{
		Destroy( this.gameObject );
	}
}
