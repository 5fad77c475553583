using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DomesticAnimalManager : MonoBehaviour
{
	
	public enum AnimalType
	{
		CHICKEN = 0,//ニワトリ
		BEE,//ミツバチ
		COW,//ウシ
		PIG,//ブタ
	};
	
	/// <summary>
	/// Per animal type, indexed by AnimalType: 5 chickens, 6 bees, 5 cows, 5 pigs.
	/// </summary>
	public int[] m_AnimalMax = {5,6,5,5};
	public AnimalType m_AnimalType;	//動物のタイプ
	public int m_DomesticAnimalId;		//整地された畑のID
	public int m_DomesticAnimalProperId;//整地された畑の固有のID
	public GameObject m_DomesticAnimal;	//Animalが生まれる場所
	public GameObject m_AnimalsObject;	//動物のオブジェクト一覧
	public GameObject m_GetItem;			//植えられたときにタマゴを表示するアニメーション
	public int m_CurrentActiveAnimal;	//表示されているペットの数
	
	private int m_CompletionItemCount;//成長しているオブジェクト
	[EnumPropertyAttribute("ItemList")]
	public ItemListProperty m_GrowItem;
	public GameObject[] m_CompletionItem;
	public GameObject[] m_ExpStarList;
	
	private float m_LuckyExpRate = 0.1f;
	
	[SerializeField]
	private Vector2[] points;
	/// <summary>
	/// One flag per roaming point, marking points already taken by an animal so two animals do not
	/// head for the same spot.
	/// </summary>
	private bool[] alreadyPoint;
	
	// Use this for initialization
	public void Awake()
	{
		// Sized from the serialized points, so points must be set up before Awake runs.
		alreadyPoint = new bool[points.Length];
	}
	
	//アイテムが残っているかどうか
	public bool HasCompletionItem
	{
		get
		{
			return m_CompletionItemCount > 0;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	//ペットが空いているか、成長中かチェック
	//戻り値falseなら成長中、trueなら待機中のペットがいる。
	public bool CheckAnimalState()
	{
		foreach (Transform child in m_AnimalsObject.transform)
		{
			AnimalManager animalChild = child.GetComponent<AnimalManager>();
			if (animalChild != null)
			{
				if (animalChild.gameObject.activeSelf && animalChild.m_State == AnimalManager.AnimalState.NONE)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	//添付されているペットが全員成長中かどうかをチェック
	//戻り値true全員成長中、false待機中のペットがいる。
	public bool ActiveAnimalAllGrowing()
	{
		int activeCount = 0;
		int growingCount = 0;
		foreach (Transform child in m_AnimalsObject.transform)
		{
			AnimalManager animalChild = child.GetComponent<AnimalManager>();
			if (animalChild != null)
			{
				if(animalChild.gameObject.activeSelf)
				{
					activeCount++;
				}
				//ペットがいて、成長中かどうか
				if (animalChild != null && animalChild.gameObject.activeSelf && animalChild.m_State != AnimalManager.AnimalState.NONE)
				{
					growingCount++;
				}
			}
		}
		//現在出現中のペットが全員作成中なら
		if(activeCount == growingCount)
		{
			return true;
		}
		
		return false;
	}
	
	//現在、整地台に設定されているペットの数
	public int CheckCurrentActiveAnimal()
	{
		int currentAnimalCount = 0;
		foreach (Transform child in m_AnimalsObject.transform)
		{
			if (child.gameObject.activeSelf)
			{
				currentAnimalCount++;
			}
		}
		return currentAnimalCount;
	}
	
	//設定されていないペットの数
	public int CheckCurrentNonActiveAnimal()
	{
		int currentAnimalCount = 0;
		foreach (Transform child in m_AnimalsObject.transform)
		{
			if (!child.gameObject.activeSelf)
			{
				currentAnimalCount++;
			}
		}
		return currentAnimalCount;
	}
	
	//一つペットの枠を購入
	public bool PurchaseAnimal()
	{
		foreach(Transform child in m_AnimalsObject.transform)
		{
			//まだ設定されていないペットがいるか
			if(!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
				AnimalManager animal = child.GetComponent<AnimalManager>();
				if(animal != null)
				{
					animal.SetStart();
					animal.CreateEffect();
				}
				//設定できる
				return true;
			}
		}
		//全て設定されていて追加できない
		return false;
	}
	
	//家畜の待機状態が一つでもあるかのチェック
	//戻り値true：すべて成長中、false：待機中の家畜がいる
	public bool AllAnimalStateChack()
	{
		int count = 0;
		
		foreach(Transform child in m_AnimalsObject.transform)
		{
			//ペットが有効になっているか
			if(child.gameObject.activeSelf)
			{
				AnimalManager animal = child.GetComponent<AnimalManager>();
				if(animal != null)
					if (animal.m_State == AnimalManager.AnimalState.NONE)
					{
						count++;//待機中の２匹以上のオブジェクトの場合countは2
					}
			}
		}
		if(count == 0)
		{
			return true;
		}
		
		return false;
	}
	
	//完成したh畑のアイテムの数を増やす
	public void SetCompletionItem()
	{
		// No upper bound here; SetCompletionItemIcon indexes m_CompletionItem by this count, so it
		// must not exceed that array's length.
		m_CompletionItemCount++;
		
		SetCompletionItemIcon ();
	}
	
	public void SetCompletionItemIcon()
	{
		for( int i=0; i<m_CompletionItem.Length; i++ )
		{
			m_CompletionItem[i].SetActive(false);
		}
		for( int i=0; i<m_CompletionItemCount;i++ )
		{
			m_CompletionItem[i].gameObject.SetActive(true);
		}
	}
	//完成した度k寿の個数を一つ減らしアイテムを獲得
	public void GetCompletionItem()
	{
		ItemListParam itemParam = GameController.sInstance.m_ItemList;
		
		// Produce is only consumed if the item could be added, so a failed add leaves the count
		// and icons unchanged.
		if (PlayerController.AddItemCount((ItemList)m_GrowItem, 1))
		{
			m_CompletionItemCount--;
			
			SetCompletionItemIcon();
			
			GameObject item = (GameObject)Instantiate (m_GetItem);
			item.transform.parent = UIController.sInstance.m_ShutterIcon;
			// Converts the produce's world position to screen and then to UI space, so the pop-up
			// starts where the produce was shown.
			Vector3 screenPosition = GameController.sInstance.m_MainCamera.WorldToScreenPoint(m_CompletionItem[0].transform.position);
			item.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0.0f));
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 1.0f);
			item.GetComponent<UIGetItemAnimation>().SetItemSprite((ItemList)m_GrowItem);
			
			// Uses the first star not already showing; if every star is active, no experience is
			// granted.
			for (int i=0; i<m_ExpStarList.Length; i++)
			{
				if (m_ExpStarList[i].activeSelf)
				{
					continue;
				}
				else
				{
					m_ExpStarList[i].SetActive(true);
					m_ExpStarList[i].GetComponent<ExperienceStar>().m_GrowItem = m_GrowItem;
					PlayerController.AddExperience(itemParam.Param[(int)m_GrowItem].ExperiencePoint);
					break;
				}
			}
			// Only the first finished animal is reset to waiting, matching the one item taken.
			foreach (Transform child in m_AnimalsObject.transform)
			{
				AnimalManager animal = child.GetComponent<AnimalManager>();
				if (animal != null)
					if (animal.m_State == AnimalManager.AnimalState.FINISH)
					{
						animal.m_State = AnimalManager.AnimalState.NONE;
						animal.m_CareTime = 0;
						break;
					}
			}
			TutorialController.OnCompletionItem((ItemList)m_GrowItem);
		}
	}
	
	//可視化されている　成長を完了した畑オブジェクトの数をカウント
	//戻り値：可視化されている成長を完了した畑の数
	public int GetCompletionItemCount()
	{
		int CompletionItemCount = 0;
		for (int i=0; i<m_CompletionItem.Length; i++)
		{
			if (m_CompletionItem[i].gameObject.activeSelf)
			{
				CompletionItemCount++;
			}
		}
		return CompletionItemCount;
	}
	
	//残り時間を取得
	public int GetRemainingTime()
	{
		int remainingTime = 0;
		
		foreach (Transform child in m_AnimalsObject.transform)
		{
			AnimalManager animalChild = child.GetComponent<AnimalManager>();
			if (animalChild != null)
			{
				if (animalChild.gameObject.activeSelf)
				{
					// The longest time of the active animals, as the notifications take for each place.
					remainingTime = Mathf.Max(remainingTime, animalChild.GetRemainingTime());
				}
			}
		}
		return remainingTime;
	}
	
	//一匹以上育成中の空きがあるとき、UIを表示する
	//添付されているペットが全員成長中の場合は表示しない
	public void PopUpOpen()
	{
		foreach (Transform child in m_AnimalsObject.transform)
		{
			AnimalManager animalChild = child.GetComponent<AnimalManager>();
			if (animalChild != null)
			{
				if(animalChild.m_State == AnimalManager.AnimalState.NONE)
				{
					// A close timer is started only when a pop-up goes from hidden to shown, so
					// reopening a visible one does not stack timers.
					if (!animalChild.m_PopUp.activeSelf)
					{
						StartCoroutine(PopUpClose());
					}
					animalChild.m_PopUp.SetActive (true);
				}
			}
		}
	}
	
	//表示されているポップアップを一定時間後閉じる
	public IEnumerator PopUpClose()
	{
		yield return new WaitForSeconds(5f);
		
		foreach (Transform child in m_AnimalsObject.transform)
		{
			AnimalManager animalChild = child.GetComponent<AnimalManager>();
			if (animalChild != null)
			{
				// Closes every animal's pop-up, including ones opened later than this timer
				// started.
				animalChild.m_PopUp.SetActive(false);
			}
		}
	}
	
	//フォスターロード時実行
	//フォスターIDが０の時２体可視化する
	public void FirstStartSet()
	{
		//ロードしたペットオブジェクトを検索
		foreach (Transform child in m_AnimalsObject.transform)
		{
			AnimalManager animalChild = child.GetComponent<AnimalManager>();
			if (animalChild != null)
			{
				// Animal 0 is shown and started; animals 1 and 2 are only shown.
				if (animalChild.m_ProperId == 0)
				{
					animalChild.gameObject.SetActive(true);
					animalChild.FirstStartSet();
				}
				else if (animalChild.m_ProperId == 1 || animalChild.m_ProperId == 2)
				{
					animalChild.gameObject.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a free roaming point at random and frees the caller's previous point; pass a negative
	/// cur when the caller holds none. The chosen index is returned with the position.
	/// </summary>
	public KeyValuePair<Vector3, int> GetMovePoint (int cur)
	{
		int r;
		// Retries until a free point comes up; this never ends if every point is taken, so there
		// must be more points than animals.
		do {
			r = Random.Range (0, points.Length);
		} while (alreadyPoint [r]);
		
		if (cur >= 0) {
			alreadyPoint [cur] = false;
		}
		alreadyPoint [r] = true;
		return new KeyValuePair <Vector3, int> ((Vector3)points [r], r);
	}
	public void ResetMovePoint( int i )
	{
		alreadyPoint[i] = false;
	}
}
