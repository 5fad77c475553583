using UnityEngine;

public class OrderAddMoney : MonoBehaviour {
    
    public static OrderAddMoney sInstance;
    
    public Transform m_MoneyCounter;
    
    public Transform m_RubyCounter;
    
    [HideInInspector]
    public bool m_AlreadyAddMoneyFlag;
    
	private void Awake()
	{
        sInstance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
    
    // カウンターを少し表示させる
    private void ViewMoneyCounterPos() {
        // Brings the counters just in front of this object in z.
        UIController.ForwardMoneyAndRuby(this.transform.position.z - 1);

    }
    
    // カウンターを元の位置に戻す
    public void ResetMoneyCounterPos() {
        UIController.ForwardMoneyAndRuby(-10);
    }

    // 注文のお金を登録
    public bool AddMoneyCounter() {
        if (m_AlreadyAddMoneyFlag) {
            return false;
        }

        m_AlreadyAddMoneyFlag = true;
        PlayerController.AddDummyMoney(ShopOrderManager.sInstance.GetOrderMoney(), true);
        
        Transform coinIcon = UIController.sInstance.m_CoinIcon.transform;
        coinIcon.animation.Play("CoinShake");

        return true;
    }
}
