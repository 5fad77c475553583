using System;
using System.Collections.Generic;

/// <summary>
/// Gold packs offered for purchase.
/// </summary>
[Serializable]
public class PurchaseItemListModel : BaseModel<PurchaseItemListModel>
{
    public List<PurchaseItemModel> goldItems;
}

/// <summary>
/// One gold pack, with price before and after tax and its exchange rate.
/// </summary>
[Serializable]
public class PurchaseItemModel
{
    public string productId;

    public int goldCount;

    public int price;

    public int priceTaxInclude;

    public int exchangeRate;
}
