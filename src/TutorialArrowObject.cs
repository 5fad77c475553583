using UnityEngine;

/// <summary>
/// A tutorial arrow. One placed on the shop button (m_OnShopButton) shows only while
/// ShowOnShopButton is set; TutorialController clears that while a panel or pop-up is open.
/// </summary>
public class TutorialArrowObject : MonoBehaviour
{
    public static bool ShowOnShopButton = true;

    public bool m_OnShopButton;

    void LateUpdate()
    {
        if (!m_OnShopButton) return;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(ShowOnShopButton);
        }
    }
}
