using UnityEngine;

/// <summary>
/// An experience star flying into the experience gauge it is parented to; on arrival it adds
/// m_AddExpPoint to the shown experience and destroys itself. The other fields record what the
/// experience came from (a crop, a field animal, or the order m_OrderId).
/// </summary>
public class UIExpStarAnimation : MonoBehaviour
{
    public ItemList m_AddExpItem = ItemList.NONE;
    public int m_AddExpPoint;
    public string m_AddExpItemSpecial = string.Empty;
    public bool m_OrderFlag;
    public int m_OrderId;
    public float m_Speed = 1.2f;

    float m_Time;
    Vector3 m_StartPosition;

    void Start()
    {
        m_StartPosition = transform.localPosition;
    }

    void Update()
    {
        m_Time += Time.deltaTime * m_Speed;
        Vector3 goal = new Vector3(0f, 0f, m_StartPosition.z);
        transform.localPosition = Vector3.Lerp(m_StartPosition, goal, m_Time);
        if (m_Time >= 1f)
        {
            PlayerController.AddDummyExperience(m_AddExpPoint);
            Destroy(gameObject);
            enabled = false;
        }
    }
}
