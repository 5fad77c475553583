using UnityEngine;

/// <summary>
/// Fades a dimming overlay in or out on request; only one instance is kept.
/// </summary>
public class BackGroundAnimation : MonoBehaviour
{
	public static BackGroundAnimation sInstance;

	// 変更対象スプライト
	public exSpriteBorder m_BackGround;

	// 変更フラグをもってきてアニメーションの方向
	private bool m_IsDark;

	private bool m_SetBgFlag = false;

	// αのあれ
	private float m_AlphaTimer = 0;

	// アニメーションの速度調整
	private float m_SpeedRate = 2f;

	private void Awake()
	{
		// Any later copy destroys itself, so sInstance keeps pointing at the first.
		if (sInstance != null)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			sInstance = this;
		}

		// Hidden until SetBg turns it on.
		gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (m_SetBgFlag)
		{
			Animate();
		}
	}

	public void SetBg(bool isDark)
	{
		m_IsDark = isDark;
		m_SetBgFlag = true;
		gameObject.SetActive(true);

		if (!m_IsDark)
		{
			// Position is reset only when fading to light.
			ResetPos();
		}
	}

	private void ResetPos()
	{
		transform.localPosition = new Vector3(0, 0, 440f);
	}

	private void Animate()
	{
		m_AlphaTimer += Time.deltaTime * m_SpeedRate;

		// Dark goes from clear to 50% black; light goes the other way. At speed 2 this takes half
		// a second.
		Color startColor = m_IsDark ? Color.clear : new Color(0, 0, 0, 0.5f);
		Color endColor = m_IsDark ? new Color(0, 0, 0, 0.5f) : Color.clear;

		m_BackGround.color = Color.Lerp(startColor, endColor, m_AlphaTimer);

		// The collider is on only while dark, so the overlay blocks touches only when it is shown.
		m_BackGround.GetComponent<BoxCollider>().enabled = m_IsDark;

		if (m_AlphaTimer >= 1)
		{
			m_SetBgFlag = false;
			m_AlphaTimer = 0;
			// At the end of the fade the overlay stays only when dark; a light fade hides it once
			// fully clear.
			m_BackGround.gameObject.SetActive(m_IsDark);
		}
		else
		{
			if (m_IsDark)
			{
				m_BackGround.gameObject.SetActive(m_IsDark);
			}
		}
	}
}
