using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's stock of one ordered item on the order dialog: an icon dragged onto the order
/// slots, with the count still in hand. Pressing it with none in hand opens the shortage caution.
/// </summary>
public class OrderUserItem : MonoBehaviour
{
    public ItemList m_Item = ItemList.NONE;
    public TextMeshHelper m_CountText;
    // The slots of this item's order row; a slot that is not white still takes one unit.
    public OrderChildHitCheck[] m_Slots;
    static readonly Color OpenSlotColor = new Color(1f, 1f, 1f, 0.5f);

    int m_NeedCount;
    int m_UsedCount;
    Vector3? m_HomePosition;
    Vector3 m_GrabOffset;
    bool m_Dragging;

    // Where the icon rests; taken on first use, as the dialog may set it up before its Awake.
    Vector3 HomePosition
    {
        get
        {
            if (m_HomePosition == null)
            {
                m_HomePosition = transform.localPosition;
            }
            return m_HomePosition.Value;
        }
    }

    public void SetItemParam(ItemList item, int needCount, int orderNum)
    {
        m_Item = item;
        m_NeedCount = needCount;
        m_UsedCount = 0;
        UpdateCount();
        for (int i = 0; i < m_Slots.Length; i++)
        {
            OrderChildHitCheck slot = m_Slots[i];
            slot.m_Item = item;
            slot.m_OrderId = orderNum;
            slot.GetComponent<exSprite>().color = OpenSlotColor;
            slot.gameObject.SetActive(i < needCount);
        }
    }

    public void ResetItemParam()
    {
        m_Item = ItemList.NONE;
        m_NeedCount = 0;
        m_UsedCount = 0;
        m_Dragging = false;
        transform.localPosition = HomePosition;
        foreach (OrderChildHitCheck slot in m_Slots)
        {
            slot.gameObject.SetActive(false);
        }
    }

    int Remaining()
    {
        return PlayerController.GetItemCount(m_Item) - m_UsedCount;
    }

    void UpdateCount()
    {
        if (m_CountText != null && m_Item != ItemList.NONE)
        {
            int remaining = Remaining();
            m_CountText.Color = remaining > 0 ? Color.black : Color.red;
            m_CountText.SetText(UIController.GetItemCountText(remaining));
        }
    }

    /// <summary>Takes count items from the stock in hand; false (nothing taken) when short.</summary>
    public bool DecrementCount(int count)
    {
        if (Remaining() < count)
        {
            return false;
        }
        m_UsedCount += count;
        UpdateCount();
        return true;
    }

    /// <summary>The filled order has taken the items set in the slots from the player's stock.</summary>
    public void ClearUsedCount()
    {
        m_UsedCount = 0;
        UpdateCount();
    }

    /// <summary>Adds what the order still lacks to the player's items (bought with rubies).</summary>
    public void AddShortageItem()
    {
        int shortage = m_NeedCount - PlayerController.GetItemCount(m_Item);
        if (shortage > 0)
        {
            PlayerController.AddItemCount(m_Item, shortage);
        }
        UpdateCount();
    }

    public void ButtonPressed(ButtonManager iButton)
    {
        if (iButton.gameObject != gameObject || m_Item == ItemList.NONE)
        {
            return;
        }
        if (Remaining() <= 0)
        {
            Dictionary<string, int> data = new Dictionary<string, int>();
            data.Add("ItemId", (int)m_Item);
            data.Add("NeedCount", m_NeedCount);
            UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_ORDER_ITEM, data);
            return;
        }
        m_Dragging = true;
        m_GrabOffset = transform.position - PointerWorld();
    }

    public void ButtonScrolled(ButtonManager iButton)
    {
        if (m_Dragging && iButton.gameObject == gameObject)
        {
            Vector3 pos = PointerWorld() + m_GrabOffset;
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }
    }

    public void ButtonMoved(ButtonManager iButton)
    {
        ButtonReleased(iButton);
    }

    public void ButtonReleased(ButtonManager iButton)
    {
        if (iButton.gameObject == gameObject)
        {
            m_Dragging = false;
            transform.localPosition = HomePosition;
        }
    }

    static Vector3 PointerWorld()
    {
        return UIController.sInstance.m_UICamera.ScreenToWorldPoint(Input.mousePosition);
    }
}
