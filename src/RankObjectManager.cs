using UnityEngine;

/// <summary>
/// Shop rank display of the shop level dialog: the title of the current rank and one child mark
/// per rank, shown up to the current one.
/// </summary>
public class RankObjectManager : MonoBehaviour
{
    public TextMeshHelper m_RankTitle;
    public Transform m_RankMarks;

    public void RankObjectUISet()
    {
        int rank = ShopLevelController.GetDummyShopLevel();
        m_RankTitle.SetTextByKeyString(ShopLevelController.GetRankTitleKeyString(), true);
        int i = 0;
        foreach (Transform mark in m_RankMarks)
        {
            mark.gameObject.SetActive(i <= rank);
            i++;
        }
    }
}
