using UnityEngine;

/// <summary>
/// Spins this object's z angle without end; at rate 0.3 one turn takes about 3.3 seconds.
/// </summary>
public class BackLightAnimation : MonoBehaviour
{
	private float m_DeltaTime;
	private float m_SpeedRate = 0.3f;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		Animate();
	}

	private void Animate()
	{
		m_DeltaTime += Time.deltaTime * m_SpeedRate;
		transform.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, 360), m_DeltaTime);

		if (m_DeltaTime >= 1)
		{
			// Resets after a full turn; 360 and 0 degrees look the same, so the wrap can't be
			// seen.
			m_DeltaTime = 0f;
		}
	}

	public void SetSpeedRate(float rate)
	{
		m_SpeedRate = rate;
	}
}
