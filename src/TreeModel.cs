using System.Collections.Generic;

/// <summary>
/// One record per fruit tree: "map id,harvest count,plant time,fruit0,...,fruit7".
/// </summary>
[System.Serializable]
public class TreeModel
{
    public List<string> tree_time = new List<string>();
}
