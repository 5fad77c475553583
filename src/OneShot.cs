/*
 * Stops particle emission half a second after Start in every case. When m_LifeTime is positive,
 * DestroyWait also stops emission after that many seconds and destroys the object 3 seconds later;
 * for example, 2 removes it at 5 seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// パーティクル自動消去用スクリプト
/// </summary>
public class OneShot : MonoBehaviour
{
	public bool m_OneTimeEmit = false;
	public float m_LifeTime = -1f;
	
	void Start ()
	{
		if(m_LifeTime > 0)
		{
			StartCoroutine(DestroyWait(m_LifeTime));
		}
		StartCoroutine(StopEmit());
	}
	
	void Update ()
	{
	}

	public void SetOneShot(float time)
	{
		// Prevents a second destroy timer when Start has already scheduled one from m_LifeTime.
		if(m_LifeTime > 0)
		{
			return;
		}

		StartCoroutine(DestroyWait(time));
	}

	public IEnumerator StopEmit()
	{
			//0.5秒で遅すぎる場合は0.2秒～0.3秒ぐらいで調整を!!
			yield return new WaitForSeconds( 0.5f );
			GetComponent<ParticleEmitter>().emit = false;
	}
	
	public IEnumerator DestroyWait(float time)
	{
		yield return new WaitForSeconds( time );
		//timer[s]経過後に削除する
		GetComponent<ParticleEmitter>().emit = false;
		yield return new WaitForSeconds( 3.0f );
		Destroy(this.gameObject);
	}
}
