using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class AnimalController : MonoBehaviour
{
	public static AnimalController sInstance;

	//ここにボクを生成してくださいな
	public MoleAnimationManager m_Mole;
	public MoleAnimationManager m_BigMole;
	public CrabAnimationManager m_Crab;
	public CrabAnimationManager m_BigCrab;
	public FishAnimationManager m_Fish;
	public FishAnimationManager m_BigFish;

	private FishAnimalController m_fishAnimalController;
	
	//生成する起点
	public Transform m_BeachBg;
	public Transform m_GrassSeaBg;
	
	float m_DeltaTime = 0f;

	int m_MolePoolCount;
	int m_CrabPoolCount;
	int m_FishPoolCount;

	//飽和防止のための、生成インターバルに達するとカウントアップする
	int m_MoleAddCount;
	int m_CrabAddCount;
	int m_FishAddCount;

	public Transform m_MoleBox;
	public Transform m_CrabBox;
	public Transform m_FishBox;

	float m_MoleSpawnTime = 60f;
	float m_CrabSpawnTime = 180f;
	float m_FishSpawnTime = 300f;

	int m_PoolLimit = 5;

	float m_BigMoleRate = 0.1f;
	float m_BigCrabRate = 0.1f;
	float m_BigFishRate = 0.1f;

	void Awake()
	{
		sInstance = this;
		m_fishAnimalController = this.GetComponent<FishAnimalController>();
	}

	//MapIDが将来 enumになっても大丈夫なように問答無用で List のままにしてるぞ☆
	List<int> m_MoleMapIds = new List<int>();

	// Update is called once per frame
	void Update()
	{
		// Nothing spawns and the pools never grow until the player is above level 4.
		if (PlayerController.GetLevel() > 4) {
			m_DeltaTime += Time.deltaTime;
			
			// About once a second each kind gets a 10% roll; a roll only spawns if its box is
			// under its pool count.
			if (m_DeltaTime > 1f) {
				if (UnityEngine.Random.value < 0.1f)
					AppearMole();
				if (UnityEngine.Random.value < 0.1f)
					AppearCrab();
				if (UnityEngine.Random.value < 0.1f)
					AppearFish();
				m_DeltaTime = 0;
			}

			//だんだんつよくなる
			if ((int)(Time.time / m_MoleSpawnTime) > m_MoleAddCount) {
				++m_MoleAddCount;
				if ((m_MolePoolCount < m_PoolLimit))
					++m_MolePoolCount;
			}
			if ((int)(Time.time / m_CrabSpawnTime) > m_CrabAddCount) {
				++m_CrabAddCount;
				if ((m_CrabPoolCount < m_PoolLimit))
					++m_CrabPoolCount;
			}
			if ((int)(Time.time / m_FishSpawnTime) > m_FishAddCount) {
				++m_FishAddCount;
				if ((m_FishPoolCount < m_PoolLimit))
					++m_FishPoolCount;
			}
		}
	}

	//追加と削除を忘れないようにしてくださいな
	public void AppearMole()
	{
		int count = m_MoleBox.childCount;
		if (count >= m_MolePoolCount)
			return;

		//0.1fで10％ もぐらは生成時にレッツ抽選！ でも10Lv以下なら小さい奴が出るのさ。
		bool isBig = UnityEngine.Random.value < m_BigMoleRate && PlayerController.GetLevel() >= 10 && m_MoleBox.FindChild("BigMole(Clone)") == null;

		//抜けてるリスト作っちゃう
		List<int> existMapIds = MapController.m_EmptyMapId.Except(m_MoleMapIds).ToList();
					
		//いっこでも意味あるやつあったら…
		if (existMapIds.Count > 0) {
			//出す出す
			MoleAnimationManager mole = (MoleAnimationManager)Instantiate(isBig ? m_BigMole : m_Mole);
						
			//お引越し
			mole.transform.parent = m_MoleBox;

			//よその地を選ぶ♡
			int mapID = existMapIds[UnityEngine.Random.Range(0, existMapIds.Count)];

			//既存リストに加える
			m_MoleMapIds.Add(mapID);
	
			//めるへぇーん☆
			Vector3 pos = MapController.GetPositionByMapID(mapID);
			// Big moles sit lower; z follows y so lower moles draw in front.
			mole.transform.localPosition = pos + new Vector3(0, isBig ? -0.8f : -0.3f, pos.y + 0.1f);

			//持患を植え付け
			mole.m_MapId = mapID;
		}
	}
		
	//うっわーしんだー ってとき呼んでくれていいのよ
	public void DeleteMoleMapId(int id)
	{
		// Removes every entry equal to id, not just the first.
		m_MoleMapIds = m_MoleMapIds.Where(c => c != id).ToList();
	}

	//もぐらのプールを減らします
	public void DecrementMoleCount()
	{
		// Shrinks the pool; nothing here stops it going below zero.
		m_MolePoolCount--;
	}

	//kanisan
	public void AppearCrab()
	{
		int count = m_CrabBox.childCount;
		if (count >= m_CrabPoolCount)
			return;

		//かに生成 
		bool isBig = UnityEngine.Random.value < m_BigCrabRate && PlayerController.GetLevel() >= 10 && m_CrabBox.FindChild("BigCrab(Clone)") == null;
		CrabAnimationManager crab = (CrabAnimationManager)Instantiate(isBig ? m_BigCrab : m_Crab);

		//お手手洗った？
		crab.transform.parent = m_CrabBox;
		
		//浜に落ちるためのオフセット
		//端っこの ちょっと外側

		float random = UnityEngine.Random.Range(20f, 40f);
		//量をでっちあげ
		float offset = -((random + 2) * 2);

		//そこにおけ
		crab.transform.position = new Vector3(m_BeachBg.position.x + offset, m_BeachBg.position.y + random, m_BeachBg.position.z - 5);
	}

	public void DecrementCrabCount()
	{
		m_CrabPoolCount--;
	}

	//魚がぞくぞく
	public void AppearFish()
	{
		int count = m_FishBox.childCount;
		if (count >= m_FishPoolCount)
			return;
		
		//隣の芝生
		bool isBig = UnityEngine.Random.value < m_BigFishRate && PlayerController.GetLevel() >= 10 && m_FishBox.FindChild("BigFish(Clone)") == null;
		FishAnimationManager fish = (FishAnimationManager)Instantiate(isBig ? m_BigFish : m_Fish);
		fish.Setup(m_fishAnimalController);

		//たーさんの魚
		fish.transform.parent = m_FishBox;
		
		fish.transform.position = new Vector3(m_GrassSeaBg.position.x - 5, m_GrassSeaBg.position.y, m_GrassSeaBg.position.z-2);
	}

	public void DecrementFishCount()
	{
		m_FishPoolCount--;
	}
	
}
