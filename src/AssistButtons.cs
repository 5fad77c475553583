using UnityEngine;

/// <summary>
/// Decide, cancel, turn and put-away buttons that follow an object being placed or moved. TargetObject
/// is the object in hand (null when none), which ObjectManager.IsFixed and AddPointManager read.
/// </summary>
public class AssistButtons : MonoBehaviour
{
    public static AssistButtons sInstance;

    public GameObject m_DecideButton;
    public GameObject m_CancelButton;
    public GameObject m_TurnButton;
    public GameObject m_PutAwayButton;

    public ObjectManager TargetObject { get; private set; }

    void Awake()
    {
        sInstance = this;
    }

    /// <summary>position is the object's game-world position; a bought object cannot be cancelled. Only an
    /// object lifted from the map, of the kinds the shop's box holds (decorations), can be put away.</summary>
    public void Open(Vector3 position, int sideDiamond, GameObject target, bool purchaseFlag)
    {
        sInstance = this;
        TargetObject = target != null ? target.GetComponent<ObjectManager>() : null;
        gameObject.SetActive(true);
        m_DecideButton.SetActive(true);
        m_CancelButton.SetActive(!purchaseFlag);
        m_TurnButton.SetActive(TargetObject != null);
        ShopType type = TargetObject != null ? GameController.sInstance.m_ItemList.Param[(int)TargetObject.m_Item].ShopType : ShopType.NONE;
        m_PutAwayButton.SetActive(!purchaseFlag && !TouchController.sInstance.GetRepositFlag() && (type == ShopType.DECORATION || type == ShopType.SEASON || type == ShopType.NONSEASON));
        Move(position);
    }

    /// <summary>Places the buttons over the game-world position, on the UI camera's plane.</summary>
    public void Move(Vector3 position)
    {
        Vector3 screen = TouchController.sInstance.m_GameCamera.WorldToScreenPoint(position);
        Vector3 ui = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
        transform.position = new Vector3(ui.x, ui.y, transform.position.z);
    }

    public void Close()
    {
        TargetObject = null;
        gameObject.SetActive(false);
    }

    public void ClearTargetObject()
    {
        TargetObject = null;
    }

    public void ButtonReleased(ButtonManager iButton)
    {
        if (iButton.gameObject == m_DecideButton)
        {
            TouchController.sInstance.SetPushDisideButton(true);
            TouchController.sInstance.MovingModeEnd();
        }
        else if (iButton.gameObject == m_CancelButton && TargetObject != null && TargetObject.m_OldMapId != -1)
        {
            TouchController.sInstance.ReturnOldPosithin(TargetObject);
        }
        else if (iButton.gameObject == m_CancelButton && TargetObject != null)
        {
            // Taken from the shop's box (no old position): it goes as GameController.SavePrepare drops it, and stays in the box.
            TouchController.sInstance.SetRepositFlag(false);
            TargetObject.gameObject.SetActive(false);
            TargetObject.Destroy();
            TouchController.sInstance.CloseObjectMoveAssist();
            TouchController.sInstance.SetMovingObject(null);
            TouchController.SetMovingModeFlag(false);
        }
        else if (iButton.gameObject == m_TurnButton && TargetObject != null)
        {
            TargetObject.ObjectTurn();
        }
        else if (iButton.gameObject == m_PutAwayButton && TargetObject != null)
        {
            // Back to the shop: the object leaves the map for the shop's box, from which the shop places it again.
            // Here and on Cancel it is switched off before it goes: an Update of it this frame, no longer in hand,
            // would put a decoration back on the cats' map (DecopartsManager), and a cat would go to it once gone.
            ObjectManager target = TargetObject;
            TouchController.sInstance.ReturnOldPosithin(target);
            MapController.SetObjectType(target.m_MapId, target.EdgeLength(), -1);
            MapController.SetEmptyMapId();
            target.ObjectPutAway();
            PlayerController.AddBoxItemList(target.m_Item);
            target.gameObject.SetActive(false);
            target.Destroy();
        }
    }
}
