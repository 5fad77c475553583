using UnityEngine;

public class CookButtonAnimationManager : MonoBehaviour
{
	public static CookButtonAnimationManager sInstance;
	public bool m_AnimateFlag;
	public exSprite m_ButtonSprite;
	public exSprite m_IconSprite;
	public Transform m_ButtonText;

	private Vector2 m_ButtonDefScale;
	private Vector2 m_IconDefScale;
	private Vector3 m_ButtonTextDefScale;
	private float m_Timer;
	/// <summary>
	/// Keyframe times in seconds: two pulses of 0.2 s up and 0.2 s down from 1 to 1.8 s, then rest
	/// until 2 s when the cycle restarts.
	/// </summary>
	private float[] m_Key = new float[6]
	{
		1f,
		1.2f,
		1.4f,
		1.6f,
		1.8f,
		2f
	};

	private void Awake()
	{
		sInstance = this;
	}

	private void Start()
	{
		this.m_ButtonDefScale = this.m_ButtonSprite.scale;
		this.m_IconDefScale = this.m_IconSprite.scale;
		// Text default is taken as one, not read from the transform, so any editor scale on it is
		// overwritten.
		this.m_ButtonTextDefScale = Vector3.one;
		this.m_AnimateFlag = true;
	}

	private void Update()
	{
		if (this.m_AnimateFlag) {
			this.Animate();
		}
	}

	private void Animate()
	{
		this.m_Timer += Time.deltaTime;
		// The first second of each cycle is idle, with scales left at their defaults.
		if (this.m_Timer < this.m_Key[0]) {
			return;
		}
		if (this.m_Timer < this.m_Key[1]) {
			// Up phase: grows to 110 % over 0.2 s; at timer 1.1 the factor is 0.5, giving 105 %.
			this.m_ButtonSprite.scale = Vector2.Lerp(this.m_ButtonDefScale, this.m_ButtonDefScale * 1.1f, (this.m_Timer - this.m_Key[0]) / (this.m_Key[1] - this.m_Key[0]));
			this.m_IconSprite.scale = Vector2.Lerp(this.m_IconDefScale, this.m_IconDefScale * 1.1f, (this.m_Timer - this.m_Key[0]) / (this.m_Key[1] - this.m_Key[0]));
			// Text keeps z at 1 so only x and y pulse.
			this.m_ButtonText.localScale = Vector3.Lerp(this.m_ButtonTextDefScale, new Vector3(this.m_ButtonTextDefScale.x * 1.1f, this.m_ButtonTextDefScale.y * 1.1f, 1f), (this.m_Timer - this.m_Key[0]) / (this.m_Key[1] - this.m_Key[0]));
		}
		else if (this.m_Timer < this.m_Key[2]) {
			this.m_ButtonSprite.scale = Vector2.Lerp(this.m_ButtonDefScale * 1.1f, this.m_ButtonDefScale, (this.m_Timer - this.m_Key[1]) / (this.m_Key[2] - this.m_Key[1]));
			this.m_IconSprite.scale = Vector2.Lerp(this.m_IconDefScale * 1.1f, this.m_IconDefScale, (this.m_Timer - this.m_Key[1]) / (this.m_Key[2] - this.m_Key[1]));
			this.m_ButtonText.localScale = Vector3.Lerp(new Vector3(this.m_ButtonTextDefScale.x * 1.1f, this.m_ButtonTextDefScale.y * 1.1f, 1f), this.m_ButtonTextDefScale, (this.m_Timer - this.m_Key[1]) / (this.m_Key[2] - this.m_Key[1]));
		}
		else if (this.m_Timer < this.m_Key[3]) {
			this.m_ButtonSprite.scale = Vector2.Lerp(this.m_ButtonDefScale, this.m_ButtonDefScale * 1.1f, (this.m_Timer - this.m_Key[2]) / (this.m_Key[3] - this.m_Key[2]));
			this.m_IconSprite.scale = Vector2.Lerp(this.m_IconDefScale, this.m_IconDefScale * 1.1f, (this.m_Timer - this.m_Key[2]) / (this.m_Key[3] - this.m_Key[2]));
			this.m_ButtonText.localScale = Vector3.Lerp(this.m_ButtonTextDefScale, new Vector3(this.m_ButtonTextDefScale.x * 1.1f, this.m_ButtonTextDefScale.y * 1.1f, 1f), (this.m_Timer - this.m_Key[2]) / (this.m_Key[3] - this.m_Key[2]));
		}
		else if (this.m_Timer < this.m_Key[4]) {
			this.m_ButtonSprite.scale = Vector2.Lerp(this.m_ButtonDefScale * 1.1f, this.m_ButtonDefScale, (this.m_Timer - this.m_Key[3]) / (this.m_Key[4] - this.m_Key[3]));
			this.m_IconSprite.scale = Vector2.Lerp(this.m_IconDefScale * 1.1f, this.m_IconDefScale, (this.m_Timer - this.m_Key[3]) / (this.m_Key[4] - this.m_Key[3]));
			this.m_ButtonText.localScale = Vector3.Lerp(new Vector3(this.m_ButtonTextDefScale.x * 1.1f, this.m_ButtonTextDefScale.y * 1.1f, 1f), this.m_ButtonTextDefScale, (this.m_Timer - this.m_Key[3]) / (this.m_Key[4] - this.m_Key[3]));
		}
		else if (this.m_Timer >= this.m_Key[5]) {
			this.m_Timer = 0f;
		}
	}

	public void StartAnimate()
	{
		this.m_AnimateFlag = true;
		this.m_Timer = 0f;
		this.m_ButtonSprite.scale = this.m_ButtonDefScale;
		this.m_IconSprite.scale = this.m_IconDefScale;
		this.m_ButtonText.localScale = this.m_ButtonTextDefScale;
	}

	/// <summary>
	/// Resets all three scales so a stop mid-pulse leaves no enlarged button.
	/// </summary>
	public void StopAnimate()
	{
		this.m_AnimateFlag = false;
		this.m_Timer = 0f;
		this.m_ButtonSprite.scale = this.m_ButtonDefScale;
		this.m_IconSprite.scale = this.m_IconDefScale;
		this.m_ButtonText.localScale = this.m_ButtonTextDefScale;
	}
}
