using UnityEngine;

/// <summary>
/// Icon of the next shop extension: it names the rank the extension leads to and is hidden once
/// the shop is at its last rank.
/// </summary>
public class ExtendShopIconManager : MonoBehaviour
{
    public TextMeshHelper m_NextRankText;

    public void UISet()
    {
        int level = ShopLevelController.GetDummyShopLevel();
        bool hasNext = level < ShopLevelController.GetLimitLevel();
        m_NextRankText.gameObject.SetActive(hasNext);
        if (hasNext)
        {
            // Rank keys are one-based, so the rank after level n is "RANKTITLE" + (n + 2).
            m_NextRankText.SetTextByKeyString("RANKTITLE" + (level + 2), true);
        }
    }
}
