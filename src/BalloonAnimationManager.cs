using UnityEngine;
using System.Collections;

public class BalloonAnimationManager : MonoBehaviour
{
	public CatBalloonAnimationManager m_CatBalloonManager;
	public GameObject m_Line;
	public GameObject m_Light;
	public ParticleEmitter m_StarParticle;

	/// <summary>
	/// Hides the balloon, shows the star burst, speeds up the cat, then destroys this object one
	/// second later so the particles can play.
	/// </summary>
	public void TouchBalloon(bool isSoundOn)
	{
		GetComponent<exSprite>().enabled = false;
		m_Line.gameObject.SetActive(false);
		m_Light.gameObject.SetActive(false);

		m_StarParticle.gameObject.SetActive(true);
		m_StarParticle.emit = true;

		// ネコの速度が上がる
		m_CatBalloonManager.SpeedUp();

		if (isSoundOn)
		{
			// Plays the balloon sound only when sound is on.
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.BALLOON);
		}
		StartCoroutine(DestroyDelay());
	}

	private IEnumerator DestroyDelay()
	{
		yield return new WaitForSeconds(1.0f);
		Destroy(gameObject);
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
