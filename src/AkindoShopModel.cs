using System.Collections.Generic;

/// <summary>
/// The shop's box in one of three formats, oldest first (only box_item_list3 is written now), and
/// the item ids unlocked in the shop and still marked new.
/// </summary>
[System.Serializable]
public class AkindoShopModel
{
    public List<int> box_item_list;
    public Dictionary<int, int> box_item_list2;
    public Dictionary<ItemList, int> box_item_list3 = new Dictionary<ItemList, int>();
    public List<int> unlocked_shop_item_list = new List<int>();
    public List<int> new_shop_item_list = new List<int>();
}
