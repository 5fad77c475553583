using System.Collections.Generic;

/// <summary>
/// One record per animal: "kind,pen id,animal id,active,care time".
/// </summary>
[System.Serializable]
public class AnimalModel
{
    public List<string> time = new List<string>();
}
