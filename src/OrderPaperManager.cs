using UnityEngine;

/// <summary>
/// This holds only the order number for the paper object it sits on.
/// </summary>
public class OrderPaperManager : MonoBehaviour
{
    public int m_OrderId;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    
}
