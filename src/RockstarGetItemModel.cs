using System;

/// <summary>
/// Reply of /rockstar/getitem: the item a star rock gives (its ItemList number) and how many.
/// </summary>
[Serializable]
public class RockstarGetItemModel : BaseModel<RockstarGetItemModel>
{
    public int itemType;

    public int count;

    public ItemList GetItemType()
    {
        return (ItemList)itemType;
    }
}
