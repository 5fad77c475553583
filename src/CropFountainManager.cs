using UnityEngine;

public class CropFountainManager : MonoBehaviour
{
	public ParticleEmitter m_Emitter;
	public GameObject[] m_StarList;
	public ItemList m_GrowItem;
	public int m_RandomStarCount;

	private float m_AddTime = 0.1f;
	private float m_DeltaTime;
	private bool m_FountainAnimFlag;
	private bool[] m_StarAnimatedFlag = new bool[5];

	private void Start()
	{
	}

	private void Update()
	{
		if (!this.m_FountainAnimFlag) {
			this.Animate();
		}
		else {
			this.AfterAnimTimer();
		}
	}

	public void Animate()
	{
		this.m_Emitter.emit = true;
		// Advances a fixed 0.1 per frame, not per second, so timing depends on frame rate; 11
		// frames end the emit phase.
		this.m_DeltaTime += this.m_AddTime;
		if (this.m_DeltaTime > 1f) {
			base.GetComponent<ParticleAnimator>().force = new Vector3(0f, -30f, 0f);
			// Always set to 5, so all five stars appear.
			this.m_RandomStarCount = 5;
			this.m_FountainAnimFlag = true;
			// A fresh flag array lets every star fire again on the next run.
			this.m_StarAnimatedFlag = new bool[5];
			this.m_DeltaTime = 0f;
		}
	}

	public void AfterAnimTimer()
	{
		this.m_DeltaTime += this.m_AddTime;
		if (this.m_DeltaTime > 0.5f && !this.m_StarAnimatedFlag[0]) {
			this.m_StarAnimatedFlag[0] = true;
			this.m_StarList[0].SetActive(true);
			this.m_StarList[0].GetComponent<ExperienceStar>().m_GrowItem = (ItemListProperty)this.m_GrowItem;
		}
		if (this.m_DeltaTime > 1f && !this.m_StarAnimatedFlag[1]) {
			this.m_StarAnimatedFlag[1] = true;
			this.m_StarList[1].SetActive(true);
			this.m_StarList[1].GetComponent<ExperienceStar>().m_GrowItem = (ItemListProperty)this.m_GrowItem;
		}
		if (this.m_DeltaTime > 1.5f && !this.m_StarAnimatedFlag[2]) {
			this.m_StarAnimatedFlag[2] = true;
			this.m_StarList[2].SetActive(true);
			this.m_StarList[2].GetComponent<ExperienceStar>().m_GrowItem = (ItemListProperty)this.m_GrowItem;
		}
		if (this.m_DeltaTime > 2f && !this.m_StarAnimatedFlag[3]) {
			// With fewer than four stars the emitter stops at the fourth slot.
			if (this.m_RandomStarCount > 3) {
				this.m_StarAnimatedFlag[3] = true;
				this.m_StarList[3].SetActive(true);
				this.m_StarList[3].GetComponent<ExperienceStar>().m_GrowItem = (ItemListProperty)this.m_GrowItem;
			}
			else {
				this.m_Emitter.emit = false;
			}
		}
		if (this.m_DeltaTime > 2.5f && !this.m_StarAnimatedFlag[4]) {
			if (this.m_RandomStarCount > 4) {
				this.m_StarAnimatedFlag[4] = true;
				this.m_StarList[4].SetActive(true);
				this.m_StarList[4].GetComponent<ExperienceStar>().m_GrowItem = (ItemListProperty)this.m_GrowItem;
			}
			else {
				this.m_Emitter.emit = false;
			}
		}
		if (this.m_DeltaTime > 3f) {
			this.m_Emitter.emit = false;
		}
		// At 0.1 per frame, 8 is 81 frames after the spray; gravity is then cleared and the object
		// hidden for reuse.
		if (this.m_DeltaTime > 8f) {
			base.GetComponent<ParticleAnimator>().force = Vector3.zero;
			this.m_DeltaTime = 0f;
			this.m_FountainAnimFlag = false;
			base.gameObject.SetActive(false);
		}
	}
}
