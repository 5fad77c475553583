/*
 * Each frame moves the player cat 2 units left or right while an arrow key is held, flipping its x
 * scale to face that way, and asks the spawner for a drop when a timer passes 1.
 */
using UnityEngine;

public class MiniGameController2 : MonoBehaviour
{
	public	exSprite				m_PlayerCat;

	private	float					m_SpawnerTimer;

	private	int						m_SpawnCount; 
	private	int						m_MaxSpawnCount;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckTouch();
		SpawnCheck();
	}

	void CheckTouch()
	{
		//--------------キー入力--------------
		if( Input.GetKey( "left" ) )
		{
			m_PlayerCat.transform.localPosition	+= new Vector3( -2, 0, 0 );

			m_PlayerCat.scale					= new Vector2( -0.3f, 0.3f );
		}
		else if( Input.GetKey( "right" ) )
		{
			m_PlayerCat.transform.localPosition	+= new Vector3( 2, 0, 0 );

			m_PlayerCat.scale					= new Vector2( 0.3f, 0.3f );
		}

	}

	void SpawnCheck()
	{
		if( m_SpawnerTimer > 1 )
		{
			MiniGameSpawner.sInstance.Spawn();

			m_SpawnerTimer	= Random.Range( 0f, 0.05f );
		}

		// The timer gains 0.01 per frame, so after a reset to a random 0 to 0.05 the next spawn
		// comes about 96 to 101 frames later.
		m_SpawnerTimer	+= 0.01f;
	}

	void OnCollisionEnter( Collision collision )
	{

	}
}
