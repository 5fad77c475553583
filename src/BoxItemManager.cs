using UnityEngine;

public class BoxItemManager : MonoBehaviour
{
	public		exSpriteBorder	m_ShopItemButton;
	public		exSprite		m_ItemIcon;
	public		ItemList		m_ItemList;
	public		BoxCollider 	m_BoxCollider;
	public		int				m_UnLockLevel;
	public		int				m_ObjectId;
	// Use this for initialization
	void Start ()
	{
		ItemListParam itempara = GameController.sInstance.m_ItemList;
		// The object name must match an ItemList name exactly, or Enum.Parse throws.
		m_ItemList = (ItemList)System.Enum.Parse( typeof( ItemList ) , this.name );
		int indexId = m_ItemIcon.atlas.GetIndexByName("Item000");
		m_ItemIcon.SetSprite(m_ItemIcon.atlas ,indexId + (int)m_ItemList, false );
		
		m_UnLockLevel = itempara.Param[(int)m_ItemList].UnLockLevel;
		m_ObjectId = itempara.Param[(int)m_ItemList].ObjectId;
		
		int diaSize = 0;
		diaSize = itempara.Param[(int)m_ItemList].DiamondSide;
		// Only sizes 0, 1 and 4 are rescaled; larger footprints keep the scale they already have.
		if ( ( diaSize == 1 ) || ( diaSize == 0 ) )
		{
			switch ( m_ItemList )
			{
			case ItemList.BANANATREE:
			case ItemList.APPLETREE:
			case ItemList.CACAOTREE:
				m_ItemIcon.scale = new Vector2( 2.5f , 2.5f );
				break;
			default:
				m_ItemIcon.scale = new Vector2( 2f , 2f );
				break;
			}
		}
		else if ( diaSize == 4 )
		{
			switch ( m_ItemList )
			{
			// These buildings get a larger icon than other 2x2 items.
			case ItemList.FEEDMILL:
			case ItemList.BAKERY:
			case ItemList.DAIRY:
			case ItemList.FRYER:
			case ItemList.SMOKING:
			case ItemList.GRILL:
			case ItemList.BLENDER:
			case ItemList.POT:
			case ItemList.ICECREAMMAKER:
			case ItemList.KITCHEN:
			case ItemList.CAKEOVEN:
				m_ItemIcon.scale = new Vector2( 2.5f , 2.5f );
				break;
			default:
				m_ItemIcon.scale = new Vector2( 1f , 1f );
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void SetNyankoStatus()
	{
	}
}
