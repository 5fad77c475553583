using System;
using System.Collections;
using UnityEngine;

public class CrabAnimationManager : MonoBehaviour
{
	public enum AnimState
	{
		NONE = -1,
		START,
		MOVE,
		WAIT,
		TOUCH,
		END,
	}

	public exSprite m_CrabSprite;
	public exSprite m_CrabShadow;
	public bool m_IsBigAnimal;

	private float m_BigCrabLimit = 5f;
	private Vector3 m_StartPos;
	private Vector3 m_LastPos;
	private Vector3 m_TargetPos;
	private float m_DeltaTime;
	private CrabAnimationManager.AnimState m_AnimState;
	private float m_RandomWait;
	private bool m_IsTouched;
	private float m_BigCrabTimer;
	public TextMeshHelper m_Counter;
	private int m_TouchCount;
	private bool m_IsEnded;

	private void Start()
	{
		this.m_StartPos = this.transform.localPosition;
		this.m_CrabSprite.color = Color.clear;
		this.m_CrabShadow.color = Color.clear;
		this.m_BigCrabTimer = 0f;
		if (m_Counter != null) {
			this.m_Counter.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// The big crab's touch window counts only after the first touch and stops once it is
		// leaving.
		if (this.m_IsBigAnimal && this.m_IsTouched && this.m_AnimState != CrabAnimationManager.AnimState.END) {
			this.m_BigCrabTimer += Time.deltaTime;
		}
		switch (this.m_AnimState) {
		case CrabAnimationManager.AnimState.START:
			this.StartAnimation();
			break;
		case CrabAnimationManager.AnimState.WAIT:
			this.WaitAnimation();
			break;
		case CrabAnimationManager.AnimState.MOVE:
			this.MoveAnimation();
			break;
		case CrabAnimationManager.AnimState.TOUCH:
			this.TouchAnimation();
			break;
		case CrabAnimationManager.AnimState.END:
			this.EndAnimation();
			break;
		default:
			break;
		}
	}

	private void StartAnimation()
	{
		this.m_DeltaTime += Time.deltaTime * 0.2f;
		// Walks 5 units right over 5 seconds, at a rate of 0.2 per second, fading in during the
		// first half.
		this.transform.localPosition = Vector3.Lerp(this.m_StartPos, new Vector3(this.m_StartPos.x + 5f, this.m_StartPos.y, this.m_StartPos.z), this.m_DeltaTime);
		if (this.m_DeltaTime <= 0.5f) {
			this.m_CrabSprite.color = Color.Lerp(Color.clear, Color.white, this.m_DeltaTime * 2f);
			this.m_CrabShadow.color = Color.Lerp(Color.clear, Color.white, this.m_DeltaTime * 2f);
		}
		if (this.m_DeltaTime >= 1f) {
			this.m_DeltaTime = 0f;
			this.m_LastPos = this.transform.localPosition;
			this.m_AnimState = CrabAnimationManager.AnimState.WAIT;
		}
	}

	private void WaitAnimation()
	{
		this.m_DeltaTime += Time.deltaTime;
		if (this.m_DeltaTime >= 1f) {
			this.m_DeltaTime = 0f;
			this.m_LastPos = this.transform.localPosition;
			// Checked once per second: about a 10 % chance to leave, otherwise an 18 % chance to
			// start a move to within 3 units either side of the walk end point.
			if (UnityEngine.Random.value < 0.1f) {
				this.m_AnimState = CrabAnimationManager.AnimState.END;
			}
			else if (UnityEngine.Random.value < 0.2f) {
				this.m_TargetPos = new Vector3(this.m_StartPos.x + 5f + UnityEngine.Random.Range(-3f, 3f), this.m_LastPos.y, this.m_LastPos.z);
				this.m_AnimState = CrabAnimationManager.AnimState.MOVE;
			}
		}
	}

	private void MoveAnimation()
	{
		this.m_DeltaTime += Time.deltaTime * 0.3f;
		this.transform.localPosition = Vector3.Lerp(this.m_LastPos, this.m_TargetPos, this.m_DeltaTime);
		if (this.m_DeltaTime >= 1f) {
			this.m_DeltaTime = 0f;
			this.m_AnimState = CrabAnimationManager.AnimState.WAIT;
		}
	}

	private void TouchAnimation()
	{
		this.m_DeltaTime += Time.deltaTime;
		if (this.m_DeltaTime >= 3f) {
			this.m_DeltaTime = 0f;
			// Rest height differs for big and small crabs; it must match the heights used at line
			// 378.
			this.m_CrabSprite.transform.localPosition = new Vector3(0f, (!this.m_IsBigAnimal) ? 0.27f : 1.1f, 0f);
			this.m_CrabSprite.transform.localEulerAngles = Vector3.zero;
			// A big crab keeps wandering until its 5 s touch window has passed; a small crab
			// always leaves after one touch.
			this.m_AnimState = ((this.m_IsBigAnimal && this.m_BigCrabTimer <= this.m_BigCrabLimit) ? CrabAnimationManager.AnimState.WAIT : CrabAnimationManager.AnimState.END);
		}
		else {
			if (this.m_DeltaTime <= 0.1f) {
				// Jump up over 0.1 s then drop over 0.2 s; the factor clamps so the rest of the 3
				// s just holds.
				this.m_CrabSprite.transform.localPosition = Vector3.Lerp(new Vector3(0f, 0.25f, 0f), new Vector3(0f, 3f, 0f), this.m_DeltaTime * 5f);
			}
			else {
				this.m_CrabSprite.transform.localPosition = Vector3.Lerp(new Vector3(0f, 3f, 0f), new Vector3(0f, (!this.m_IsBigAnimal) ? 0.2f : 0.85f, 0f), (this.m_DeltaTime - 0.1f) * 5f);
			}
			// Spins half a turn over 0.2 s.
			this.m_CrabSprite.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0f, 0f, 180f), this.m_DeltaTime * 5f);
		}
	}

	private void EndAnimation()
	{
		this.m_DeltaTime += Time.deltaTime;
		this.transform.localPosition = Vector3.Lerp(this.m_LastPos, this.m_StartPos, this.m_DeltaTime);
		if (this.m_DeltaTime >= 0.5f) {
			this.m_CrabSprite.color = Color.Lerp(Color.white, Color.clear, (this.m_DeltaTime - 0.5f) * 2f);
			this.m_CrabShadow.color = Color.Lerp(Color.white, Color.clear, (this.m_DeltaTime - 0.5f) * 2f);
		}
		// m_IsEnded keeps the count decrement and the destroy coroutine to a single run, since
		// Update keeps calling this.
		if (this.m_DeltaTime >= 1f && !this.m_IsEnded) {
			this.m_IsEnded = true;
			if (this.m_IsBigAnimal) {
				// A small crab has already decremented the count when touched, so only big crabs
				// do it here.
				AnimalController.sInstance.DecrementCrabCount();
			}
			StartCoroutine(this.WaitDestroy());
		}
	}

	public void TouchAnimal()
	{
		if (this.m_IsBigAnimal) {
			// Touches after the window or while leaving give nothing.
			if (this.m_BigCrabTimer > this.m_BigCrabLimit || this.m_AnimState == CrabAnimationManager.AnimState.END) {
				return;
			}
			this.m_TouchCount++;
			if (this.m_TouchCount > 0) {
				// Counter grows and changes colour at 10 and 20 touches.
				this.m_Counter.GetComponent<TextMesh>().characterSize = ((this.m_TouchCount >= 20) ? 0.4f : ((this.m_TouchCount < 10) ? 0.2f : 0.3f));
				this.m_Counter.Color = ((this.m_TouchCount >= 20) ? new Color(0.976f, 0.275f, 0.435f) : ((this.m_TouchCount < 10) ? Color.white : Color.yellow));
				this.m_Counter.SetText(this.m_TouchCount.ToString());
				this.m_Counter.GetComponent<Animation>().Play("Counter");
				this.m_Counter.gameObject.SetActive(true);
			}
		}
		else {
			// A small crab rewards only its first touch.
			if (this.m_IsTouched) {
				return;
			}
			AnimalController.sInstance.DecrementCrabCount();
		}
		if (!this.m_IsTouched) {
			this.m_CrabSprite.color = Color.white;
			this.m_CrabShadow.color = Color.white;
		}
		this.m_IsTouched = true;
		GameController.CreateExpStar(base.gameObject, ItemList.WHEAT);
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.BarnEnter2, -1);
		// Each touch restarts the jump from the current position.
		this.m_DeltaTime = 0f;
		this.m_LastPos = this.transform.localPosition;
		this.m_AnimState = CrabAnimationManager.AnimState.TOUCH;
	}

	private IEnumerator WaitDestroy()
	{
		float deltatime = 0f;
		int count;
		do {
			count = 0;
			deltatime += Time.deltaTime;
			// Waits while experience star children remain, but after 5 seconds the count stays
			// zero and the object is destroyed anyway.
			if (deltatime < 5f) {
				foreach (Transform item in this.transform) {
					if (item.name == "ExpStar(Clone)") {
						count++;
						yield return null;
					}
				}
			}
		}
		while (count != 0);
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
