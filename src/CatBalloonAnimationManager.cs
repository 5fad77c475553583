using System.Collections;
using UnityEngine;

public class CatBalloonAnimationManager : MonoBehaviour
{
	public enum CatState
	{
		NONE = -1,
	}

	public exSprite m_CatSprite;
	public exSprite m_Shadow;
	public float m_SpeedRate = 1f;

	private float FALL_TIME = 15f;
	private Vector3 START_POINT = new Vector3(-18f, 55f, -50f);
	private Vector3 END_POINT;
	private Vector2 SHADOW_START_SCALE = new Vector2(0.06f, 0.06f);
	private Vector2 SHADOW_END_SCALE = new Vector2(0.0154f, 0.0154f);
	private Vector3 SHADOW_START_POS = new Vector3(0f, -5f, 0.01f);
	private Vector3 SHADOW_END_POS = new Vector3(0f, -2.27f, 0.01f);

	private float m_Timer;
	private bool m_AnimateFlag;
	private Character m_CatCharactor;

	void Start()
	{
		m_CatCharactor = CatController.PurchaseNewCat();
		m_CatCharactor.Stop();
		START_POINT = GameController.sInstance.m_MainCamera.ViewportToWorldPoint(new Vector3(0.5f, 1f, 0f));
		// Starts 5 units above the top centre of the view so the cat enters from off screen; z is
		// forced to -50 to draw in front.
		START_POINT = new Vector3(START_POINT.x, START_POINT.y + 5f, -50f);
		END_POINT = MapController.GetCharaWalkPositionByMapID(193) + new Vector3(0f, 0f, -5f);
		// Fall time scales with the camera's orthographic size, so a zoomed-out view gives a
		// longer drop; at size 16 the 15 s base becomes 30 s.
		FALL_TIME *= GameController.sInstance.m_MainCamera.orthographicSize / 8f;
		m_AnimateFlag = true;
	}

	void Update()
	{
		if (m_AnimateFlag) {
			Animate();
		}
	}

	private void Animate()
	{
		// SpeedUp raises the rate by 0.5 per call, so the fall and the shadow fade both shorten
		// together.
		m_Timer += Time.deltaTime * m_SpeedRate;
		transform.localPosition = Vector3.Lerp(START_POINT, END_POINT, m_Timer / FALL_TIME);
		// The shadow only fades and grows in during the last 4 seconds; with FALL_TIME 15, shadowProgress
		// runs 0 to 1 between timer 11 and 15.
		if (m_Timer > FALL_TIME - 4f) {
			float shadowProgress = (m_Timer - (FALL_TIME - 4f)) / 4f;
			this.m_Shadow.scale = Vector2.Lerp(SHADOW_START_SCALE, SHADOW_END_SCALE, shadowProgress);
			this.m_Shadow.color = Color.Lerp(Color.clear, Color.white, shadowProgress);
			this.m_Shadow.transform.localPosition = Vector3.Lerp(SHADOW_START_POS, SHADOW_END_POS, shadowProgress);
		}
		// The flag is cleared before the coroutine starts so Finish runs only once.
		if (m_Timer > FALL_TIME) {
			m_AnimateFlag = false;
			m_Shadow.gameObject.SetActive(false);
			StartCoroutine(Finish());
		}
	}

	public void SpeedUp()
	{
		m_SpeedRate += 0.5f;
	}

	private IEnumerator Finish()
	{
		m_CatSprite.enabled = false;
		Transform balloonList = transform.FindChild("Cat/BalloonList");
		foreach (Transform item in balloonList) {
			// Every child of BalloonList must carry a BalloonAnimationManager or this throws.
			item.GetComponent<BalloonAnimationManager>().TouchBalloon(false);
		}
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.BALLOON, -1);
		m_CatCharactor.Restart();
		yield return new WaitForSeconds(1f);
		// The cat character restarted above lives on; only this animation object is destroyed,
		// after a 1 s delay.
		Object.Destroy(gameObject);
	}
}
