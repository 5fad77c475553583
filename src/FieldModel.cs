using System.Collections.Generic;

/// <summary>
/// One entry per field at the same index: its map id, plant time (ticks) and crop (-1: none).
/// </summary>
[System.Serializable]
public class FieldModel
{
    public List<int> map_id = new List<int>();
    public List<string> time = new List<string>();
    public List<int> item = new List<int>();
}
