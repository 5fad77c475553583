using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

// The shop and the player level, from the program's start.
public class ShopAndLevelTests
{
    // The new player's 10 rubies buy an axe; the felled tree's five stars give the 10 experience of level 1.
    static readonly string[] FellATree =
    {
        "tap UI/PresentButton", "wait 3", "tap UI/DialogPresentBox/AcceptMultiple", "wait 3",
        "tap UI/DialogPresentGet/CloseButton", "wait 2", "tap UI/DialogPresentBox/CloseButton", "wait 2",
        "tap Game/TreeBox/TREE1", "wait 1", "drag UI/AXPopUp/AX Game/TreeBox/TREE1", "wait 2",
        "tap UI/DialogCaution/RubyButton", "wait 2", "tap UI/DialogUseRuby/ButtonOK", "wait 3",
        "tap Game/TreeBox/TREE1", "wait 1", "drag UI/AXPopUp/AX Game/TreeBox/TREE1", "wait 20",
    };

    static string[] Script(params string[][] parts)
    {
        return parts.SelectMany(p => p).Append("quit").ToArray();
    }

    // The last screens printed, oldest first.
    static string[] Screens(string output, int count)
    {
        return output.Split("\nSoundManager\n").TakeLast(count).ToArray();
    }

    static string Money(string screen)
    {
        return HostScript.Text(screen, "UI/MoneyText");
    }

    static JsonElement Save(string data)
    {
        string line = File.ReadAllLines(Path.Combine(data, "PlayerPrefs.txt")).First(l => l.StartsWith("s savedata "));
        return JsonDocument.Parse(Uri.UnescapeDataString(line.Split(' ')[2])).RootElement.Clone();
    }

    [Fact]
    public void ExperienceRaisesTheLevelShowsTheLevelUpDialogAndUnlocksShopItems()
    {
        string data = HostScript.NewDataDir();
        try
        {
            string output = HostScript.Run(data, Script(HostScript.FirstStart, new[] { "screen" }, FellATree,
                new[] { "screen", "tap UI/DialogLevelUp/CloseButton", "wait 2", "tap UI/ShopButton", "wait 3", "screen" }));
            string[] screens = Screens(output, 3);
            Assert.Equal("1", HostScript.Text(screens[0], "UI/LevelText"));
            Assert.DoesNotContain("UI/DialogShop/DecoPartShelf/HAY\n", screens[0]);
            // The dialog names the level and what it unlocks; the level text follows.
            Assert.Equal("2", HostScript.Text(screens[1], "UI/DialogLevelUp/LevelFont"));
            Assert.Equal("HAY", HostScript.Text(screens[1], "UI/DialogLevelUp/ItemIconBox/Item1/Name"));
            Assert.Equal("CAT", HostScript.Text(screens[1], "UI/DialogLevelUp/ItemIconBox/Item3/Name"));
            Assert.Equal("2", HostScript.Text(screens[1], "UI/LevelText"));
            // Closing it pays the level's 100 coins; the shop now sells the unlocked items.
            Assert.Equal(int.Parse(Money(screens[1])) + 100, int.Parse(Money(screens[2])));
            Assert.Contains("UI/DialogShop/DecoPartShelf/HAY\n", screens[2]);
            Assert.Contains("UI/DialogShop/NyankoShelf/NYANKO\n", screens[2]);
            Assert.Equal(2, Save(data).GetProperty("user").GetProperty("lv").GetInt32());
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void ShopSellsSeedsAtLevelOneAndADecorationPlacedOnTheMapAndRefusesTooLittleMoney()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // Level 1: the merchant offers seeds; level 2: a red flower, carried onto a free cell and decided.
            string output = HostScript.Run(data, Script(HostScript.FirstStart,
                new[] { "screen", "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "screen" },
                FellATree, new[] { "tap UI/DialogLevelUp/CloseButton", "wait 2", "screen",
                "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/DecoPartShelf/FLOWERRED/ItemIcon", "wait 1",
                "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "screen",
                "drag Game/FLOWERRED Game/FieldBox/FIELD", "wait 1", "tap UI/AssistButtons/DecideButton", "wait 3", "screen" }));
            string[] screens = Screens(output, 5);
            Assert.Equal("WHEAT", HostScript.Text(screens[1], "UI/DialogShop/AkindoSpeech/NameText"));
            Assert.Equal(int.Parse(Money(screens[0])) - 2, int.Parse(Money(screens[1])));
            Assert.Contains("UI/AssistButtons/DecideButton\n", screens[3]);
            Assert.Equal(Money(screens[2]), Money(screens[3]));
            Assert.Equal(int.Parse(Money(screens[2])) - 10, int.Parse(Money(screens[4])));
            Assert.Contains("Game/FLOWERRED\n", screens[4]);
            Assert.DoesNotContain("UI/AssistButtons\n", screens[4]);
            JsonElement save = Save(data);
            Assert.Equal(3, save.GetProperty("user").GetProperty("itemcount")[(int)ItemList.WHEAT].GetInt32());
            Assert.Contains((int)ItemList.FLOWERRED, save.GetProperty("map").GetProperty("grid2").GetProperty("type").EnumerateArray().Select(t => t.GetInt32()));

            // With 1 coin left the flower costs more than the player has: the caution names the shortage.
            string prefs = Path.Combine(data, "PlayerPrefs.txt");
            File.WriteAllLines(prefs, File.ReadAllLines(prefs).Select(l => l.StartsWith("s savedata ")
                ? l.Replace("%22money%22%3A" + save.GetProperty("user").GetProperty("money").GetInt32() + "%2C", "%22money%22%3A1%2C") : l));
            string second = HostScript.Run(data, "wait 3", "tap BootController/title/Start", "wait 20", "tap UI/ShopButton", "wait 3",
                "tap UI/DialogShop/DecoPartShelf/FLOWERRED/ItemIcon", "wait 1", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3",
                "screen", "quit");
            Assert.Equal("You need 9 more coins.", HostScript.Text(second, "UI/DialogCaution/CautionText"));
            Assert.Equal("1", Money(second));
            Assert.DoesNotContain("UI/AssistButtons\n", second);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }
}
