/// <summary>
/// What an order cat may bring besides the order's pay, one row per item. The lists are indexed
/// by shop level; a COIN count is a percentage of the order's money.
/// </summary>
public class SpecialPresentRateParam : DataAsset
{
    public InnerClass[] Param = new InnerClass[0];

    [System.Serializable]
    public class InnerClass
    {
        public ItemList ItemName = ItemList.NONE;
        public float[] RateList = new float[0];
        public float[] MinCountList = new float[0];
        public float[] MaxCountList = new float[0];
    }
}
