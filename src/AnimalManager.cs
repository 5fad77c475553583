using UnityEngine;

/// <summary>
/// One animal in a coop, apiary, pasture or pen (m_Parent, with the DomesticAnimalManager). Fed
/// with its food (CheckType) it eats, then walks about while its product grows over the product's
/// WaitTime; the product then waits at the pen until collected.
/// </summary>
public class AnimalManager : MonoBehaviour
{
    public enum AnimalState
    {
        NONE = -1,  // hungry, waiting for food
        WAIT,       // eating the food just given
        GROWING,    // producing
        FINISH,     // product ready at the pen
    }

    public AnimalState m_State = AnimalState.NONE;
    public int m_ProperId;
    public Transform m_Parent;
    // Bubble over a hungry animal.
    public GameObject m_PopUp;
    // Shown once when the animal is bought.
    public GameObject m_Effect;
    /// <summary>
    /// Feeding time in ticks; 0 while hungry.
    /// </summary>
    public long m_CareTime;
    // Seconds since feeding (GrowMeter and UseRubyDialog read it).
    public float m_FixedTime;
    // Seconds spent eating before walking about.
    public float m_EatTime = 3f;

    /// <summary>
    /// The product, which is the pen's item.
    /// </summary>
    public ItemListProperty m_GrowItem
    {
        get { return _GetPen().m_GrowItem; }
    }

    public float GrowTime
    {
        get { return GameController.sInstance.m_ItemList.Param[(int)m_GrowItem].WaitTime; }
    }

    DomesticAnimalManager _GetPen()
    {
        return m_Parent.GetComponent<DomesticAnimalManager>();
    }

    /// <summary>
    /// Restores the state from the saved feeding time.
    /// </summary>
    void Start()
    {
        if (m_CareTime == 0)
        {
            m_State = AnimalState.NONE;
            return;
        }
        m_FixedTime = GameController.GetDiffTime(m_CareTime);
        if (m_FixedTime >= GrowTime)
        {
            m_State = AnimalState.FINISH;
            _GetPen().SetCompletionItem();
        }
        else
        {
            m_State = AnimalState.GROWING;
        }
    }

    void Update()
    {
        if (m_State != AnimalState.WAIT && m_State != AnimalState.GROWING)
        {
            return;
        }
        m_FixedTime = GameController.GetDiffTime(m_CareTime);
        if (m_FixedTime < 0)
        {
            m_CareTime = GameController.GetNowTime();
            m_FixedTime = 0;
        }
        if (m_FixedTime >= GrowTime)
        {
            m_State = AnimalState.FINISH;
            _GetPen().SetCompletionItem();
            TutorialController.OnGrowth(this);
            // Closes a ruby skip dialog open on this wait.
            UseRubyDialog dialog = UIController.GetDialog<UseRubyDialog>();
            if (dialog != null)
            {
                dialog.m_FinishTimerFlag = true;
            }
        }
        else if (m_State == AnimalState.WAIT && m_FixedTime >= m_EatTime)
        {
            m_State = AnimalState.GROWING;
        }
    }

    /// <summary>
    /// A freshly placed animal is hungry.
    /// </summary>
    public void SetStart()
    {
        m_State = AnimalState.NONE;
        m_CareTime = 0;
        m_FixedTime = 0;
    }

    public void FirstStartSet()
    {
        SetStart();
    }

    public void CreateEffect()
    {
        GameObject effect = (GameObject)Instantiate(m_Effect);
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        Destroy(effect, 2f);
    }

    /// <summary>
    /// "HARVEST" collects the pen's product; the name of this animal's food feeds a hungry animal,
    /// using one from the player's stock. True when something was done.
    /// </summary>
    public bool CheckType(string type)
    {
        if (type == "HARVEST")
        {
            DomesticAnimalManager pen = _GetPen();
            if (m_State != AnimalState.FINISH || pen.GetCompletionItemCount() == 0)
            {
                return false;
            }
            pen.GetCompletionItem();
            return true;
        }
        ItemList food = GetFood((ItemList)m_GrowItem);
        if (m_State != AnimalState.NONE || type != food.ToString() || PlayerController.GetItemCount(food) < 1)
        {
            return false;
        }
        PlayerController.AddItemCount(food, -1);
        m_CareTime = GameController.GetNowTime();
        m_FixedTime = 0;
        m_State = AnimalState.WAIT;
        m_PopUp.SetActive(false);
        TutorialController.OnFeed(this);
        return true;
    }

    /// <summary>
    /// Each product has one food, as the feeding popup offers it.
    /// </summary>
    public static ItemList GetFood(ItemList product)
    {
        switch (product)
        {
            case ItemList.EGG: return ItemList.WHEAT;
            case ItemList.HONEY: return ItemList.ASTRAGALUS;
            case ItemList.MILK: return ItemList.CORN;
            case ItemList.PORK: return ItemList.CARROT;
            default: return ItemList.NONE;
        }
    }

    public int GetRemainingTime()
    {
        if (m_State != AnimalState.WAIT && m_State != AnimalState.GROWING)
        {
            return 0;
        }
        return (int)(GrowTime - m_FixedTime);
    }

    /// <summary>
    /// Moves the feeding time back by the whole grow time, so the next Update finishes it.
    /// </summary>
    public void SkipTime()
    {
        if (m_State != AnimalState.WAIT && m_State != AnimalState.GROWING)
        {
            return;
        }
        m_CareTime = GameController.GetNowTime() - (long)GrowTime * 10000000;
    }
}
