using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item shutter: a panel that slides open while m_ShutterState is OPEN (touching it opens it)
/// and closed otherwise. AutoClose also locks it shut until SetSlideParam(true). A drag that starts
/// on it (no dialog shown) scrolls its item list (m_ItemList) between 0 and the limit SetLimit gives. A shutter item
/// (ShutterItemHitCheck) pressed follows the pointer and, dropped, goes to the trash box it last touched.
/// </summary>
public class ShutterParentManager : MonoBehaviour
{
    public enum ShutterState
    {
        CLOSE,
        OPEN,
    }

    public enum ShutterType
    {
        NORMAL,
    }

    public static ShutterParentManager sInstance;

    public ShutterState m_ShutterState = ShutterState.CLOSE;
    public Transform[] m_SortFrames = new Transform[0];
    public Transform m_ItemList;
    /// <summary>Local offset of the open position from the closed one.</summary>
    public Vector3 m_OpenOffset = new Vector3(0f, 600f, 0f);
    public float m_SlideRate = 0.3f;

    Vector3 m_ClosePosition;
    bool m_CanSlide = true;
    float m_Limit;
    bool m_Dragging;
    Vector3 m_PrevMouse;
    ShutterItemHitCheck m_DragItem;
    Vector3 m_DragItemHome;

    void Awake()
    {
        sInstance = this;
        m_ClosePosition = transform.localPosition;
    }

    void Update()
    {
        Vector3 target = (m_ShutterState == ShutterState.OPEN && m_CanSlide) ? m_ClosePosition + m_OpenOffset : m_ClosePosition;
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, m_SlideRate);
        if (m_ItemList != null)
        {
            UpdateScroll();
        }
        if (UIController.sInstance != null)
        {
            UpdateItemDrag(UIController.sInstance.m_UICamera);
        }
    }

    /// <summary>
    /// The pressed item (none while a dialog shows) carries its box's item; dropped, TrashBoxManager.DeleteItem
    /// takes one (only while its lid is open) and shuts the lid, and the item goes back to its place, empty.
    /// </summary>
    void UpdateItemDrag(Camera cam)
    {
        RaycastHit hit;
        // A shown dialog takes the press: the shutter behind it is not reached.
        if (Input.GetMouseButtonDown(0) && !PanelManager.IsVisible() && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
        {
            m_DragItem = hit.transform.GetComponent<ShutterItemHitCheck>();
            if (m_DragItem != null)
            {
                m_DragItemHome = m_DragItem.transform.localPosition;
                m_DragItem.SetItem(m_DragItem.transform.parent.GetComponent<ShutterNormalBoxManager>().m_ItemName);
            }
        }
        else if (m_DragItem != null && Input.GetMouseButton(0))
        {
            Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
            m_DragItem.transform.position = new Vector3(p.x, p.y, m_DragItem.transform.position.z);
        }
        else if (m_DragItem != null)
        {
            TrashBoxManager trash = m_DragItem.m_HitObj != null ? m_DragItem.m_HitObj.GetComponent<TrashBoxManager>() : null;
            if (trash != null)
            {
                trash.DeleteItem(m_DragItem.m_Item);
                trash.CloseUI();
            }
            m_DragItem.transform.localPosition = m_DragItemHome;
            m_DragItem.SetItem(ItemList.NONE);
            m_DragItem = null;
        }
    }

    void UpdateScroll()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_Dragging = m_ShutterState == ShutterState.OPEN && !PanelManager.IsVisible() && IsUnderPointer();
            m_PrevMouse = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0) && m_Dragging)
        {
            Camera cam = UIController.sInstance.m_UICamera;
            float dy = cam.ScreenToWorldPoint(Input.mousePosition).y - cam.ScreenToWorldPoint(m_PrevMouse).y;
            m_PrevMouse = Input.mousePosition;
            Vector3 pos = m_ItemList.localPosition;
            m_ItemList.localPosition = new Vector3(pos.x, pos.y + dy, pos.z);
        }
        else
        {
            m_Dragging = false;
        }
        Vector3 p = m_ItemList.localPosition;
        m_ItemList.localPosition = new Vector3(p.x, Mathf.Clamp(p.y, 0f, Mathf.Max(0f, m_Limit)), p.z);
    }

    bool IsUnderPointer()
    {
        if (UIController.sInstance == null)
        {
            return false;
        }
        foreach (RaycastHit hit in Physics.RaycastAll(UIController.sInstance.m_UICamera.ScreenPointToRay(Input.mousePosition)))
        {
            if (hit.transform.IsChildOf(transform))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Opens the shutter on its items, sortItems first (with their frames); instant skips the slide.</summary>
    public void AutoOpen(bool instant, ShutterType type, Dictionary<ItemList, int> sortItems)
    {
        if (ShutterNormalManager.sInstance != null)
        {
            ShutterNormalManager.sInstance.SetInnerShutter(sortItems);
        }
        m_CanSlide = true;
        m_ShutterState = ShutterState.OPEN;
        if (instant)
        {
            transform.localPosition = m_ClosePosition + m_OpenOffset;
        }
    }

    /// <summary>Slides shut and stays shut until SetSlideParam(true).</summary>
    public void AutoClose()
    {
        m_ShutterState = ShutterState.CLOSE;
        m_CanSlide = false;
    }

    public void SetSlideParam(bool canSlide)
    {
        m_CanSlide = canSlide;
    }

    public void Close(bool slide)
    {
        m_ShutterState = ShutterState.CLOSE;
        if (!slide)
        {
            transform.localPosition = m_ClosePosition;
        }
    }

    public void SetLimit(float limit)
    {
        m_Limit = limit;
    }
}
