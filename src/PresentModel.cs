using System.Collections.Generic;

/// <summary>
/// Ids of the presents already accepted.
/// </summary>
[System.Serializable]
public class PresentModel
{
    public List<int> presentIds = new List<int>();
}
