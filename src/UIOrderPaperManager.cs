using UnityEngine;

/// <summary>
/// Holds the order id for one order paper in the UI.
/// </summary>
public class UIOrderPaperManager : MonoBehaviour
{
    public int m_OrderId;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
