using UnityEngine;


/// <summary>
/// Opens the trash box lid while an item is dragged over it and deletes the item when it is dropped
/// while the lid is open.
/// </summary>
public class TrashBoxManager : MonoBehaviour
{
    enum OpenState
    {
        NONE = -1,
        OPEN,
    };

    public Transform m_TrashFuta;
    public GameObject m_UseItemUISprite;

    bool m_EnterFlag;
    OpenState m_OpenState;

    Vector3 m_FutaDefaultPos = new Vector3(0, 55, -1);
    Vector3 m_FutaOpenPos = new Vector3(60, 18, -1);

    Vector3 m_FutaDefaultRotate = Vector3.zero;
    Vector3 m_FutaOpenRotate = new Vector3(0, 0, -120.0f);

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only colliders carrying a real item open the lid, so empty drag objects leave it shut.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if ( other != null )
        {
            var hit = other.GetComponent<ShutterItemHitCheck>();
            if(hit != null && hit.m_Item != ItemList.NONE )
            {
                OpenUI();
            }
        }
    }

    /// <summary>
    /// Mirrors the enter check so the lid closes only for the same kind of collider that opened it.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other != null)
        {
            var hit = other.GetComponent<ShutterItemHitCheck>();
            if (hit != null && hit.m_Item != ItemList.NONE)
            {
                CloseUI();
            }
        }
    }

    public void OpenUI()
    {
        m_EnterFlag = true;

        m_TrashFuta.localPosition = m_FutaOpenPos;
        m_TrashFuta.localEulerAngles = m_FutaOpenRotate;
    }

    public void CloseUI()
    {
        m_EnterFlag = false;

        m_TrashFuta.localPosition = m_FutaDefaultPos;
        m_TrashFuta.localEulerAngles = m_FutaDefaultRotate;
    }

    /// <summary>
    /// Does nothing unless an item is currently over the box, so a drop elsewhere never removes
    /// items.
    /// </summary>
    public void DeleteItem( ItemList item, int count = 1 )
    {
        if (m_EnterFlag)
        {
            CreateUseItems(transform, item);

            // The count is subtracted, so a count of 2 removes two of the item from the player.
            PlayerController.AddItemCount(item, -count);
        }
    }

    /// <summary>
    /// Spawns the deleted item's icon as a child of the box.
    /// </summary>
    void CreateUseItems(Transform hitObj, ItemList itemName)
    {
        GameObject Obj;
        Obj = (GameObject)Instantiate(m_UseItemUISprite);
        exSprite Item = Obj.GetComponent<exSprite>();
        // Item sprites are laid out in the atlas in ItemList order after "Item000", so the enum
        // value is an offset from that index.
        int n = Item.atlas.GetIndexByName("Item000");

        Obj.transform.parent = hitObj;
        Item.SetSprite(Item.atlas, n + (int)itemName );

        Item.scale = new Vector2(1.5f, 1.5f);
    }
}
