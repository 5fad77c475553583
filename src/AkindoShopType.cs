/// <summary>
/// What the shop merchant offers. The value indexes ShopAkindo's button positions: 0 shows buy
/// and decline side by side, 1 a single take button. Purchase is the buy offer under its other name.
/// </summary>
public enum AkindoShopType
{
    BUY = 0,
    Purchase = BUY,
    Present = 1,
}
