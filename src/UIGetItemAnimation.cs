using UnityEngine;

/// <summary>
/// Flies an item icon from where it spawned to the storage icon, spinning and shrinking on the way,
/// then hides and destroys itself.
/// </summary>
public class UIGetItemAnimation : MonoBehaviour
{
	public	ItemList	m_GrowItem = 0;
	float				m_DeltaTime = 0f;
	float				m_AddTime;
	float				m_AddTimeLimit;
	Vector3				m_UIItemFirstPos;
	public	Vector3		m_UICropGoalPos;
	bool				m_DisableFlag = false;
	float				m_RotateAngle = 0f;
	exSprite			m_ThisSprite;
	Vector2				m_DefaultScale;
	Vector2				m_GoalScale;
	float				m_AddTime_W = 0.0f;
	// Use this for initialization
	void Start ()
	{
		m_ThisSprite = this.GetComponent<exSprite>();
		m_UIItemFirstPos = transform.localPosition;
		m_UICropGoalPos = new Vector3( 1.0f , 3f , 0f );
		m_GoalScale = new Vector2( 0.5f , 0.5f );
		m_AddTime = 0.001f;
		m_AddTimeLimit = 0.02f;	//def 0.02
		m_AddTime_W = 0.05f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		ItemAnimation();
	}
	
	public void SetItemSprite( ItemList item )
	{
		if ( m_ThisSprite == null )
		{
			m_ThisSprite = this.GetComponent<exSprite>();
		}
		// The enum value indexes the item table directly, so the ItemList order must match the
		// table rows.
		ItemListParam.InnerClass Iparam = GameController.sInstance.m_ItemList.Param[(int)item];
		ItemIconSprite icon = this.GetComponent<ItemIconSprite>();
		
		if ( Iparam.ShopType != ShopType.DECORATION 
		&& Iparam.ShopType != ShopType.SEASON 
		&& Iparam.ShopType != ShopType.NONSEASON )
		{
			// Anything not sold as decoration or season stock spins two full turns in flight;
			// decorations fly without rotating.
			m_RotateAngle = 720f;
			icon.SetSprite( item , new Vector2( 150f , 150f ) );
		}
		else
		{
			m_RotateAngle = 0f;
			Vector2 size = new Vector2( 120f , 120f );
			// Icon size follows DiamondSide; any value other than 1, 4, 9 or 16 keeps the 120
			// default.
			switch( Iparam.DiamondSide )
			{
			case 1:	
				size = new Vector2( 150 , 150f );	
				break;
			case 4:	
				size = new Vector2( 350f , 350f );	
				break;
			case 9:	
				size = new Vector2( 400f , 400f );	
				break;
			case 16: 
				size = new Vector2( 250f , 250f );	
				break;
			}
			icon.SetSprite( item , size );
		}
		// Read after SetSprite so the shrink starts from the size the icon was just given.
		m_DefaultScale = m_ThisSprite.scale;
	}
	
	public void WaitAnimation()
	{
		m_DeltaTime += m_AddTime_W;
		transform.localPosition = Vector3.Slerp( m_UIItemFirstPos , new Vector3( m_UIItemFirstPos.x - 20f , m_UIItemFirstPos.y - 5f , m_UIItemFirstPos.z ) , m_DeltaTime );
		if ( m_DeltaTime >= 1f )
		{
			m_DeltaTime = 0f;
			m_UIItemFirstPos = transform.localPosition;
		}
	}
	
	public void ItemAnimation()
	{
		// Once the flight is a tenth done the extra step grows 30% a frame, capped below at the
		// limit, so the item speeds up toward the end.
		if ( m_DeltaTime > 0.1f )
		{
			m_AddTime *= 1.3f;
		}
		if ( m_AddTime > m_AddTimeLimit )
		{
			m_AddTime = m_AddTimeLimit;
		}
		// Slerp and Lerp clamp t to 1, so going past 1 leaves the item parked at the goal.
		m_DeltaTime += Time.deltaTime * 1.2f + m_AddTime;
		transform.localPosition = Vector3.Slerp( m_UIItemFirstPos , m_UICropGoalPos , m_DeltaTime );
		if ( m_RotateAngle > 0f ) 
		{
			transform.localEulerAngles = Vector3.Lerp( Vector3.zero , new Vector3( 0f , 0f , m_RotateAngle ) , m_DeltaTime );
		}
		m_ThisSprite.scale = Vector2.Lerp( m_DefaultScale , m_GoalScale , m_DeltaTime );
		// The first frame past 1 hides the sprite and shakes the storage icon once; the object
		// then lingers until t passes 2 before it is destroyed.
		if ( m_DeltaTime > 1f )
		{
			if ( m_DisableFlag == false )
			{
				m_DisableFlag = true;
				GetComponent<exSprite>().color = Color.clear;
				string animName = "StrageIconShake";
				// The shake plays only if the parent has that clip; the sound plays either way.
				AnimationState anim = this.transform.parent.animation[animName];
				if( anim != null )
				{
					transform.parent.animation.Play( animName );
				}
				SoundManager.GetInstance().Play( SoundManager.SE.BarnEnter , -1 );
			}
			else
			{
				if ( m_DeltaTime > 2f )
				{
					m_DeltaTime = 0f;
					DestroyThis();
				}
			}
		}
	}	
	
	void DestroyThis()
	{
		Destroy( this.gameObject );
	}
}
