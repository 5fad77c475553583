/// <summary>
/// Object types that map cells hold besides item ids.
/// </summary>
public class MapGridData
{
    public enum ObjectTypeList
    {
        // Edge cells nothing can be placed on (MapController.SetArea0)
        BLOCK = -1005,
    }
}

/// <summary>
/// Map cell types that cats do not sleep on.
/// </summary>
public enum ObjectType
{
    // The fixed home block of the starting area (MapController.SetArea0)
    ToyBox = -1001,
    Bed = (int)ItemList.CATCUSHION,
}
