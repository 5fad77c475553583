/*
 * Checks the data tables against the ItemList enum and the order ids, and checks that a saved game
 * loads back to the same player and map. The round trip wires a minimal game scene by hand while
 * its root is inactive, builds a state through PlayerController and MapController, and lets one
 * spend trigger the save on the next frame. It then wipes that state and reads it back with
 * SaveDataManager.Load. Static managers and PlayerPrefs are reset first, and persistentDataPath
 * points at a new temp folder, so no earlier run's save is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Shares the "Engine" collection, so xUnit never runs it in parallel with other tests in that
/// collection.
/// </summary>
[Collection("Engine")]
public class SaveDataTests
{
    static string DataDir()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
        {
            string dir = Path.Combine(d.FullName, "src", "Data");
            // Only a folder that holds ItemListParam.json counts, so an unrelated src/Data further
            // up is passed over.
            if (File.Exists(Path.Combine(dir, "ItemListParam.json")))
            {
                return dir;
            }
        }
        throw new DirectoryNotFoundException("src/Data");
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    [Fact]
    public void DataTablesFitTheirIndexes()
    {
        string dir = DataDir();
        ItemListParam items = DataAsset.Load<ItemListParam>(dir);
        OrderList orders = DataAsset.Load<OrderList>(dir);

        // The enum has one more member than the table; the rest map one to one, so item i's
        // ObjectName is enum value i.
        Assert.Equal(Enum.GetValues(typeof(ItemList)).Length - 1, items.Param.Length);
        for (int i = 0; i < items.Param.Length; i++)
        {
            Assert.Equal((ItemList)i, items.Param[i].ObjectName);
        }
        // Numbers the code writes out: FirstObjectSet's ids, FacilityItemListId, the server's prizes.
        Assert.Equal(new[] { 11, 12, 13, 14, 19, 38, 40, 43 }, new[] { ItemList.COIN, ItemList.RUBY, ItemList.FIELD,
            ItemList.CHICKENCOOP, ItemList.BAKERY, ItemList.ROCK, ItemList.TREE1, ItemList.ROCKSTAR }.Select(i => (int)i));
        Assert.Equal(ItemList.BAKERY, items.Param[(int)item_param_info.Id.MAX_VEGE].ObjectName);
        for (int i = 0; i < orders.Param.Length; i++)
        {
            Assert.Equal(i, orders.Param[i].OrderId);
        }
        // The level table must have more entries than the cake oven's unlock level, so that level
        // is a valid index into it.
        Assert.True(DataAsset.Load<LevelController>(dir).Param.Length > items.Param[(int)ItemList.CAKEOVEN].UnLockLevel);
    }

    [Fact]
    public void SavedGameLoadsBackTheSame()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "savedata-test-" + Guid.NewGuid().ToString("N"));
        // The save sits under a PlayerPrefs key, so clearing it makes the HasKey checks below
        // refer only to this run's save.
        PlayerPrefs.DeleteAll();
        ObjectManager.ResetStaticValues();
        ExtendFieldManager.m_ExtendedFieldIds = new List<int>();
        SaveDataManager.LoadFinishFlag = false;

        string dir = DataDir();
        ItemListParam items = DataAsset.Load<ItemListParam>(dir);
        LevelController levels = DataAsset.Load<LevelController>(dir);

        // The game scene's parts that saving and loading reach, wired before they awake.
        GameObject root = new GameObject("Game");
        root.SetActive(false);
        // Components are added while root is inactive; SetActive(true) below wakes them with every
        // field already in place.
        GameController game = root.AddComponent<GameController>();
        game.enabled = false;   // its Start runs the whole start-up
        game.m_ItemList = items;
        game.m_LevelController = levels;
        game.m_ItemPrefabs = new GameObject[0];
        game.m_Game = root;
        game.m_FieldBox = Child(root, "FieldBox");
        game.m_ChickenCoopBox = Child(root, "ChickenCoopBox");
        game.m_ApiaryBox = Child(root, "ApiaryBox");
        game.m_CowPastureBox = Child(root, "CowPastureBox");
        game.m_PigPenBox = Child(root, "PigPenBox");
        game.m_FacilityBox = Child(root, "FacilityBox");
        game.m_ValuableTreeBox = Child(root, "ValuableTreeBox");
        game.m_StarRockBox = Child(root, "StarRockBox");
        game.m_BushBox = Child(root, "BushBox");

        PlayerController player = root.AddComponent<PlayerController>();
        player.m_ItemList = items;
        player.m_LvController = levels;
        player.m_AcceptedPresentIds = new List<int>();
        player.m_UserIdText = Child(root, "UserId").AddComponent<TextMeshHelper>();

        MapController map = root.AddComponent<MapController>();
        map.m_GameObj = root;
        map.m_KanbanList = new ExtendFieldManager[0];
        map.m_BrokenBridge = Child(root, "BrokenBridge").AddComponent<ExtendFieldManager>();
        map.m_CompleteBridge = Child(root, "CompleteBridge");

        AnimalController animals = root.AddComponent<AnimalController>();
        animals.enabled = false;
        animals.m_MoleBox = Child(root, "MoleBox").transform;

        ShopLevelController shopLevel = root.AddComponent<ShopLevelController>();
        // param is private, so the shop level table is set by reflection.
        typeof(ShopLevelController).GetField("param", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(shopLevel, DataAsset.Load<ShopLevelParam>(dir));
        ShopLineManager line = root.AddComponent<ShopLineManager>();
        line.enabled = false;
        line.m_VisitCatList = new List<GameObject>();
        OrderShopPositionManager shop = root.AddComponent<OrderShopPositionManager>();
        shop.enabled = false;
        shop.m_ClerkCat = Child(root, "ClerkCat");
        root.SetActive(true);

        // A game state made through the player and the map.
        PlayerController.SetUserId(77);
        PlayerController.SetLevel(5);
        PlayerController.SetMoney(1000);
        PlayerController.AddMoney(234);
        PlayerController.SetExperience(42);
        PlayerController.SetAllCatCount(4);
        PlayerController.AddItemCount(ItemList.WHEAT, 7);
        PlayerController.AddItemCount(ItemList.EGG, 3);
        PlayerController.AddShopLineItemList(ItemList.HAY);
        PlayerController.AddBoxItemList(ItemList.TULIP, 2);
        MapController.SetArea0();
        MapController.SetObjectType(72, 1, (int)ItemList.FIELD);
        MapController.SetObjectType(73, 1, (int)ItemList.FIELD);
        MapController.SetObjectType(229, 1, (int)ItemList.ROCK);
        MapController.SetObjectType(257, 2, (int)ItemList.BAKERY);
        // Snapshots every cell's type and extension before saving, to compare them after the load.
        int[] types = new int[MapController.m_MapGrid.Length];
        bool[] extended = new bool[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            types[i] = MapController.m_MapGrid[i].m_ObjectType;
            extended[i] = MapController.m_MapGrid[i].m_IsExtended;
        }

        // Spending schedules a save for the next frame, once the game has loaded.
        SaveDataManager.LoadFinishFlag = true;
        // Money is set to 1000, raised by 234 and lowered by 100, giving the 1134 that the save
        // must hold.
        Assert.True(PlayerController.AddMoney(-100));
        Assert.False(PlayerPrefs.HasKey(SaveDataManager.SAVE_DATA_KEY));
        EngineLoop.Step();
        Assert.True(PlayerPrefs.HasKey(SaveDataManager.SAVE_DATA_KEY));
        // Reads the stored save back as a model to check what was written.
        SaveDataModel saved = SaveDataManager.read();
        Assert.Equal(1134, saved.user.money);
        // The further cells of the 2x2 bakery are rebuilt from its first cell, not stored.
        Assert.DoesNotContain(-(int)ItemList.BAKERY, saved.map.grid2.type);

        // Lose the state, then load it back.
        player.m_UserId = 0;
        // Wipes everything the save holds: money, level, experience, item counts, box items and
        // the shop line; MapPointCreate then rebuilds the grid.
        PlayerController.SetMoney(0);
        PlayerController.SetLevel(1);
        PlayerController.SetExperience(0);
        PlayerController.SetItemCount(new int[items.Param.Length]);
        player.m_BoxItemList2.Clear();
        player.m_UnlockedShopItemList.Clear();
        map.MapPointCreate();
        // Cleared so the assert below shows that Load itself sets the flag again.
        SaveDataManager.LoadFinishFlag = false;

        SaveDataManager.Load();

        Assert.True(SaveDataManager.GetLoadFinishFlag());
        Assert.Equal(77, PlayerController.GetUserId());
        Assert.Equal(1134, PlayerController.GetMoney());
        Assert.Equal(1134, PlayerController.GetDummyMoney());
        // The totals come from the calls made before the save: SetMoney is not counted, only
        // AddMoney's 234 in and 100 out.
        Assert.Equal(234, PlayerController.GetAllGetMoney());
        Assert.Equal(100, PlayerController.GetAllUseMoney());
        Assert.Equal(5, PlayerController.GetLevel());
        Assert.Equal(42, PlayerController.GetExperience());
        Assert.Equal(4, PlayerController.GetAllCatCount());
        Assert.Equal(7, PlayerController.GetItemCount(ItemList.WHEAT));
        Assert.Equal(3, PlayerController.GetItemCount(ItemList.EGG));
        Assert.Equal(0, PlayerController.GetItemCount(ItemList.CORN));
        Assert.True(PlayerController.CheckShopLineItem(ItemList.HAY));
        Assert.Equal(2, PlayerController.GetCountInBox(ItemList.TULIP));
        for (int i = 0; i < types.Length; i++)
        {
            int type = types[i];
            // A negative type whose magnitude is an item id marks a further cell of a placed
            // object, such as the bakery's, which is rebuilt rather than stored; those cells and
            // the -1 cells are left out of the comparison.
            bool placedPart = type < 0 && -type >= (int)items.minItem && -type <= (int)items.maxItem;
            if (type == -1 || placedPart)
            {
                continue;
            }
            Assert.Equal(type, MapController.m_MapGrid[i].m_ObjectType);
            Assert.Equal(extended[i], MapController.m_MapGrid[i].m_IsExtended);
        }
        // Each placed object's first cell keeps its item type.
        Assert.Equal((int)ItemList.BAKERY, MapController.m_MapGrid[257].m_ObjectType);
        Assert.Equal((int)ItemList.FIELD, MapController.m_MapGrid[72].m_ObjectType);
        Assert.Equal(-1000, MapController.m_MapGrid[0].m_ObjectType);
    }
}
