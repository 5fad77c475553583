using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Trees and rocks, and the processing facilities, from the program's start. Fruit trees and the bakery
// open at levels 7 and 5, reached through the game's own debug menu (Property.debugMenu), which also lets
// the game clock (GameController.GetNowTime) follow the frame loop.
public class NatureAndFacilityTests
{
    static string[] LevelUp(string levels)
    {
        return new[] { "gui DebugMenu", "wait 1", "gui " + levels, "wait 3", "tap UI/DialogLevelUp/CloseButton", "wait 2" };
    }

    // The debug menu's clock button, pressed count times.
    static string[] Clock(string button, int count)
    {
        return Enumerable.Repeat(new[] { "gui DebugMenu", "wait 1", "gui " + button, "wait 1" }, count).SelectMany(s => s).ToArray();
    }

    // A banana tree bought in the shop and carried to free ground beside the fields, watered, grown for an
    // hour, and one banana picked. Its grow meter is opened while it grows and left open until it is ripe
    // (30 minutes, the last one waited through).
    static readonly string[] GrowBananas = new[]
    {
        "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/ScrollObj/TreeShelf/BANANATREE/ItemIcon", "wait 1",
        "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3",
        "drag Game/ValuableTreeBox/BANANATREE Game/FieldBox/FIELD@12,-5", "wait 1", "tap UI/AssistButtons/DecideButton", "wait 3",
        "tap Game/ValuableTreeBox/BANANATREE", "wait 1", "drag UI/TreePopUp/WateringCan Game/ValuableTreeBox/BANANATREE", "wait 5",
        "tap Game/ValuableTreeBox/BANANATREE", "wait 1",
    }.Concat(Clock("+10m", 2)).Concat(Clock("+1m", 9)).Concat(new[]
    {
        "wait 60", "screen", "gui DebugMenu", "wait 1", "gui +1h", "wait 5", "tap Game/ValuableTreeBox/BANANATREE/Fruits0", "wait 3",
    }).ToArray();

    // Bought in the shop, carried beside the fields and built by a cat; with 700 of level 6's 720 experience points,
    // tapped open (its opening's 100 cross the level: the level-up dialog once the effect has ended, closed), then bread
    // chosen in its menu and cooked from the wheat.
    static readonly string[] BuildBakeryAndBake =
    {
        "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/ScrollObj/BuildingShelf0/BAKERY/ItemIcon", "wait 1",
        "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "screen",
        "drag Game/FacilityBox/BAKERY Game/FieldBox/FIELD@12,-5", "wait 1", "tap UI/AssistButtons/DecideButton", "wait 5",
        "tap Game/FacilityBox/BAKERY", "wait 1", "screen", "wait 34", "screen",
        "gui DebugMenu", "wait 1", "gui +500", "wait 1", "gui DebugMenu", "wait 1", "gui +100", "wait 1", "gui DebugMenu", "wait 1", "gui +100", "wait 1",
        "tap Game/FacilityBox/BAKERY", "wait 2", "screen", "wait 8", "screen", "tap UI/DialogLevelUp/CloseButton", "wait 2", "tap Game/FacilityBox/BAKERY", "wait 2", "screen",
        "tap UI/FacilityPopUp/Menu0", "wait 1", "tap UI/FacilityPopUp/CookButton", "wait 2",
        "wait 125", "tap Game/FacilityBox/BAKERY", "wait 3",
    };

    // At the next start: the dairy bought and built as the bakery is, opened, butter asked for twice, and the first
    // collected when done.
    static readonly string[] BuildDairyAndCookTwice =
    {
        "tap TutorialController/BgPaper/CloseButton", "wait 2",
        "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/ScrollObj/BuildingShelf0/DAIRY/ItemIcon", "wait 1",
        "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3",
        "drag Game/FacilityBox/DAIRY Game/FieldBox/FIELD@12,-5", "wait 1", "tap UI/AssistButtons/DecideButton", "wait 70",
        "tap Game/FacilityBox/DAIRY", "wait 10", "tap Game/FacilityBox/DAIRY", "wait 2",
        "tap UI/FacilityPopUp/Menu0", "wait 1", "tap UI/FacilityPopUp/CookButton", "wait 2", "tap UI/FacilityPopUp/CookButton", "wait 2", "screen",
        "tap UI/DialogCaution/CloseButton", "wait 2", "tap UI/FacilityPopUp/CloseButton", "wait 245", "tap Game/FacilityBox/DAIRY", "wait 3", "quit",
    };

    static string Run(string data, params string[][] parts)
    {
        return HostScript.RunWithGameClock(data, HostScript.FirstStart.Concat(parts.SelectMany(p => p)).Append("quit").ToArray());
    }

    static int Count(string screen, string path)
    {
        return Regex.Matches(screen, "^" + Regex.Escape(path) + "$", RegexOptions.Multiline).Count;
    }

    [Fact]
    public void TreeAndRockAreClearedWithToolsBoughtWithRubiesAndABananaTreeGrowsFruit()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // The felled tree's experience raises the level to 2.
            string output = Run(data, HostScript.TakePresents, new[] { "screen" }, HostScript.Clear("Game/TreeBox/TREE1", "UI/AXPopUp/AX"),
                new[] { "tap UI/DialogLevelUp/CloseButton", "wait 2" }, HostScript.Clear("Game/RockBox/ROCK", "UI/PickaxPopUp/PICKAX"),
                new[] { "tap Game/FieldBox/FIELD", "wait 1", "drag UI/HarvestPopUp/CORN Game/FieldBox/FIELD", "wait 2", "tap UI/DialogCaution/RubyButton", "wait 1", "screen",
                    "tap UI/DialogCaution/CloseButton", "wait 2" },
                LevelUp("+5"), GrowBananas, new[] { "pause" });
            string[] screens = HostScript.Screens(output, 3);
            Assert.Equal("10", HostScript.Text(screens[0], "UI/RubyText"));
            // One tree and one rock gone, both tools bought with the rubies and used up.
            Assert.Equal(Count(screens[0], "Game/TreeBox/TREE1") - 1, Count(screens[1], "Game/TreeBox/TREE1"));
            Assert.Equal(Count(screens[0], "Game/RockBox/ROCK") - 1, Count(screens[1], "Game/RockBox/ROCK"));
            Assert.Equal("0", HostScript.Text(screens[1], "UI/RubyText"));
            // No corn to plant: the caution offers no rubies, and shows no count left from the pickaxe's; a tap at its ruby
            // button's old path finds nothing, and the caution stays.
            Assert.Contains("no object UI/DialogCaution/RubyButton\n", output);
            Assert.Equal("Not enough Corn.", HostScript.Text(screens[1], "UI/DialogCaution/CautionText"));
            Assert.DoesNotContain("RubyCountFont", screens[1]);
            Assert.Equal(1, HostScript.ItemCount(data, ItemList.BANANA));
            // The ripe tree's meter has gone: it showed the whole 30 minutes again, with their skip.
            Assert.Contains("Game/ValuableTreeBox/BANANATREE/Fruits0\n", screens[2]);
            Assert.DoesNotContain("UI/GrowMeter\n", screens[2]);
            // With nothing growing (the tree ripe counts no time left), going to the background registers no "Everything is ready!".
            Assert.DoesNotContain(Native.Notifications, n => n.body == "Everything is ready!");
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    // A star rock broken at an earlier start with the server's prize in it: the prize dialog's close pays the
    // coins once; its close button, gone with the dialog, takes no further tap.
    [Fact]
    public void AStarRocksCoinPrizeClosedAndTappedAgainPaysOnce()
    {
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, HostScript.FirstStart.Append("quit").ToArray());
            JsonNode first = HostScript.SaveData(data);
            HostScript.EndNewPlayerSteps(first);
            int money = (int)first["user"]["money"];
            string output = "";
            // The server draws coins or a ruby: each try opens the rock under a new id, until coins come.
            for (int id = 2; id < 12 && HostScript.Text(output, "UI/DialogRockStarItem/ItemCountFont") != "300"; id++)
            {
                JsonNode save = first.DeepClone();
                save["rockstar"]["rock_star_list"][0]["id"] = id;
                save["rockstar"]["rock_star_list"][0]["isBroken"] = true;
                save["rockstar"]["rock_star_list"][0]["isPresent"] = true;
                HostScript.WriteSaveData(data, save);
                output = HostScript.Run(data, "wait 3", "tap BootController/title/Start", "wait 20", "tap Game/StarRockBox/ROCKSTAR/NetworkItem", "wait 3",
                    "screen", "tap UI/DialogRockStarItem/CloseButton", "wait 2", "tap UI/DialogRockStarItem/CloseButton", "wait 1",
                    "tap UI/DialogRockStarItem/CloseButton", "wait 1", "screen", "quit");
            }
            Assert.Equal("300", HostScript.Text(output, "UI/DialogRockStarItem/ItemCountFont"));
            Assert.Equal((money + 300).ToString(), HostScript.Text(output, "UI/MoneyText"));
            Assert.Equal(money + 300, (int)HostScript.SaveData(data)["user"]["money"]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void BakeryBoughtAndBuiltBakesBreadFromWheat()
    {
        string data = HostScript.NewDataDir();
        try
        {
            var thrown = new System.Collections.Generic.List<System.Exception>();
            UnityEngine.EngineLoop.ExceptionThrown += thrown.Add;
            string output = Run(data, HostScript.MerchantWheat, LevelUp("+5"), BuildBakeryAndBake);
            UnityEngine.EngineLoop.ExceptionThrown -= thrown.Add;
            string[] screens = HostScript.Screens(output, 6);
            // Tapped while built, it showed its grow meter, which went when the building was done (it showed the 30 s again).
            Assert.Contains("UI/GrowMeter/Timer", screens[1]);
            Assert.DoesNotContain("UI/GrowMeter\n", screens[2]);
            // Its opening reached level 7 on the screen too, its dialog shown once the effect had ended; the dialog's close
            // paid the level's coins once, and the experience shown is the save's.
            Assert.DoesNotContain("UI/DialogLevelUp\n", screens[3]);
            Assert.Equal("7", HostScript.Text(screens[4], "UI/DialogLevelUp/LevelFont"));
            JsonNode user = HostScript.SaveData(data)["user"];
            Assert.Equal((int)user["money"], int.Parse(HostScript.Text(screens[5], "UI/MoneyText")));
            Assert.Equal((int)user["exp"], PlayerController.GetDummyExperience());
            Assert.Equal(int.Parse(HostScript.Text(screens[0], "UI/MoneyText")) - 200, int.Parse(HostScript.Text(screens[2], "UI/MoneyText")));
            screens = new[] { screens[0], screens[5] };
            // Bought for 200 coins; the cat built it and it opened with its menu; cooking took the wheat.
            Assert.Contains("Game/FacilityBox/BAKERY\n", screens[0]);
            Assert.Contains("UI/FacilityPopUp/Menu0\n", screens[1]);
            // The popup holds no facility of its own, nor the reserve effect it puts in a slot once cooking starts.
            Assert.DoesNotContain("UI/FacilityPopUp/FacilityManager\n", screens[1]);
            Assert.DoesNotContain("UI/FacilityPopUp/ReserveEffect\n", screens[1]);
            Assert.Equal(0, HostScript.ItemCount(data, ItemList.WHEAT));
            Assert.Equal(1, HostScript.ItemCount(data, ItemList.BREAD));
            // The cook sent a cat to the bakery: the popup's buttons don't let go of it as the game screen's do.
            Assert.Empty(thrown);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    // With no cat free, the axe dragged onto a tree and the pickaxe onto a rock each bring the caution and go back:
    // nothing is thrown, and both tools, the tree and the rock are still there.
    [Fact]
    public void ToolsWithNoFreeCatShowTheCautionAndAreKept()
    {
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, HostScript.FirstStart.Append("quit").ToArray());
            JsonNode save = HostScript.SaveData(data);
            HostScript.EndNewPlayerSteps(save);
            save["user"]["all_cat"] = 0;
            save["user"]["itemcount"][(int)ItemList.AX] = 1;
            save["user"]["itemcount"][(int)ItemList.PICKAX] = 1;
            HostScript.WriteSaveData(data, save);
            var thrown = new System.Collections.Generic.List<System.Exception>();
            UnityEngine.EngineLoop.ExceptionThrown += thrown.Add;
            string output = HostScript.Run(data, HostScript.NextStart.Take(3).Concat(new[] { "screen",
                "tap Game/TreeBox/TREE1", "wait 1", "drag UI/AXPopUp/AX Game/TreeBox/TREE1", "wait 2", "screen", "tap UI/DialogCaution/CloseButton", "wait 2",
                "tap Game/RockBox/ROCK", "wait 1", "drag UI/PickaxPopUp/PICKAX Game/RockBox/ROCK", "wait 2", "screen", "tap UI/DialogCaution/CloseButton", "wait 2", "quit" }).ToArray());
            UnityEngine.EngineLoop.ExceptionThrown -= thrown.Add;
            string[] screens = HostScript.Screens(output, 3);
            Assert.Empty(thrown);
            Assert.Equal("No cat is free.", HostScript.Text(screens[1], "UI/DialogCaution/CautionText"));
            Assert.Equal("No cat is free.", HostScript.Text(screens[2], "UI/DialogCaution/CautionText"));
            Assert.Equal(Count(screens[0], "Game/TreeBox/TREE1"), Count(screens[2], "Game/TreeBox/TREE1"));
            Assert.Equal(Count(screens[0], "Game/RockBox/ROCK"), Count(screens[2], "Game/RockBox/ROCK"));
            Assert.Equal(1, HostScript.ItemCount(data, ItemList.AX));
            Assert.Equal(1, HostScript.ItemCount(data, ItemList.PICKAX));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void SignboardOpensTheNextAreaAtItsLevelForItsPriceAfterItsBuildTime()
    {
        string data = HostScript.NewDataDir();
        try
        {
            string output = Run(data, new[] { "tap MapController/Kanban0", "wait 1", "screen" }, LevelUp("+10"),
                new[] { "tap TutorialController/BgPaper/CloseButton", "wait 1", "screen", "tap MapController/Kanban0", "wait 2",
                "tap UI/DialogExtendField/ConsumeButton", "wait 8", "screen", "wait 60", "screen" });
            string[] screens = HostScript.Screens(output, 4);
            Assert.Equal("Opens at level 10", HostScript.Text(screens[0], "Game/CautionTextBox/FieldCautionText(Clone)"));
            // At level 11 the first area costs 1000 coins and six cats work on it for a minute.
            Assert.Equal(int.Parse(HostScript.Text(screens[1], "UI/MoneyText")) - 1000, int.Parse(HostScript.Text(screens[2], "UI/MoneyText")));
            Assert.Equal(6, Count(screens[2], "Game/Cat(Clone)"));
            Assert.Contains("BushBox/BushList0\n", screens[2]);
            Assert.DoesNotContain("BushBox/BushList0\n", screens[3]);
            // Opened for good: the next start shows it open and the signboard offers the next area. The order steps are
            // ended first, so that a visitor already waiting there doesn't open their dialog over the signboard.
            JsonNode save = HostScript.SaveData(data);
            save["tutorial"]["Order"] = 1;
            HostScript.WriteSaveData(data, save);
            output = HostScript.Run(data, HostScript.NextStart.Concat(new[] { "tap MapController/Kanban0", "wait 2", "screen", "quit" }).ToArray());
            Assert.DoesNotContain("BushBox/BushList0\n", output);
            Assert.Equal("10000", HostScript.Text(output, "UI/DialogExtendField/PriceFont"));
            Assert.Equal("[0]", HostScript.SaveData(data)["map"]["extend_area"].ToJsonString());
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void DairyCooksButterFromMilkWithItsExperienceAndOpensItsMenuAfterARestart()
    {
        string data = HostScript.NewDataDir();
        try
        {
            Run(data, LevelUp("+10"));
            JsonNode save = HostScript.SaveData(data);
            // Three milk in hand, and the order steps ended, so that no visitor's dialog opens over the building.
            save["user"]["itemcount"][(int)ItemList.MILK] = 3;
            save["tutorial"]["Order"] = 1;
            HostScript.WriteSaveData(data, save);
            string output = HostScript.RunWithGameClock(data, HostScript.NextStart.Concat(BuildDairyAndCookTwice).ToArray());
            string restart = HostScript.RunWithGameClock(data, HostScript.NextStart.Concat(new[]
                { "tap TutorialController/BgPaper/CloseButton", "wait 2", "tap Game/FacilityBox/DAIRY", "wait 2", "screen", "quit" }).ToArray());
            // Two milk a butter: the second asked for shows the caution with the one milk missing.
            Assert.Equal("1", HostScript.Text(output, "UI/DialogCaution/FacilityMaterialItems/Item_0/CounterBorder/CounterText"));
            // The materials stand in place of the target's icon, and its counter goes with it.
            Assert.DoesNotContain("TargetItemCount", output);
            Assert.Equal(1, HostScript.ItemCount(data, ItemList.MILK));
            Assert.Equal(1, HostScript.ItemCount(data, ItemList.BUTTER));
            // Ten times the dairy's 20 for its opening, and 6 for the butter.
            Assert.Equal(206, (int)HostScript.SaveData(data)["user"]["exp"]);
            // After the restart the dairy opens its menu, with no item collected from an empty tray.
            Assert.Contains("UI/FacilityPopUp/Menu0\n", restart);
            Assert.Equal(0, HostScript.ItemCount(data, ItemList.WHEAT));
            // A butter done an hour ago while nine wait in the dairy's tray (its id is 2) stays queued, and takes the
            // place of the one collected.
            save = HostScript.SaveData(data);
            save["facility"]["time"] = new JsonArray("2,0,False," + System.DateTime.Now.AddHours(-1).Ticks);
            save["facility"]["item"] = new JsonArray("2,0," + (int)ItemList.BUTTER);
            save["facility"]["completion_item"] = new JsonArray(Enumerable.Range(0, 9).Select(i => (JsonNode)("2," + (int)ItemList.BUTTER)).ToArray());
            HostScript.WriteSaveData(data, save);
            HostScript.RunWithGameClock(data, HostScript.NextStart.Concat(new[]
                { "tap TutorialController/BgPaper/CloseButton", "wait 2", "tap Game/FacilityBox/DAIRY", "wait 3", "quit" }).ToArray());
            JsonNode facility = HostScript.SaveData(data)["facility"];
            Assert.Equal(9, facility["completion_item"].AsArray().Count);
            Assert.Empty(facility["item"].AsArray());
            Assert.Equal(2, HostScript.ItemCount(data, ItemList.BUTTER));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }
}
