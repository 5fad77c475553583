using UnityEngine;

/// <summary>
/// Item pop for the UI layer: it falls from local y 100 to 0 while fading out.
/// </summary>
public class UseItemUIAnimation : MonoBehaviour {
	
	private float	m_DeltaTime = 0;
	private exSprite	m_Sprite;
	private Vector3	m_FirstPos = new Vector3( 1, 100, -1 );
	private Vector3	m_LastPos = new Vector3( 1, 0, -1	 );
	
	// Use this for initialization
	void Start () {
		m_Sprite = gameObject.GetComponent<exSprite>();
		EL_Singleton<SoundManager>.GetInstance().Play( SoundManager.SE.Seeding , -1 );
	}
	
	// Update is called once per frame
	void Update () {
		Animate();
	}

	void Animate(){
		// The step is fixed per frame, not per second, so the effect lasts about 34 frames at any
		// frame rate.
		m_DeltaTime += 0.03f;

		m_Sprite.color = Color.Lerp( Color.white , new Color(1,1,1,0) , m_DeltaTime );
		
		transform.localPosition = Vector3.Lerp( m_FirstPos , m_LastPos , m_DeltaTime ) ;
		
		if ( m_DeltaTime > 1.0f ){
			GameObject.Destroy( gameObject );
		}
	}
}
