using System;
using System.Collections.Generic;

/// <summary>
/// Login bonus items, the added item, and the stamp position from 1 to 7.
/// </summary>
[Serializable]
public class LoginBonusModel : BaseModel<LoginBonusModel>
{
    /// <summary>
    /// アイテムリスト
    /// </summary>
    public List<ItemModel> itemList;
    public ItemModel addItem;
    /// <summary>
    /// スタンプ目(MAX7)
    /// </summary>
    public int mark;
    /// <summary>
    /// 上記フィールドが連続かどうか(falseならリセット発生)
    /// </summary>
    public bool isAdd;
    public MyModel my;
}

/// <summary>
/// One item id with its count.
/// </summary>
[Serializable]
public class ItemModel
{
    /// <summary>
    /// アイテムID
    /// </summary>
    public int id;
    
    /// <summary>
    /// アイテム数
    /// </summary>
    public int count;
}
