using UnityEngine;

/// <summary>
/// The first FIELD purchase places four fields at once on fixed cells beside the four starter
/// fields (cells 72, 73, 102 and 103), without the move UI. IsEnded turns true once all four
/// cells hold a field; it is saved as quitForceDisposition.
/// </summary>
public static class ForceDispositionManager
{
    static readonly int[] sMapIds = { 74, 75, 104, 105 };

    public static bool IsEnded { get; private set; }

    public static void Init(bool ended)
    {
        IsEnded = ended;
    }

    /// <summary>
    /// For a field placed during the forced phase: the next free forced cell. Taking the last one
    /// ends the phase.
    /// </summary>
    public static bool IsForceDisposition(ObjectManager obj, out int forceId)
    {
        forceId = -1;
        if (IsEnded || obj.m_Item != ItemList.FIELD)
        {
            return false;
        }
        int free = 0;
        foreach (int mapId in sMapIds)
        {
            if (_HasField(mapId, obj))
            {
                continue;
            }
            if (forceId < 0)
            {
                forceId = mapId;
            }
            free++;
        }
        IsEnded = free <= 1;
        return forceId >= 0;
    }

    /// <summary>
    /// At start: a game whose forced cells are all filled (a save from before this flag existed,
    /// or a purchase cut short) leaves the forced phase.
    /// </summary>
    public static void Apply()
    {
        if (IsEnded)
        {
            return;
        }
        foreach (int mapId in sMapIds)
        {
            if (!_HasField(mapId, null))
            {
                return;
            }
        }
        IsEnded = true;
    }

    static bool _HasField(int mapId, ObjectManager except)
    {
        foreach (Transform child in GameController.sInstance.m_FieldBox.transform)
        {
            ObjectManager obj = child.GetComponent<ObjectManager>();
            if (obj != null && obj != except && obj.m_MapId == mapId)
            {
                return true;
            }
        }
        return false;
    }
}
