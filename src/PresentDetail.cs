using UnityEngine;

/// <summary>
/// Sits on each gift button of the present box and holds the present it stands for.
/// </summary>
public class PresentDetail : MonoBehaviour
{
    public PresentDetailModel m_PresentDetail;
}
