using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Field rock controller: the call order runs DestroyReserve, then SetDestroy and DestroyStart, and
/// for a star later GetRockStarItem; a rock is destroyed only once its sprite has faded.
/// </summary>
public class RockManager : MonoBehaviour
{
    /// <summary>
    /// 岩オブジェクトの状態列挙型
    /// </summary>
    public enum RockState
    {
        NONE = 0,
        DESTROING = 1,
    }

    /// <summary>
    /// 岩オブジェクトの種類
    /// </summary>
    public enum RockType
    {
        OBSTRACLE = 0,
        STAR = 1,
    }

    RockState m_RockState = RockState.NONE;

    bool m_DestroyFlag = false;
    PresentItemType m_PresentType = PresentItemType.NONE;

    // 岩オブジェクト保持用.
    public ObjectManager m_ObjectManager;

    // 岩スプライト
    public exSprite m_ThisSprite;

    // 岩破壊エフェクト保持用.
    public GameObject m_Particle;

    // ネットワークプレゼントの時の装飾.
    public GameObject m_NetworkPresent;

    // ローカルプレゼントの時の装飾.
    public GameObject m_LocalPresent;

    // ローカルプレゼントの時のアイテムアイコン
    public ItemIconSprite m_LocalItem;

    // 岩の種類保持用
    public RockType m_RockType = RockType.OBSTRACLE;

    // 岩スターのアイテムオブジェクト.
    public GameObject m_RockStarGetItem;

    // RockStarのサーバ側のID
    public int m_RockStarId = -1;

    // 岩スター判定用.
    public bool m_IsBroken = false;

    // ネット接続かどうか.
    public bool m_IsNetworkPresent = false;

    // 岩スター用のアイテムID
    public ItemList m_RockStarItem = ItemList.NONE;

    // 岩スター用のアイテム個数
    public int m_RockStarItemCount = 0;

    // 岩スター用アイテム獲得オブジェクト.
    public GameObject m_GetUIItem;

    // 岩スター用ネットワークプレゼント取得.
    public GameObject m_GetUICoin;

    // ネットワークプレゼント用のアイテムID
    public ItemList m_PresentItem = ItemList.NONE;

    // ネットワークプレゼント用のアイテム個数
    public int m_PresentItemCount = 0;

    // アイテムのレート比
    Dictionary<PresentItemType, float> m_PresentRate = new Dictionary<PresentItemType, float>
    {
        {PresentItemType.SPECIALPRESENT, 0.6f},
        {PresentItemType.PRODUCT,        0.3f},
        {PresentItemType.DECOPART,       0.1f},
    };

    void Start()
    {
    }

    /// <summary>
    /// 消滅時のフェードアウト
    /// </summary>
    void Update()
    {
        // Set one second after RemoveRock; the rock then fades by a tenth of the remaining alpha
        // per frame, so at 60 fps it clears the 0.01 cutoff in roughly 44 frames.
        if (m_DestroyFlag)
        {
            m_ThisSprite.color = new Color(m_ThisSprite.color.r, m_ThisSprite.color.g, m_ThisSprite.color.b, Mathf.Lerp(m_ThisSprite.color.a, 0.0f, 0.1f));
            if (m_ThisSprite.color.a < 0.01f)
            {
                // Touch input is enabled again only here, so a rock that never reaches RemoveRock
                // never gives touch back.
                TouchController.m_TouchableFlag = true;
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// スターロックのスプライト変更
    /// </summary>
    public void SettingRockStar()
    {

        if (m_IsBroken)
        {
            m_ThisSprite.SetSprite(m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName("field_starInseki01"));
            m_NetworkPresent.SetActive(m_IsNetworkPresent);
            m_LocalPresent.SetActive(!m_IsNetworkPresent);
            if (!m_IsNetworkPresent)
            {
                m_LocalItem.GetComponent<exSprite>().color = Color.white;
                m_LocalItem.SetSprite(m_RockStarItem);
            }
        }
    }

    /// <summary>
    /// 岩オブジェクトを消すやつらを呼び出し(ここでは岩状態の変更)
    /// </summary>
    public void DestroyReserve()
    {
        // Obstacle rocks mark their tile as breaking (-1004) at once; RemoveRock later writes -1
        // to clear it.
        if (m_RockType == RockType.OBSTRACLE)
        {
            MapController.SetObjectType(m_ObjectManager.m_MapId, 1, -1004);
        }
        else if (m_RockType == RockType.STAR)
        {
            m_IsBroken = true;
            // The prize is rolled here, before DestroyStart, so ChangeSprite already knows whether
            // to show the network or local decoration.
            SetItem();
        }
    }

    /// <summary>
    /// 岩オブジェクトを消すやつらを呼び出し(ここでスプライト変更したりエフェクト出したりSEならしたり)
    /// </summary>
    public void DestroyStart()
    {
        StartCoroutine(CreateExpStar());
        ChangeSprite();
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.RockRemove);
        if (m_RockType == RockType.OBSTRACLE)
        {
            // Star rocks are not removed here; they stay until the player collects the prize
            // through GetRockStarItem.
            RemoveRock();
        }
    }

    /// <summary>
    /// 岩オブジェクトを消すやつらを呼び出し(岩の状態変更)
    /// </summary>
    public void SetDestroy()
    {
        SetState(RockState.DESTROING);
        // Turning off the collider stops a second tap from starting the destroy sequence again.
        MeshCollider collider = transform.GetComponent<MeshCollider>();
        if (collider != null)
        {
            collider.enabled = false;
        }
        if (m_RockType == RockType.STAR)
        {
            // Records when the star rock was broken, using the game controller's clock.
            GameController.SetStarRockTime(GameController.GetNowTime());
        }
    }

    /// <summary>
    /// 岩オブジェクトの状態をセット
    /// </summary>
    /// <param name="state">岩オブジェクトの状態(RockState)</param>
    private void SetState(RockState state)
    {
        m_RockState = state;
    }

    /// <summary>
    /// 岩オブジェクトの状態を取得
    /// </summary>
    /// <returns>岩オブジェクトの状態(RockState)</returns>
    public RockState GetState()
    {
        return m_RockState;
    }

    /// <summary>
    /// 岩オブジェクトのスプライト変更
    /// </summary>
    public void ChangeSprite()
    {
        if (m_RockType == RockType.OBSTRACLE)
        {
            m_ThisSprite.SetSprite(m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName("bg_rock_break02"));
        }
        else if (m_RockType == RockType.STAR)
        {
            m_ThisSprite.SetSprite(m_ThisSprite.atlas, m_ThisSprite.atlas.GetIndexByName("field_starInseki01"));
            m_NetworkPresent.SetActive(m_IsNetworkPresent);
            m_LocalPresent.SetActive(!m_IsNetworkPresent);
        }
    }

    /// <summary>
    /// 岩オブジェクトのパーティクル生成
    /// </summary>
    public void CreateParticle()
    {
        GameObject particle = (GameObject)Instantiate(m_Particle);
        particle.transform.parent = m_ThisSprite.transform;
        particle.transform.localPosition = new Vector3(0, 1, -1);
    }

    /// <summary>
    /// 岩オブジェクトを消す前に呼ぶべし
    /// </summary>
    /// <returns>何か</returns>
    private System.Collections.IEnumerator DestroyFlagSet()
    {
        // The one-second wait lets the break sprite, star burst and sound play before the fade
        // starts.
        yield return new WaitForSeconds(1f);
        m_DestroyFlag = true;
    }

    /// <summary>
    /// アイテム抽出
    /// </summary>
    /// <returns>ItemList</returns>
    private ItemList GetItemChoose()
    {
        m_PresentType = PresentItemType.NONE;
        // Roulette pick over the rates. With rand 0.75, the running sums are 0.6 and then 0.9, so
        // PRODUCT wins. The rates add up to 1.0, but float rounding can leave no match when rand
        // is close to 1, and then the type stays NONE.
        float rand = Random.value;
        float judgeNum = 0.0f;
        foreach (var kv in m_PresentRate.Select(c => c))
        {
            judgeNum += kv.Value;

            if (rand < judgeNum)
            {
                m_PresentType = kv.Key;
                break;
            }
        }

        // ロックスターのIDで決定.
        if (m_RockStarId == 1) m_PresentType = PresentItemType.DECOPART;

        // With NONE no case matches, so the network flag, item and count keep their earlier
        // values.
        switch (m_PresentType)
        {
            case PresentItemType.SPECIALPRESENT:
                {
                    m_IsNetworkPresent = true;
                    m_RockStarItem = ItemList.NONE;
                    break;
                }
            case PresentItemType.PRODUCT:
                {
                    m_IsNetworkPresent = false;
                    m_RockStarItem = GameController.PresentProductItem();
                    m_RockStarItemCount = 0;
                    break;
                }
            case PresentItemType.DECOPART:
                {
                    m_IsNetworkPresent = false;
                    m_RockStarItem = GameController.PresentDecoPart();
                    m_RockStarItemCount = 0;
                    break;
                }
        }

        Debug.Log("GetItem < " + m_RockStarItem + ":" + m_RockStarItemCount + " >");
        return m_RockStarItem;
    }

    /// <summary>
    /// 取得アイテムのアイコン変更
    /// </summary>
    private void SetItem()
    {
        ItemList item = GetItemChoose();
        if (item != ItemList.NONE)
        {
            m_LocalItem.GetComponent<exSprite>().color = Color.white;
            m_LocalItem.SetSprite(item);
        }
    }

    /// <summary>
    /// 様々なものが舞い散る演出
    /// </summary>
    /// <returns>何か</returns>
    private System.Collections.IEnumerator CreateExpStar()
    {
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.1f);
            // Obstacle rocks scatter rock pieces and star rocks scatter star pieces: five bursts,
            // 0.1 s apart.
            GameController.CreateExpStar(this.gameObject, m_RockType == RockType.OBSTRACLE ? ItemList.ROCK : ItemList.STAR_PIECE);
        }
    }

    /// <summary>
    /// 岩のロックスターの位置にオブジェクト生成.
    /// </summary>
    public void GetRockStarItem()
    {
        if (m_IsNetworkPresent == true)
        {
            // The prize is fetched from the server by rock star ID. On failure only an error
            // dialog opens, so the rock stays and can be tapped again.
            WebRequest.sInstance.GetRockstarItem(
            m_RockStarId,
            GetRockStarSpecialItem,
            () =>
            {
                UIController.OpenNetworkErrorDialog(null);
            });
        }
        else
        {

            ItemListParam list = GameController.sInstance.m_ItemList;
            // The item list is indexed by the enum value, so m_RockStarItem must be a valid index
            // even when it is NONE.
            if (list.Param[(int)m_RockStarItem].ShopType == ShopType.DECORATION)
            {
                // Decorations go into the box list; other items add to their count.
                PlayerController.AddBoxItemList(m_RockStarItem, 1);
                m_LocalPresent.animation.Play("RockStarLocalItemOpen");
            }
            else if (m_RockStarItem != ItemList.NONE)
            {
                PlayerController.AddItemCount(m_RockStarItem, 1);
                m_LocalPresent.animation.Play("RockStarLocalItemOpen");
            }

            RemoveRock();
        }
    }

    /// <summary>
    /// プレゼントの種類の取得.
    /// </summary>
    /// <returns>プレゼントの種類</returns>
    public PresentItemType GetPresentType()
    {
        return m_PresentType;
    }

    /// <summary>
    /// 岩の特殊アイテムの場合の取得.
    /// </summary>
    /// <param name="model">取得アイテム.</param>
    public void GetRockStarSpecialItem(RockstarGetItemModel model)
    {
        m_NetworkPresent.gameObject.SetActive(false);
        m_PresentItem = model.GetItemType();
        m_PresentItemCount = model.count;
        Debug.Log("rockstar special item:" + m_PresentItem.ToString() + " " + m_PresentItemCount.ToString());

        // Looked up before validation, so an unexpected item type must still index inside the item
        // list.
        ItemListParam.InnerClass itemData = GameController.sInstance.m_ItemList.Param[(int)m_PresentItem];

        switch (m_PresentItem)
        {
            case ItemList.COIN:
                {
                    PlayerController.AddMoney(m_PresentItemCount, false);
                    break;
                }
            case ItemList.RUBY:
                {
                    // Rubies are not added to the player's balance here.
                    break;
                }

            default:
                {
                    Debug.Log("*** Rockstar invalid item:" + model);
                    // An unknown item returns early: no dialog opens and the rock is not removed.
                    return;
                }
        }

        UIController.OpenRockStarItemDialog(this);
        RemoveRock();
        m_LocalPresent.gameObject.SetActive(false);
        m_NetworkPresent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 岩オブジェクトの消滅.
    /// </summary>
    public void RemoveRock()
    {
        // Sets the map tile's object type to -1, the value this class writes when a rock is
        // cleared.
        MapController.SetObjectType(m_ObjectManager.m_MapId, 1, -1);
        StartCoroutine(DestroyFlagSet());
    }
}
