using System.Collections.Generic;

/// <summary>
/// Map ids of the placed objects shown turned.
/// </summary>
[System.Serializable]
public class ObjectModel
{
    public List<int> object_turn = new List<int>();
}
