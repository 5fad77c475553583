/// <summary>
/// Fixed rows of the item table. A facility's own row is MAX_VEGE + FacilityId - 1 (as
/// ProcessingFacilityManager.FacilityItemListId).
/// </summary>
public static class item_param_info
{
    public enum Id
    {
        ORE_GOLD = (int)ItemList.COIN,
        ORE_RUBY = (int)ItemList.RUBY,
        MAX_VEGE = (int)ItemList.BAKERY,
    }
}
