using System.Collections.Generic;

/// <summary>
/// The map: grid is the old whole-grid format (written empty), grid2 the cells in use; extension
/// areas with their start times (ticks as strings).
/// </summary>
[System.Serializable]
public class MapModel
{
    public MapGridController[] grid = new MapGridController[0];
    public MapGridsSaveData grid2 = new MapGridsSaveData();
    public List<int> extend_area = new List<int>();
    public List<string> extend_time = new List<string>();
    public string extend_bridge_time = "0";
}
