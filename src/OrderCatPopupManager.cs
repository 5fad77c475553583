using UnityEngine;

public class OrderCatPopupManager : MonoBehaviour {
    
    public exSprite m_ItemSprite;
    
    private exAtlas m_ItemAtlas;
    
    private int m_DefIndex;
    
    private bool m_OpenParam;
    
    private PopupState m_PopupState;
    
    private int m_ViewItemNum;
    
    private float m_OpenAnimDeltaTime;

    private float m_CloseWateTime = 20;

    private float m_ChangeItemTime = 10;

    private float m_WaitDeltaTime;
    
    private ItemList[] m_Items = new ItemList[4];

    private float m_AlwaysAnimationDeltaTime;
    
    private bool m_AlwaysAnimationSwitcher;

    // Use this for initialization
    void Start () {
        m_ItemAtlas = m_ItemSprite.atlas;
        m_DefIndex = m_ItemAtlas.GetIndexByName("Item000");
        // Starts at zero scale so the bubble is invisible until OpenPopup grows it.
        transform.localScale = Vector3.zero;
    }
    
    // Update is called once per frame
    void Update () {
        if (m_OpenParam) {
            AlwaysAnimation();
            switch (m_PopupState) {
            case PopupState.OPEN:
                OpenPopup();
                break;
            case PopupState.OPENED:
                OpenedPopup();
                break;
            case PopupState.CLOSE:
                ClosePopup();
                break;
            case PopupState.CLOSED:
                ClosedPopup();
                break;
            default:
                break;
            }
        }
    }

    public void AlwaysAnimation() {
        // Symmetric 0.05 steps bob the bubble 0.1 units up and down, about 20 frames each way.
        m_AlwaysAnimationDeltaTime += (m_AlwaysAnimationSwitcher) ? 0.05f : -0.05f;
        transform.localPosition = Vector3.Lerp(new Vector3(-0.9f, 2, 0), new Vector3(-0.9f, 2.1f, 0), m_AlwaysAnimationDeltaTime);
        
        if (m_AlwaysAnimationSwitcher && m_AlwaysAnimationDeltaTime >= 1) {
            m_AlwaysAnimationSwitcher = false;
        } else if (!m_AlwaysAnimationSwitcher && m_AlwaysAnimationDeltaTime <= 0) {
            m_AlwaysAnimationSwitcher = true;
        }
    }
    
    // ポップアップを出現させる
    public void SetOpenParam(bool param, ItemList[] items) {
        m_OpenParam = param;
        m_Items = items;
        if (m_OpenParam) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }
    }
    
    // ポップアップ出現時の動作
    private void OpenPopup() {
        // Step of 0.2 grows or shrinks the bubble in 5 frames.
        m_OpenAnimDeltaTime += 0.2f;

        transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_OpenAnimDeltaTime);
        if (m_OpenAnimDeltaTime >= 1) {
            m_OpenAnimDeltaTime = 0;
            m_PopupState = PopupState.OPENED;
        }
    }
    
    /// <summary>
    /// At 0.1 per frame each item shows for 100 frames (m_ChangeItemTime 10), four slots then
    /// close; NONE slots keep the previous item visible.
    /// </summary>
    private void OpenedPopup() {
        m_WaitDeltaTime += 0.1f;
        if (m_WaitDeltaTime >= m_ChangeItemTime * 4) {
            m_PopupState = PopupState.CLOSE;
            m_ViewItemNum = 0;
            m_WaitDeltaTime = 0;
        } else if (m_WaitDeltaTime >= m_ChangeItemTime * 3) {
            if (m_Items[3] != ItemList.NONE && m_ViewItemNum != 3) {
                m_ViewItemNum = 3;
                // Sprite index is the item enum value offset from the "Item000" atlas entry, so
                // atlas order must match ItemList.
                m_ItemSprite.SetSprite(m_ItemAtlas, m_DefIndex + (int)m_Items[3]);
            }

        } else if (m_WaitDeltaTime >= m_ChangeItemTime * 2) {
            if (m_Items[2] != ItemList.NONE && m_ViewItemNum != 2) {
                m_ViewItemNum = 2;
                m_ItemSprite.SetSprite(m_ItemAtlas, m_DefIndex + (int)m_Items[2]);
            }

        } else if (m_WaitDeltaTime >= m_ChangeItemTime) {
            if (m_Items[1] != ItemList.NONE && m_ViewItemNum != 1) {
                m_ViewItemNum = 1;
                m_ItemSprite.SetSprite(m_ItemAtlas, m_DefIndex + (int)m_Items[1]);
            }

        } else if (m_WaitDeltaTime >= 0) {
            if (m_Items[0] != ItemList.NONE) {
                m_ViewItemNum = 0;
                m_ItemSprite.SetSprite(m_ItemAtlas, m_DefIndex + (int)m_Items[0]);
            }
        }

    }
    
    // ポップアップ解除時の動作
    private void ClosePopup() {
        m_OpenAnimDeltaTime += 0.2f;
        transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, m_OpenAnimDeltaTime);

        if (m_OpenAnimDeltaTime >= 1) {
            m_OpenAnimDeltaTime = 0;
            m_PopupState = PopupState.CLOSED;
            // Resets to the first item so the next opening starts with it.
            m_ItemSprite.SetSprite(m_ItemAtlas, m_DefIndex + (int)m_Items[0]);
        }
    }

    private void ClosedPopup() {
        m_WaitDeltaTime += 0.1f;
        // Stays closed for 200 frames (20 / 0.1) before reopening.
        if (m_WaitDeltaTime >= m_CloseWateTime) {
            m_WaitDeltaTime = 0;
            m_PopupState = PopupState.OPEN;
        }
    }
    
    // 各種ステータス
    private enum PopupState {
        NONE = -1, OPEN, OPENED, CLOSE, CLOSED
    }

}
