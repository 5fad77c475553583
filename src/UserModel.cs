/// <summary>
/// The player's values. Times are DateTime ticks written as strings.
/// </summary>
[System.Serializable]
public class UserModel
{
    public int id;
    public int lv = 1;
    public int money;
    public int all_use_money;
    public int all_get_money;
    public string name = string.Empty;
    public int exp;
    public int next_exp;
    public int all_cat;
    // Count of each item, indexed by item id (NONE has no slot)
    public int[] itemcount = new int[System.Enum.GetValues(typeof(ItemList)).Length - 1];
    public string delta_time = "0";
    public string starrock_create_time = "0";
}
