using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Storage from the program's start: the silo dialog's listing and the shutter's trash box.
public class StorageTests
{
    const string Field = "Game/FieldBox/FIELD";
    const string Silo = "UI/DialogSiloStrage/ItemList/";

    // Sown from the field's popup (dropped on its left part, clear of the fields beside it), grown and harvested; the tutorial's
    // step that shows meanwhile (harvest, feeding) is closed first.
    static string[] Harvest(string seed, int grow)
    {
        return new[] { "tap " + Field, "wait 1", "drag UI/HarvestPopUp/" + seed + " " + Field + "@-1,0", "wait " + grow, HostScript.CloseTutorial, "wait 1", "tap " + Field, "wait 3" };
    }

    [Fact]
    public void SiloListsEachCropHeldWithItsCountAfterTwoHarvests()
    {
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, HostScript.FirstStart.Concat(HostScript.MerchantWheat).Append("quit").ToArray());
            // Level 2 opens corn; one corn seed in hand.
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = 2;
            save["user"]["itemcount"][(int)ItemList.CORN] = 1;
            HostScript.WriteSaveData(data, save);
            // The first harvest's second dialog and the sowing-again step's are closed.
            string output = HostScript.RunWithGameClock(data, HostScript.NextStart.Concat(Harvest("WHEAT", 62))
                .Concat(new[] { HostScript.CloseTutorial, "wait 3", HostScript.CloseTutorial, "wait 1", "tap UI/SiloButton", "wait 3", "screen", "tap UI/DialogSiloStrage/CloseButton", "wait 2" })
                .Concat(Harvest("CORN", 302)).Concat(new[] { "tap UI/SiloButton", "wait 3", "screen", "quit" }).ToArray());
            string[] screens = HostScript.Screens(output, 2);
            // Three wheat from the merchant, one sown, two harvested; one corn sown, two harvested.
            Assert.Equal("4", HostScript.Text(screens[0], Silo + "WHEAT/CountFont"));
            Assert.Equal("1", HostScript.Text(screens[0], Silo + "CORN/CountFont"));
            Assert.Equal("4", HostScript.Text(screens[1], Silo + "WHEAT/CountFont"));
            Assert.Equal("2", HostScript.Text(screens[1], Silo + "CORN/CountFont"));
            Assert.DoesNotContain(Silo + "CARROT\n", screens[1]);
            Assert.DoesNotContain(Silo + "ASTRAGALUS\n", screens[1]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void ShutterItemDroppedOnTheTrashBoxIsRemovedAndOneDroppedElsewhereIsNot()
    {
        string data = HostScript.NewDataDir();
        try
        {
            const string wheat = "UI/ShutterNormalManager/ItemListObject/WHEAT";
            string output = HostScript.Run(data, HostScript.FirstStart.Concat(HostScript.MerchantWheat).Concat(new[]
            {
                "drag " + wheat + "/Item UI/ShutterNormalManager/TrashBox", "wait 1", "screen",
                // Once thrown, the item is not thrown again by a tap, nor by a drop beside the box.
                "tap " + wheat + "/Item", "wait 1", "drag " + wheat + "/Item UI/ShutterNormalManager/TrashBox@-200,0", "wait 1", "screen",
                // With the silo's dialog shown, a drop on the trash box behind it throws nothing away.
                "tap UI/SiloButton", "wait 3", "drag " + wheat + "/Item UI/ShutterNormalManager/TrashBox", "wait 1", "screen", "quit",
            }).ToArray());
            string[] screens = HostScript.Screens(output, 3);
            Assert.Equal("x2", HostScript.Text(screens[0], wheat + "/ItemCountText"));
            Assert.Equal("x2", HostScript.Text(screens[1], wheat + "/ItemCountText"));
            Assert.Equal("2", HostScript.Text(screens[2], Silo + "WHEAT/CountFont"));
            Assert.Equal("x2", HostScript.Text(screens[2], wheat + "/ItemCountText"));
            Assert.Equal(2, HostScript.ItemCount(data, ItemList.WHEAT));

            // With fifteen kinds held the fifth row starts below the screen: a drag up the shutter's scroller moves the list
            // up to its limit (186), where the row's last item (bacon, at UI 278, -394) is dragged out and thrown away.
            JsonNode save = HostScript.SaveData(data);
            HostScript.EndNewPlayerSteps(save);
            foreach (ItemList item in Enumerable.Range(0, 11).Select(i => (ItemList)i).Concat(new[] { ItemList.BREAD, ItemList.BUTTER, ItemList.DONUT, ItemList.BACON }))
            {
                save["user"]["itemcount"][(int)item] = 2;
            }
            HostScript.WriteSaveData(data, save);
            const string scroller = "UI/ShutterParentManager/Scroller";
            HostScript.Run(data, HostScript.NextStart.Concat(new[] { "drag " + scroller + "@0,-200 " + scroller + "@0,200", "wait 1",
                "drag " + scroller + "@-22,-145 UI/ShutterNormalManager/TrashBox", "wait 1", "quit" }).ToArray());
            Assert.Equal(1, HostScript.ItemCount(data, ItemList.BACON));
            Assert.Equal(2, HostScript.ItemCount(data, ItemList.DONUT));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }
}
