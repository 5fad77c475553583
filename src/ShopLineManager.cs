using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps the shop's visitor queue: cats move between m_WaitCatList (idle) and m_VisitCatList (in
/// line), and m_WaitTimeList holds one arrival time per free slot.
/// </summary>
public class ShopLineManager : MonoBehaviour {
	public static ShopLineManager sInstance;

	public ShopOrderManager m_ShopOrderManager;

	/// <summary>
	/// Slot positions in the line; index i is where the i-th visitor stands, so the array must have
	/// at least MaxVisitorCount() entries.
	/// </summary>
	public Transform[] m_VisitorBox = new Transform[10];
	public System.Collections.Generic.List<long> m_WaitTimeList = new System.Collections.Generic.List<long>();

	public OrderShopCatManager[] m_CatList;
	public Transform m_LineStartBox;
	public Transform m_SpownerBox;
	public Transform m_Mat;

	public List<GameObject> m_WaitCatList;
	public List<GameObject> m_VisitCatList;

	public OrderShopCatManager m_SelectCat;

	// 客人出現時間
	private float m_NextSpownTime = 2;

    	private float m_DeltaTime = 0;

	// Use this for initialization
	void Awake() {
		sInstance = this;
	}
	void Start () {
		// Puts the first slot just in front of the mat (0.1 closer on z) so the front visitor
		// draws above it.
		m_VisitorBox [0].position = new Vector3 (m_Mat.position.x, m_Mat.position.y, m_Mat.position.z - 0.1f);
	}
	
	// Update is called once per frame
	void Update () {
		TimerAction();
	}

	/// <summary>
	/// Visitor cap grows with shop level, e.g. level 0 gives 3, level 2 gives 7.
	/// </summary>
	public static int MaxVisitorCount() {
		return 3 + ShopLevelController.GetShopLevel () * 2;
	}

	public bool _UnlockVisitor () {
		return	(PlayerController.GetLevel () >= 5 && ShopLevelController.GetShopLevel () >= 0)
				|| Property.SkipTutorial;
	}

	/// <summary>
	/// Runs the queue once per second rather than every frame; m_DeltaTime is reset only after a
	/// tick fires.
	/// </summary>
	private void TimerAction(){
		m_DeltaTime += Time.deltaTime;
		if (m_DeltaTime > 1f) {
			if (_UnlockVisitor() == true && m_VisitCatList.Count < MaxVisitorCount()) {
				// Free slots in the line; m_WaitTimeList is kept at exactly this length.
				int waitCatCount = MaxVisitorCount() - m_VisitCatList.Count;
				// With one timer per free slot, the first elapsed timer brings in a single visitor
				// per tick.
				if (waitCatCount == m_WaitTimeList.Count) {
					for (int i = 0; i < m_WaitTimeList.Count; i++) {
						if (GameController.GetDiffTime(m_WaitTimeList[i]) > 0) {
							SetVisitor ();
							break;
						}
					}
				} else if (waitCatCount > m_WaitTimeList.Count) {
					// Missing timers are staggered 3 apart per index, e.g. filling slots 1 and 2
					// gives times now+3 and now+6.
					for (int i = m_WaitTimeList.Count; i < waitCatCount; i++) {
						m_WaitTimeList.Add(GameController.GetAfterTime(3 * i));
					}
				} else {
					// Extra timers are trimmed from the end; the loop is capped at the cat pool
					// size as a guard against running forever.
					int loopCount = 0;
					while (waitCatCount < m_WaitTimeList.Count) {
						m_WaitTimeList.RemoveAt(m_WaitTimeList.Count - 1);
						loopCount++;
						if (loopCount > m_CatList.Length) {
							break;
						}
					}
				}
			}
			m_DeltaTime = 0;
		}
	}

    public OrderShopCatManager SetVisitor() {
        return _SetVisitor(null);
    }

	public OrderShopCatManager SetVisitor(Vector3 startPos) {
		return _SetVisitor(startPos);
	}

	public OrderShopCatManager SetVisitor(int orderId) {
		return _SetVisitor(null, orderId);
	}

    public OrderShopCatManager SetVisitor(Vector3 startPos, int orderId) {
        return _SetVisitor(startPos, orderId);
    }

	public OrderShopCatManager SetVisitor(Vector3 startPos, int orderId, bool skipLineStart, OrderShopCatManager.CatLooks looks,
		List<OrderShopModel.SpecialPresent> specialPresents) 
	{
		return _SetVisitor (startPos, orderId, skipLineStart, looks, specialPresents);
	}

    /// <summary>
    /// Takes the first idle cat in WAITSHOP state, moves it to the visit list and sends it to the
    /// last slot; returns null when no cat is free.
    /// </summary>
    private OrderShopCatManager _SetVisitor(Vector3? startPos, int orderId = -1, bool skipLineStart = false, OrderShopCatManager.CatLooks looks = null, List<OrderShopModel.SpecialPresent> specialPresents = null)
    {
        foreach (var cat in m_WaitCatList)
        {
            OrderShopCatManager catManager = cat.GetComponent<OrderShopCatManager>();
            if (catManager != null && catManager.GetCatParam() == OrderShopCatManager.CatState.WAITSHOP)
            {
                // The method returns right after this, so removing from the list being iterated
                // never reaches the next MoveNext.
                m_VisitCatList.Add(cat);
                m_WaitCatList.Remove(cat);
                if (startPos != null)
                {
                    cat.transform.localPosition = startPos.Value;
                }
                // Path: current position, optionally the line entrance, a point offset by the
                // slot's SupportBox child, then the slot itself.
                List<Vector3> targetPos = new List<Vector3>();
                targetPos.Add(cat.transform.localPosition);
                if (!skipLineStart) {
                    targetPos.Add(m_LineStartBox.localPosition);
                }
                // Count - 1 is the slot index of the cat just added, so this must come after the
                // Add above.
                Vector3 slotPosition = m_VisitorBox[m_VisitCatList.Count - 1].localPosition;
                targetPos.Add(slotPosition + m_VisitorBox[m_VisitCatList.Count - 1].FindChild("SupportBox").localPosition);
                //客人寄せ量変動
                targetPos.Add(slotPosition);

                // A negative orderId means no order was given, so one is picked by
                // ShopOrderManager.
                if (orderId > -1)
                {
                    catManager.SetCatParam(orderId, OrderShopCatManager.CatState.MOVESTART, targetPos, looks, specialPresents);
                }
                else
                {
                    catManager.SetCatParam(m_ShopOrderManager.GetOrderId(), OrderShopCatManager.CatState.MOVESTART, targetPos, looks, specialPresents);
                }

				if (m_WaitTimeList.Count > 0) {
					// Drops the earliest timer, now used up. Every entry equal to the minimum is
					// removed, so duplicate times all go at once.
					m_WaitTimeList = m_WaitTimeList.Where (c => c != m_WaitTimeList.Min ()).ToList ();
				}

                return catManager;
            }
        }
        return null;
    }

	// 客を退場
	public void SetClearCat(int expNum, int orderId){
		OrderShopCatManager setCat = null;
		GameObject setCatObj = null;
		foreach(var cat in m_CatList){
			if(cat == m_SelectCat){
				setCat = cat;
				setCatObj = cat.gameObject;
			}	
		}
		if(setCat != null){
			// Offsets the cat by (+1, -1, -1) before the exit path so it starts from the side of
			// its slot.
			setCatObj.transform.localPosition = new Vector3 (setCatObj.transform.localPosition.x+1, setCatObj.transform.localPosition.y-1, setCatObj.transform.localPosition.z-1);
			List<Vector3> targetPos = new List<Vector3>();
			targetPos.Add(setCatObj.transform.localPosition);
			targetPos.Add(m_LineStartBox.localPosition);
			targetPos.Add(m_SpownerBox.localPosition);
			setCat.SetCatParam(OrderShopCatManager.CatState.CLEARMOTION, targetPos);
            // Stored so CreateExp can tag the star with the finished order.
            m_ClearOrderId = orderId;
			CreateExp(expNum, setCatObj.transform);
		}
		// 客の退場
		UpformLine ();
		// Replacement timer only while visitors plus pending timers stay below the cap; after a
		// cleared order the next one comes 3 later.
		int totalWaitCount = sInstance.m_VisitCatList.Count + sInstance.m_WaitTimeList.Count;
		if (totalWaitCount < MaxVisitorCount ()) {
			m_WaitTimeList.Add (GameController.GetAfterTime (3));
		}
	}

    int m_ClearOrderId;

    // 客を退場
    public void ClearCat() {
		OrderShopCatManager setCat = null;
		GameObject setCatObj = null;
		foreach(var cat in m_CatList){
			if(cat == m_SelectCat){
				setCat = cat;
				setCatObj = cat.gameObject;
			}	
		}
		m_WaitCatList.Add (setCatObj);
		m_VisitCatList.Remove (setCatObj);
	}

	/// <summary>
	/// Matches the cat by object name, not reference, so cat names in m_CatList must be unique.
	/// </summary>
	public void SetByeByeCat(OrderShopCatManager mng){
		OrderShopCatManager setCat = null;
		GameObject setCatObj = null;
		foreach(var cat in m_CatList){
			if (cat.name == mng.name) {
				setCat = cat;
				setCatObj = cat.gameObject;
			}	
		}
		if(setCat != null){
			m_WaitCatList.Add (setCatObj);
			m_VisitCatList.Remove (setCatObj);
			setCatObj.transform.localPosition = new Vector3 (setCatObj.transform.localPosition.x+1, setCatObj.transform.localPosition.y-1, setCatObj.transform.localPosition.z-1);
			List<Vector3> targetPos = new List<Vector3>();
			targetPos.Add(setCatObj.transform.localPosition);
			targetPos.Add(m_LineStartBox.localPosition);
			targetPos.Add(m_SpownerBox.localPosition);
			setCat.SetCatParam(OrderShopCatManager.CatState.BYEBYEMOTION, targetPos);
		}
		// 客の退場
		UpformLine ();
		int totalWaitCount = sInstance.m_VisitCatList.Count + sInstance.m_WaitTimeList.Count;
		if (totalWaitCount < MaxVisitorCount ()) {
			// A cat that left without an order is replaced only after 300, far slower than the 3
			// after a cleared order.
			m_WaitTimeList.Add (GameController.GetAfterTime (300));
		}
	}

	/// <summary>
	/// Moves each visitor to the slot matching its list index; a cat still moving gets the slot
	/// appended as an extra target.
	/// </summary>
	public void UpformLine(){
		for(int i=0; i<m_VisitCatList.Count; i++){
			List<Vector3> targetPos = new List<Vector3>();
			OrderShopCatManager mng = m_VisitCatList[i].GetComponent<OrderShopCatManager>();
			if (mng.GetCatParam () == OrderShopCatManager.CatState.WAITSHOP) {
				if (mng.transform.localPosition != m_VisitorBox [i].localPosition) {
					targetPos.Add (mng.transform.localPosition);
					targetPos.Add (m_VisitorBox [i].localPosition);
					mng.SetCatParam (OrderShopCatManager.CatState.MOVESTART, targetPos);
				}
			} else {
				mng.AddTargetPos (m_VisitorBox [i].localPosition, true);
			}

		}
	}

	public GameObject m_ExpObj;
    public GameObject m_MoneyObj;

    // 経験値の表示
    public void CreateExp(int num, Transform cat) {
		GameObject exp = (GameObject)Instantiate(m_ExpObj);
		exp.transform.parent = UIController.sInstance.m_ExperienceGauge.transform;
		Vector3 vec = GameController.sInstance.m_MainCamera.WorldToScreenPoint (cat.position);
		exp.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint (new Vector3 (vec.x, vec.y, 0));
		// Fixed z of -6 keeps the star in front within the gauge's space.
		exp.transform.localPosition = new Vector3 (exp.transform.localPosition.x, exp.transform.localPosition.y, -6);
		exp.GetComponent<UIExpStarAnimation> ().m_AddExpPoint = num;
		exp.GetComponent<UIExpStarAnimation> ().m_OrderFlag = true;
		exp.GetComponent<UIExpStarAnimation> ().m_OrderId = m_ClearOrderId;
	}

}
