using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Picks orders for new visitors and tracks items placed toward the selected order.
/// </summary>
public class ShopOrderManager : MonoBehaviour {
    /// <summary>
    /// Special orders may come at most once per 12 hours (43200).
    /// </summary>
    private const long SPECIAL_ORDER_TIME_SPAN = 12 * 60 * 60;

	public static ShopOrderManager sInstance;

	public ShopOrderDialog m_ShopOrderDialog;

	public ShopLineManager m_ShopLineManager;

	private OrderList m_OrderList;

    public int m_SelectOrderId;
    /// <summary>
    /// Items placed so far for each of the four order slots of the selected order.
    /// </summary>
    int[] m_SetItemCount = new int[4];

	// Use this for initialization
	void Awake () {
		sInstance = this;
	}

	void Start(){
		m_OrderList = GameController.sInstance.m_OrderList;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ButtonReleased(ButtonManager iButton){
		var lineCatList = m_ShopLineManager.m_VisitCatList;

		switch (iButton.name) {
		case "CATHOUSE":
			// Only the cat at the front, and only once it is standing and waiting, can have its
			// order opened.
			if (lineCatList.Count > 0 && lineCatList[0].GetComponent<OrderShopCatManager> ().m_CatState == OrderShopCatManager.CatState.WAITSHOP) {
				UIController.OpenShopOrderDialog (lineCatList[0].GetComponent<OrderShopCatManager> ());
				SoundManager.GetInstance().Play(SoundManager.SE.CommonTap);
			} else {
				TouchController.sInstance.CreateFieldCaution(iButton.transform, GameString.GetString("CAUTION4"), Color.black, -1, iButton.transform.position + new Vector3(0f, 6f, 0f));
			}
			break;
		}
	}

	public void OpenShop() {
        TutorialSaveManager.SetShopOpenData();
		ShopLevelController.Open();
        TutorialController.OnPreOpenPlayerShop();
        StartCoroutine(_OpenShop());
	}

    private IEnumerator _OpenShop() {
        TouchController.m_TouchableFlag = false;
        TutorialController.sInstance.SetMoveCamera (transform.position + new Vector3(0, 3.5f, 0), 8f);
        UIController.sInstance.ShowClackerParticle ();
        // Pushes the shop back 300 on z during the opening effect and returns it afterwards; both
        // moves must stay paired.
        transform.localPosition += new Vector3(0, 0, -300f);
        var effect = (GameObject)Instantiate(GameController.sInstance.m_OpenEffectsPrefab);
        effect.transform.parent = transform;
        effect.transform.position = transform.position + new Vector3(0, 3f, 3f);
        SoundManager.GetInstance().Play(SoundManager.SE.DRUMROLL);
        OrderShopPositionManager.sInstance.GladShopCat();
        yield return new WaitForSeconds(5);
        OrderShopPositionManager.sInstance.SetShop(false);
        TutorialController.OnOpenPlayerShop();
        transform.localPosition += new Vector3(0, 0, 300f);
        UIController.InstantiateParticle(UIController.sInstance.m_ColorfulStarParticle, transform, new Vector3(0, 0, 5f), 1.5f);
        yield return new WaitForSeconds(2);
        UIController.sInstance.HideClackerParticle();
        ShopDialog.m_BuyExtendShop = false;
        TouchController.m_TouchableFlag = true;
        Destroy(effect);
    }

    /// <summary>
    /// Picks a random order the player's level allows, preferring ones unlike the orders already in
    /// line; each filter falls back to the wider list when it would leave nothing. Returns 0 if no
    /// order qualifies.
    /// </summary>
    public int GetOrderId() {
        var visitorOrderIdList =
            ShopLineManager.sInstance.m_VisitCatList
            .Where(c => c.GetComponent<OrderShopCatManager>().m_CatState != OrderShopCatManager.CatState.CLEARMOTION
                && c.GetComponent<OrderShopCatManager>().m_CatState != OrderShopCatManager.CatState.BYEBYEMOTION).Select(c => c.GetComponent<OrderShopCatManager>().m_OrderId)
            .ToList();

        // Difficulty 1000 or above marks a special order.
        var difficultyList =
            m_OrderList.Param.Where(c => visitorOrderIdList.Contains(c.OrderId) == true).Select(c => c.Difficulty).Distinct()
            .ToList();

        bool specialOrderFlag =
            GameController.GetDiffTime(PlayerController.GetSpecialOrderVisitDate()) > SPECIAL_ORDER_TIME_SPAN;
        if (specialOrderFlag) {
            // A special order is given only when none is already in line; the visit date is set
            // only when one is chosen.
            if (difficultyList.Any(c => c >= 1000) == false) {
                specialOrderFlag = true;
                PlayerController.SetSpecialOrderVisitDate(GameController.GetNowTime());
            } else {
                specialOrderFlag = false;
            }
        }

        var qualifiedList =
            m_OrderList.Param
            .Where(c => c.OrderMinLevel <= PlayerController.GetLevel() && c.OrderMaxLevel >= PlayerController.GetLevel())
            .Select(c => c)
            .ToList();

        var specialList =
            qualifiedList.Where(c => specialOrderFlag == true ? c.Difficulty >= 1000 : c.Difficulty < 1000).ToList();

        if (specialList.Count > 0) {
            qualifiedList = specialList;
        }

        var diffList =
            qualifiedList
            .Where(c => difficultyList.Contains(c.Difficulty) == false)
            .Select(c => c)
            .ToList();

        if (diffList.Count > 0) {
            qualifiedList = diffList;
        }

        var itemList = new List<OrderList.InnerClass>();
        foreach (var order in qualifiedList) {
            var items = new List<ItemList>();
            items.Add(order.Order_0);
            items.Add(order.Order_1);
            items.Add(order.Order_2);
            items.Add(order.Order_3);
            bool next = false;
            foreach (var orderId in visitorOrderIdList) {
                var visitorItems = new List<ItemList>();
                // Indexes Param by OrderId, so an order's OrderId must equal its position in
                // Param.
                visitorItems.Add(m_OrderList.Param[orderId].Order_0);
                visitorItems.Add(m_OrderList.Param[orderId].Order_1);
                visitorItems.Add(m_OrderList.Param[orderId].Order_2);
                visitorItems.Add(m_OrderList.Param[orderId].Order_3);
                // Skips an order whose distinct items are all already asked for by someone in
                // line.
                if (items.Intersect(visitorItems).Count() == items.GroupBy(c => c).Count()) {
                    next = true;
                    break;
                }
            }
            if (next == false) {
                itemList.Add(order);
            }
        }
        if (itemList.Count > 0) {
            qualifiedList = itemList;
        }

		int selectedOrderId = 0;
		// Sorting by a fresh Guid and taking one gives a random pick.
		foreach (var n in qualifiedList.OrderBy(i => System.Guid.NewGuid()).Take(1)) {
			selectedOrderId = n.OrderId;
		}
        return selectedOrderId;
	}

    /// <summary>
    /// True when any entry with this id has difficulty 1000 or above; false for an unknown id.
    /// </summary>
    public static bool IsSpecialOrder(int orderId) {
        bool result = false;
        var valueList = sInstance.m_OrderList.Param.Where(c => c.OrderId == orderId).Select(c => c.Difficulty);
        foreach (var value in valueList) {
            if (value >= 1000) {
                result = true;
            }
        }
        return result;
    }

    public void SelectOrder(int id){
		m_SelectOrderId = id;
	}

    // 注文されたアイテムの確認
    public bool AddItem(int orderId, ItemList item, int count = 1){
		
		OrderList orderList = GameController.sInstance.m_OrderList;

		//オーダーカテゴリー
		switch (orderId) {
		// Only the current count is compared, so a count above 1 can push the slot past its
		// required amount.
		case 0:if (orderList.Param[m_SelectOrderId].OrderCount_0 <= m_SetItemCount[orderId]) {
				return false;
			}
			break;
		case 1:if (orderList.Param[m_SelectOrderId].OrderCount_1 <= m_SetItemCount[orderId]) {
				return false;
			}
			break;
		case 2:if (orderList.Param[m_SelectOrderId].OrderCount_2 <= m_SetItemCount[orderId]) {
				return false;
			}
			break;
		case 3:if (orderList.Param[m_SelectOrderId].OrderCount_3 <= m_SetItemCount[orderId]) {
				return false;
			}
			break;
  	}

        m_SetItemCount[orderId] += count;
        m_ShopOrderDialog.AddItemCount (orderId, m_SetItemCount[orderId]);

        //達成チェック
        bool check = true;
        if (orderList.Param[m_SelectOrderId].OrderCount_0 > m_SetItemCount[0]) {
            check = false;
        }
        if (orderList.Param[m_SelectOrderId].OrderCount_1 > m_SetItemCount[1]) {
            check = false;
        }
        if (orderList.Param[m_SelectOrderId].OrderCount_2 > m_SetItemCount[2]) {
            check = false;
        }
        if (orderList.Param[m_SelectOrderId].OrderCount_3 > m_SetItemCount[3]) {
            check = false;
        }

        //クリアチェック
        if(check){
			var itemEnum = orderList.Param[m_SelectOrderId].Order_0;
			if (itemEnum != ItemList.NONE) {
				// Stock goes down only when the whole order is done; placing items alone does not
				// use it.
				PlayerController.AddItemCount (itemEnum, -(orderList.Param [m_SelectOrderId].OrderCount_0));
			}
			itemEnum = orderList.Param[m_SelectOrderId].Order_1;
			if (itemEnum != ItemList.NONE) {
				PlayerController.AddItemCount (itemEnum, -(orderList.Param [m_SelectOrderId].OrderCount_1));
			}
			itemEnum = orderList.Param[m_SelectOrderId].Order_2;
			if (itemEnum != ItemList.NONE) {
				PlayerController.AddItemCount (itemEnum, -(orderList.Param [m_SelectOrderId].OrderCount_2));
			}
			itemEnum = orderList.Param[m_SelectOrderId].Order_3;
			if (itemEnum != ItemList.NONE) {
				PlayerController.AddItemCount (itemEnum, -(orderList.Param [m_SelectOrderId].OrderCount_3));
			}
			// Reset before the rewards so the next order starts from zero.
			ResetItemCount ();
			// The stock icons count from the stock that the fill has just taken from.
			foreach (OrderUserItem userItem in m_ShopOrderDialog.m_ShopItemCount) {
				userItem.ClearUsedCount ();
			}

            m_ShopOrderDialog.SetClearAnimation();
			var addExp = orderList.Param [m_SelectOrderId].ExperiencePoint;
			PlayerController.AddExperience (addExp);
			var addMoney = GetOrderMoney ();
			PlayerController.AddMoney (addMoney, false);
			// The coin log is skipped for orders that pay no money.
			if (orderList.Param[m_SelectOrderId].Money != 0) {
				LogController.I.SendCoinLogData(0, addMoney, "OrderId:" + m_SelectOrderId);
			}
			m_ShopLineManager.ClearCat ();
            TutorialController.OnClearOrder();

            WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(4, m_SelectOrderId, 0) + "]");
		}

		return true;

	}

	public void ResetItemCount(){
		for(int i=0; i<m_SetItemCount.Length; i++){
			m_SetItemCount [i] = 0;
		}
	}

	/// <summary>
	/// Starts the selected cat's exit with the order's exp.
	/// </summary>
	public void ClearOrderFieldAction(){
		OrderList orderList = GameController.sInstance.m_OrderList;
		var addExp = orderList.Param [m_SelectOrderId].ExperiencePoint;
		m_ShopLineManager.SetClearCat (addExp, m_SelectOrderId);
	}

	public void ByeByeFieldAction(){
	}

	public int GetOrderMoney(){
		OrderList orderList = GameController.sInstance.m_OrderList;
		return orderList.Param [m_SelectOrderId].Money;
	}
	public int GetOrderMoney(int orderId){
		OrderList orderList = GameController.sInstance.m_OrderList;
		return orderList.Param [orderId].Money;
	}
}
