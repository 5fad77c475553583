using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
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

    // A banana tree bought in the shop and carried to free ground beside the fields, watered, grown for an
    // hour, and one banana picked.
    static readonly string[] GrowBananas =
    {
        "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/TreeShelf/BANANATREE/ItemIcon", "wait 1",
        "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3",
        "drag Game/ValuableTreeBox/BANANATREE Game/FieldBox/FIELD@12,-5", "wait 1", "tap UI/AssistButtons/DecideButton", "wait 3",
        "tap Game/ValuableTreeBox/BANANATREE", "wait 1", "drag UI/TreePopUp/WateringCan Game/ValuableTreeBox/BANANATREE", "wait 5",
        "gui DebugMenu", "wait 1", "gui +1h", "wait 5", "tap Game/ValuableTreeBox/BANANATREE/Fruits0", "wait 3",
    };

    // The new player's presents: 10 rubies, two tools' worth.
    static readonly string[] TakePresents =
    {
        "tap UI/PresentButton", "wait 3", "tap UI/DialogPresentBox/AcceptMultiple", "wait 3",
        "tap UI/DialogPresentGet/CloseButton", "wait 2", "tap UI/DialogPresentBox/CloseButton", "wait 2",
    };

    // The merchant's first-visit offer: three wheat.
    static readonly string[] Wheat =
    {
        "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 2", "tap UI/DialogShop/CloseButton", "wait 2",
    };

    // Bought in the shop, carried beside the fields and built by a cat; tapped open, then bread chosen in
    // its menu and cooked from the wheat.
    static readonly string[] BuildBakeryAndBake =
    {
        "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/BuildingShelf0/BAKERY/ItemIcon", "wait 1",
        "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "screen",
        "drag Game/FacilityBox/BAKERY Game/FieldBox/FIELD@12,-5", "wait 1", "tap UI/AssistButtons/DecideButton", "wait 40",
        "tap Game/FacilityBox/BAKERY", "wait 10", "tap Game/FacilityBox/BAKERY", "wait 2", "screen",
        "tap UI/FacilityPopUp/Menu0", "wait 1", "tap UI/FacilityPopUp/CookButton", "wait 2",
        "wait 125", "tap Game/FacilityBox/BAKERY", "wait 3",
    };

    // Tapping the obstacle opens its tool popup; the tool dragged onto it without one in hand asks to
    // buy one with rubies, and the second drag sends a cat to clear it.
    static string[] Clear(string obstacle, string tool)
    {
        return new[]
        {
            "tap " + obstacle, "wait 1", "drag " + tool + " " + obstacle, "wait 2",
            "tap UI/DialogCaution/RubyButton", "wait 2", "tap UI/DialogUseRuby/ButtonOK", "wait 3",
            "tap " + obstacle, "wait 1", "drag " + tool + " " + obstacle, "wait 20",
        };
    }

    static string Run(string data, params string[][] parts)
    {
        Property.debugMenu = true;
        EngineLoop.FrameEnded += AdvanceClock;
        try
        {
            return HostScript.Run(data, HostScript.FirstStart.Concat(parts.SelectMany(p => p)).Append("quit").ToArray());
        }
        finally
        {
            EngineLoop.FrameEnded -= AdvanceClock;
            Property.debugMenu = false;
        }
    }

    static void AdvanceClock()
    {
        if (GameController.sInstance != null)
        {
            GameController.sInstance.m_DeltaTime += (long)(EngineLoop.FrameTime * 10000000);
        }
    }

    static int Count(string screen, string path)
    {
        return Regex.Matches(screen, "^" + Regex.Escape(path) + "$", RegexOptions.Multiline).Count;
    }

    static int Saved(string data, ItemList item)
    {
        string line = File.ReadAllLines(Path.Combine(data, "PlayerPrefs.txt")).First(l => l.StartsWith("s savedata "));
        using JsonDocument save = JsonDocument.Parse(Uri.UnescapeDataString(line.Split(' ')[2]));
        return save.RootElement.GetProperty("user").GetProperty("itemcount")[(int)item].GetInt32();
    }

    [Fact]
    public void TreeAndRockAreClearedWithToolsBoughtWithRubiesAndABananaTreeGrowsFruit()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // The felled tree's experience raises the level to 2.
            string output = Run(data, TakePresents, new[] { "screen" }, Clear("Game/TreeBox/TREE1", "UI/AXPopUp/AX"),
                new[] { "tap UI/DialogLevelUp/CloseButton", "wait 2" }, Clear("Game/RockBox/ROCK", "UI/PickaxPopUp/PICKAX"),
                new[] { "screen" }, LevelUp("+5"), GrowBananas);
            string[] screens = output.Split("\nSoundManager\n").TakeLast(2).ToArray();
            Assert.Equal("10", HostScript.Text(screens[0], "UI/RubyText"));
            // One tree and one rock gone, both tools bought with the rubies and used up.
            Assert.Equal(Count(screens[0], "Game/TreeBox/TREE1") - 1, Count(screens[1], "Game/TreeBox/TREE1"));
            Assert.Equal(Count(screens[0], "Game/RockBox/ROCK") - 1, Count(screens[1], "Game/RockBox/ROCK"));
            Assert.Equal("0", HostScript.Text(screens[1], "UI/RubyText"));
            Assert.Equal(1, Saved(data, ItemList.BANANA));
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
            string output = Run(data, Wheat, LevelUp("+5"), BuildBakeryAndBake);
            string[] screens = output.Split("\nSoundManager\n").TakeLast(2).ToArray();
            // Bought for 200 coins; the cat built it and it opened with its menu; cooking took the wheat.
            Assert.Contains("Game/FacilityBox/BAKERY\n", screens[0]);
            Assert.Contains("UI/FacilityPopUp/Menu0\n", screens[1]);
            Assert.Equal(int.Parse(HostScript.Text(screens[0], "UI/MoneyText")), int.Parse(HostScript.Text(screens[1], "UI/MoneyText")) + 200);
            Assert.Equal(0, Saved(data, ItemList.WHEAT));
            Assert.Equal(1, Saved(data, ItemList.BREAD));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }
}
