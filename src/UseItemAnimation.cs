using UnityEngine;

/// <summary>
/// Pop-up for a used item: it rises to m_lastPositionY while shrinking, stops its particle
/// emitters, fades, and destroys itself after about 1.25 s.
/// </summary>
public class UseItemAnimation : MonoBehaviour {

	//--------------
	[HideInInspector]
	public float	m_lastPositionY = 1.0f;
	//--------------
	
	private float	m_DeltaTime = 0;
	private exSprite	m_Sprite;
	private Vector3	m_FirstPos;
	private Vector3	m_LastPos;
	private ItemList m_Item;
	
	private bool m_EmitterOffFlag;

	/// <summary>
	/// Start reads m_Item, so the item has to be assigned here, before the clone's first frame.
	/// </summary>
	public static UseItemAnimation Instantiate( UseItemAnimation prefab ,ItemList item, Vector3 pos ){
		
		UseItemAnimation _object = (UseItemAnimation)GameObject.Instantiate( prefab, pos, Quaternion.identity );
		_object.m_Item = item;
		
		return _object;
	}
	
	// Use this for initialization
	void Start () {
		
		m_Sprite = gameObject.GetComponent<exSprite>();
		// Item sprites follow "Item000" in the atlas in ItemList order, so the enum value is an
		// offset from that index.
		int index = m_Sprite.atlas.GetIndexByName("Item000") ;
		m_Sprite.SetSprite( m_Sprite.atlas,index + (int)m_Item, false );

		//---------------
		float orthographicSize = TouchController.sInstance.m_GameCamera.orthographicSize;
		// Size 5 adds nothing; size 20 gives ratio 1, so the scale is 0.015 + 0.03 = 0.045.
		float sizeRatio = ( orthographicSize - 5f ) / 15f;
		float scaleUp = sizeRatio * 0.03f;

		m_Sprite.scale = new Vector2(
			0.015f + scaleUp,
			0.015f + scaleUp );
		
		//---------------
		EL_Singleton<SoundManager>.GetInstance().Play( SoundManager.SE.Seeding , -1 );
		
		m_FirstPos = transform.localPosition;
		// Only Y changes, so the pop moves straight up or down to m_lastPositionY.
		m_LastPos = new Vector3( m_FirstPos.x, m_lastPositionY, m_FirstPos.z );
	}
	
	// Update is called once per frame
	void Update () {
		Animate();
	}

	void Animate(){
		// The 0.8 factor stretches the 0..1 clock to 1 / 0.8 = 1.25 s.
		m_DeltaTime += Time.deltaTime * 0.8f;
		
		// Lerp clamps, so the shrink from 0.021 to 0.01 ends at 0.5 and then holds. From the first
		// frame this replaces the zoom-based scale set in Start.
		m_Sprite.scale = Vector2.Lerp( new Vector2(0.021f,0.021f),new Vector2(0.01f,0.01f),m_DeltaTime*2 );

		// The fade runs from 0.7 to 1.0. Between 0.3 and 0.7 the emitters are switched off
		// instead.
		if ( m_DeltaTime > 0.7f ){
			m_Sprite.color = Color.Lerp( Color.white , new Color(1,1,1,0) , (m_DeltaTime - 0.7f)/0.3f );
			
		} else if ( m_DeltaTime > 0.3f ){
			UnActiveEmitter();
			
		}
		
		transform.localPosition = Vector3.Lerp( m_FirstPos , m_LastPos , m_DeltaTime ) ;
		
		if ( m_DeltaTime > 1.0f ){
			GameObject.Destroy( gameObject );
		}
	}
	
	private void UnActiveEmitter(){
		// The flag limits the child scan to a single pass.
		if ( !m_EmitterOffFlag ){
			m_EmitterOffFlag = true;
			foreach( Transform child in transform){
				ParticleEmitter emitter = child.GetComponent<ParticleEmitter>();
				if( emitter != null ){
					emitter.emit = false;
				}
			}
		}
	}
	
}
