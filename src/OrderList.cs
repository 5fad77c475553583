/// <summary>
/// The orders that visiting cats bring: Param[n] has OrderId n. Difficulty 1000 and above marks a
/// special order.
/// </summary>
public class OrderList : DataAsset
{
    public InnerClass[] Param = new InnerClass[0];

    [System.Serializable]
    public class InnerClass
    {
        public int OrderId;
        public int Difficulty;
        public int OrderMinLevel;
        public int OrderMaxLevel;
        public ItemList Order_0 = ItemList.NONE;
        public ItemList Order_1 = ItemList.NONE;
        public ItemList Order_2 = ItemList.NONE;
        public ItemList Order_3 = ItemList.NONE;
        public int OrderCount_0;
        public int OrderCount_1;
        public int OrderCount_2;
        public int OrderCount_3;
        public int ExperiencePoint;
        public int Money;
    }
}
