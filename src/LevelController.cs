/// <summary>
/// The player level table: Param[n] is level n, with the experience that level needs for the next
/// and the items that reaching it unlocks or gives (a COIN slot gives its count in coins).
/// </summary>
public class LevelController : DataAsset
{
    public InnerClass[] Param = new InnerClass[0];

    [System.Serializable]
    public class InnerClass
    {
        public int Experience;
        public ItemList LevelUnLockItem_0 = ItemList.NONE;
        public ItemList LevelUnLockItem_1 = ItemList.NONE;
        public ItemList LevelUnLockItem_2 = ItemList.NONE;
        public ItemList LevelUnLockItem_3 = ItemList.NONE;
        public ItemList LevelUnLockItem_4 = ItemList.NONE;
        public ItemList LevelUnLockItem_5 = ItemList.NONE;
        public int LevelUnLockItemCount_0;
        public int LevelUnLockItemCount_1;
        public int LevelUnLockItemCount_2;
        public int LevelUnLockItemCount_3;
        public int LevelUnLockItemCount_4;
        public int LevelUnLockItemCount_5;
        // Text key of the level-up comment; COMMENT0 names the unlocked items instead
        public string CommentType = "COMMENT0";
    }
}
