/// <summary>
/// The item table: Param[n] describes (ItemList)n, one row for every item from minItem to
/// maxItem. Map cells hold these ids; a negative id in that range is a further cell of a placed
/// object.
/// </summary>
public class ItemListParam : DataAsset
{
    public ItemList minItem;
    public ItemList maxItem;
    public InnerClass[] Param = new InnerClass[0];

    [System.Serializable]
    public class InnerClass
    {
        public ItemList ObjectName = ItemList.NONE;
        // Id the server uses for the item in presents and login bonuses
        public int ObjectId;
        public ShopType ShopType;
        public DecoType DecoType;
        public int UnLockLevel;
        // Coin price; -1 means sold for rubies only
        public int BuyMoney;
        public int SellMoney;
        // Ruby price, also the rubies per missing unit when a shortage is bought off
        public int Ruby;
        public int ExperiencePoint;
        public float ShopExperiencePoint;
        // Seconds to grow, produce or build
        public float WaitTime;
        // Cells the object covers on the map: 1, 4, 9 or 16; 0 for items that are not placed
        public int DiamondSide;
        // The facility that makes it, -1 for none
        public int FacilityId = -1;
        public ItemList Material_0 = ItemList.NONE;
        public ItemList Material_1 = ItemList.NONE;
        public ItemList Material_2 = ItemList.NONE;
        public ItemList Material_3 = ItemList.NONE;
        public ItemList Material_4 = ItemList.NONE;
        public int MaterialCount_0;
        public int MaterialCount_1;
        public int MaterialCount_2;
        public int MaterialCount_3;
        public int MaterialCount_4;
        // Sold by the merchant three at a time, offered as run out of (ShopDialog, ShopAkindo)
        public bool IsSiloItem;
        public bool IsBarnItem;
        // Cats use it (the shop notes so)
        public bool InvolvedWithCatFalg;
        // Bonus that a placed decoration adds to coins and experience
        public float AddCoinPoint;
        public float AddExpPoint;
    }
}

/// <summary>
/// What the shop does with an item: SHOP is a field crop, CROP is stocked but never on the shelves.
/// </summary>
public enum ShopType
{
    NONE,
    SHOP,
    CROP,
    BUILDING,
    ANIMAL,
    TREE,
    NYANKO,
    DECORATION,
    SEASON,
    NONSEASON,
    BOX,
    ITEM,
}

/// <summary>
/// Decoration families that the shop shelves together (NONE: shelved alone).
/// </summary>
public enum DecoType
{
    NONE,
    BED,
    CHAIR,
    FENCE,
    TULIP,
    CUSHION,
    ROSE,
    BENCH,
    HYDRANGEA,
    MUSHROOM,
}
