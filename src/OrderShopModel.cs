using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The order shop: its rank and experience, items counted by rank (by item id in the old
/// yet_count_item, by item in yet_count_item2), the last special order visit and the cats in line.
/// </summary>
[System.Serializable]
public class OrderShopModel
{
    public int max_shop_lv;
    public int shop_exp;
    public bool opened;
    public Dictionary<int, int> yet_count_item;
    public Dictionary<ItemList, int> yet_count_item2 = new Dictionary<ItemList, int>();
    public string special_order_visit_date = "0";
    public List<string> wait_time_list = new List<string>();
    public List<VisitorData> visitor_data = new List<VisitorData>();

    /// <summary>
    /// A cat in line: its order, place and looks, and what it brings.
    /// </summary>
    [System.Serializable]
    public class VisitorData
    {
        public int OrderId = -1;
        public float x;
        public float y;
        public float z;
        public Color CatColor = Color.white;
        public List<string> OptionList = new List<string>();
        public Color FlowerColor = Color.white;
        public List<SpecialPresent> SpecialItems = new List<SpecialPresent>();
    }

    /// <summary>
    /// An item an order cat brings; ItemId -1 is nothing.
    /// </summary>
    [System.Serializable]
    public class SpecialPresent
    {
        public int ItemId = (int)ItemList.NONE;
        public int ItemCount;
    }
}
