using System.Collections.Generic;

/// <summary>
/// The map cells worth keeping, in grid order: the map id (negated when the cell is not extended)
/// and the cell's object type at the same index.
/// </summary>
[System.Serializable]
public class MapGridsSaveData
{
    public List<int> mapIdAndExtended = new List<int>();
    public List<int> type = new List<int>();
}
