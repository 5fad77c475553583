using UnityEngine;

/// <summary>
/// Flies a gem to a random spot near the gem counter, then hides, shakes the counter and destroys
/// itself.
/// </summary>
public class UIGetRubyAnimation : MonoBehaviour
{
	float	m_DeltaTime = 0f;
	float m_AddTimeLimit;
	Vector3 m_UICoinFirstPos;
	Vector3 m_UICoinGoalPos;
	bool m_DisableFlag = false;
	float m_RandomX;
	float m_RandomSpeed;
	public int m_AddRubyCount;
	float		m_AddTime = 0.001f;	//def
	// Use this for initialization
	void Start ()
	{
		m_UICoinFirstPos = transform.localPosition;
		// A random x spreads several gems so they do not all land on one point.
		m_RandomX = Random.Range( -0.8f , 0f );
		m_UICoinGoalPos = new Vector3( m_RandomX , -2f , 0f );
		m_RandomSpeed = Random.Range( 0.01f , 0.03f );
		m_AddTimeLimit = 0.02f;	//def
		// Only a count of 100 gets a larger gem; every other count uses scale 1.
		switch( m_AddRubyCount )
		{
			case 100:
				GetComponent<exSprite>().scale = new Vector2( 1.5f , 1.5f );
				break;
			case 10:
				GetComponent<exSprite>().scale = new Vector2( 1f , 1f );
				break;
			default:
				GetComponent<exSprite>().scale = new Vector2( 1f , 1f );
				break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		CoinAnimation();
	}
	
	public void CoinAnimation()
	{
		if ( m_DeltaTime > 0.1f )
		{
			m_AddTime *= 1.3f;
		}
		if ( m_AddTime > m_AddTimeLimit )
		{
			m_AddTime = m_AddTimeLimit;
		}
		m_DeltaTime += Time.deltaTime * 1.2f + m_AddTime;
		transform.localPosition = Vector3.Slerp( m_UICoinFirstPos , m_UICoinGoalPos , m_DeltaTime );
		// Same timing as the item flight: hide and shake once past 1, destroy once past 2.
		if ( m_DeltaTime > 1f )
		{
			if ( m_DisableFlag == false )
			{
				m_DisableFlag = true;
				GetComponent<exSprite>().color = Color.clear;
				Transform rubyicon = UIController.sInstance.m_RubyIcon.transform;
				rubyicon.animation.Play( "CoinShake" );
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
