using UnityEngine;

/// <summary>
/// A decoration part (fence, road...) that joins up with parts of the same item on the four
/// neighbouring cells: m_Connectors[d] is shown when a part sits in direction d (0 up, 1 right,
/// 2 down, 3 left on the map grid). DecoPartConnectManager calls CheckConnect on its children.
/// </summary>
public class DecoPartConnect : MonoBehaviour
{
    static readonly Vector2Int[] sDirections = new Vector2Int[]
    {
        new Vector2Int(0, -1),
        new Vector2Int(1, 0),
        new Vector2Int(0, 1),
        new Vector2Int(-1, 0),
    };

    public GameObject[] m_Connectors = new GameObject[4];

    [HideInInspector]
    public ObjectManager objManager;

    void Awake()
    {
        objManager = GetComponent<ObjectManager>();
    }

    /// <summary>
    /// movingParts is the part being dragged, or null; it counts at the cell it is over now.
    /// </summary>
    public void CheckConnect(DecoPartConnect movingParts)
    {
        Vector2Int center = MapController.GetCoordinateByMapId(objManager.m_MapId);
        for (int d = 0; d < sDirections.Length; ++d)
        {
            Vector2Int p = center + sDirections[d];
            bool connect = MapController.Inside(p) && _HasPartAt(MapController.GetMapId(p), movingParts);
            m_Connectors[d].SetActive(connect);
        }
    }

    bool _HasPartAt(int mapId, DecoPartConnect movingParts)
    {
        if (_IsPartAt(movingParts, mapId))
        {
            return true;
        }
        foreach (Transform sibling in transform.parent)
        {
            if (_IsPartAt(sibling.GetComponent<DecoPartConnect>(), mapId))
            {
                return true;
            }
        }
        return false;
    }

    // A part switched off is leaving the map (put away into the shop's box).
    bool _IsPartAt(DecoPartConnect part, int mapId)
    {
        return part != null && part != this && part.gameObject.activeSelf && part.objManager.m_Item == objManager.m_Item && part.objManager.m_MapId == mapId;
    }
}
