using System.Collections;
using UnityEngine;

/// <summary>
/// The player's order shop. Until it opens, a shop cat (CharacterState_ShopCat) waits in front of
/// it; when it opens, the cat runs to the counter and the clerk cat there appears.
/// </summary>
public class OrderShopPositionManager : MonoBehaviour
{
    public static OrderShopPositionManager sInstance;

    // A cat (Character) that waits at m_ShopCatPoint while the shop is closed.
    public GameObject m_ShopCatPrefab;
    public Transform m_ShopCatPoint;
    public Transform m_Counter;
    public GameObject m_ClerkCat;

    Character m_ShopCat;

    void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// Shows the shop as ShopLevelController has it. With init (a load) an open shop gets its
    /// clerk at once; otherwise the waiting cat runs to the counter first.
    /// </summary>
    public void SetShop(bool init)
    {
        if (!ShopLevelController.IsOpened())
        {
            m_ClerkCat.SetActive(false);
            if (m_ShopCat == null)
            {
                GameObject obj = (GameObject)Instantiate(m_ShopCatPrefab);
                obj.transform.parent = m_ShopCatPoint.parent;
                m_ShopCat = obj.GetComponent<Character>();
                m_ShopCat.transform.localPosition = CharacterStateBase.NormalizePosition(m_ShopCatPoint.localPosition);
                m_ShopCat.SetStartState(CharacterState.ShopCat, null);
            }
            return;
        }
        CharacterState_ShopCat state = m_ShopCat != null ? m_ShopCat.CurrentState as CharacterState_ShopCat : null;
        if (init || state == null)
        {
            if (m_ShopCat != null)
            {
                m_ShopCat.Destroy();
            }
            ActiveCat();
            return;
        }
        state.GoShopCounter(m_ShopCat.transform.parent.InverseTransformPoint(m_Counter.position));
    }

    public void GladShopCat()
    {
        if (m_ShopCat != null)
        {
            m_ShopCat.PushRoutine(_Glad(m_ShopCat.GetComponent<CharacterAnimeManager>()));
        }
    }

    IEnumerator _Glad(CharacterAnimeManager anime)
    {
        bool completed = false;
        if (anime.Play(CharaAnime.Glad, 5, () => completed = true, true))
        {
            while (!completed)
            {
                yield return null;
            }
        }
        anime.PlayLoop(CharaAnime.Wait);
    }

    /// <summary>
    /// The shop cat has reached the counter (or the shop opened on load): the clerk takes over.
    /// </summary>
    public void ActiveCat()
    {
        m_ShopCat = null;
        m_ClerkCat.SetActive(true);
    }
}
