using UnityEngine;

public class StrageMeterAnimation : MonoBehaviour {

	/// <summary>
	/// Sprite offset along x for a full storage meter.
	/// </summary>
	private static readonly float m_MaxMeterPoint = 420f;

	public exSprite m_Sprite;

	bool			m_AnimationFlag;
	float			m_DeltaTime;
	float			m_MeterGoalPoint;
	float			m_Rate = 1f;
	float			m_AddTimer = 0.015f;


	void Start()
	{
	
	}

	void Update()
	{
		if( m_AnimationFlag )
		{
			Animate();
		}
	}

	public void SetParam( int itemCount, int maxCount )
	{
		// For example, 30 of 60 items gives an offset of 210. A maxCount of 0 gives NaN or
		// infinity.
		m_MeterGoalPoint = (float)itemCount / (float)maxCount * m_MaxMeterPoint;
		m_AnimationFlag = true;
	}

	void Animate()
	{
		// Past 60% of the way the step shrinks by 3% each frame, so the meter eases in. The speed
		// depends on frame rate, not on time.
		if( m_DeltaTime > 0.6f )
		{
			m_Rate = 0.97f;
		}

		m_AddTimer *= m_Rate;
		m_DeltaTime += m_AddTimer;

		m_Sprite.offset = Vector2.Lerp( Vector2.zero, new Vector2( m_MeterGoalPoint, 0f), m_DeltaTime );

		// Resets the state so the next SetParam starts from zero.
		if( m_DeltaTime > 1f )
		{
			m_Rate = 1f;
			m_DeltaTime = 0f;
			m_AddTimer = 0.015f;
			m_AnimationFlag = false;
		}
	}


}
