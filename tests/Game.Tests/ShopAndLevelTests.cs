using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The shop and the player level, from the program's start.
public class ShopAndLevelTests
{
    // The new player's 10 rubies buy an axe; the felled tree's five stars give the 10 experience of level 1.
    static readonly string[] FellATree = HostScript.TakePresents.Concat(HostScript.Clear("Game/TreeBox/TREE1", "UI/AXPopUp/AX")).ToArray();

    static string[] Script(params string[][] parts)
    {
        return parts.SelectMany(p => p).Append("quit").ToArray();
    }

    static string Money(string screen)
    {
        return HostScript.Text(screen, "UI/MoneyText");
    }

    [Fact]
    public void ExperienceRaisesTheLevelShowsTheLevelUpDialogAndUnlocksShopItems()
    {
        string data = HostScript.NewDataDir();
        try
        {
            string output = HostScript.Run(data, Script(HostScript.FirstStart, new[] { "screen" }, FellATree,
                new[] { "screen", "tap UI/DialogLevelUp/CloseButton", "wait 2", "tap UI/ShopButton", "wait 3", "screen" }));
            string[] screens = HostScript.Screens(output, 3);
            Assert.Equal("1", HostScript.Text(screens[0], "UI/LevelText"));
            Assert.DoesNotContain("UI/DialogShop/ScrollObj/DecoPartShelf/HAY\n", screens[0]);
            // The dialog names the level and what it unlocks; the level text follows.
            Assert.Equal("2", HostScript.Text(screens[1], "UI/DialogLevelUp/LevelFont"));
            Assert.Equal("HAY", HostScript.Text(screens[1], "UI/DialogLevelUp/ItemIconBox/Item1/Name"));
            Assert.Equal("CAT", HostScript.Text(screens[1], "UI/DialogLevelUp/ItemIconBox/Item3/Name"));
            Assert.Equal("2", HostScript.Text(screens[1], "UI/LevelText"));
            // Closing it pays the level's 100 coins; the shop now sells the unlocked items.
            Assert.Equal(int.Parse(Money(screens[1])) + 100, int.Parse(Money(screens[2])));
            Assert.Contains("UI/DialogShop/ScrollObj/DecoPartShelf/HAY\n", screens[2]);
            Assert.Contains("UI/DialogShop/ScrollObj/NyankoShelf/NYANKO\n", screens[2]);
            // The shop's badge counted the unlocked items; open, the shop takes it down with its count.
            Assert.DoesNotContain("ShopBadge", screens[2]);
            Assert.Equal("2", HostScript.Text(screens[1], "UI/ShopBadge/ShopBadgeText"));
            Assert.Equal(2, (int)HostScript.SaveData(data)["user"]["lv"]);

            // A pen's level: its box shows the pen with its animal's name, the unlocks after it follow, and 300 coins are paid.
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = 5;
            HostScript.EndNewPlayerSteps(save);
            foreach (string step in new[] { "Order", "AddCoinCat", "ExtendsOrder" })
            {
                save["tutorial"][step] = 1;
            }
            HostScript.WriteSaveData(data, save);
            screens = HostScript.Screens(HostScript.RunWithGameClock(data, Script(HostScript.NextStart.Take(3).ToArray(), new[] { "gui DebugMenu",
                "wait 1", "gui +1", "wait 3", "screen", "tap UI/DialogLevelUp/CloseButton", "wait 2", "screen" })), 2);
            Assert.Equal("BEE", HostScript.Text(screens[0], "UI/DialogLevelUp/ItemIconBox/Item0Box/AnimalBox/Name"));
            Assert.Equal("CAT CUSHION", HostScript.Text(screens[0], "UI/DialogLevelUp/ItemIconBox/Item3/Name"));
            Assert.Equal("CAT", HostScript.Text(screens[0], "UI/DialogLevelUp/ItemIconBox/Item4/Name"));
            Assert.Equal(int.Parse(Money(screens[0])) + 300, int.Parse(Money(screens[1])));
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
                new[] { "tap UI/ShopButton", "wait 3", "screen", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "screen" },
                FellATree, new[] { "tap UI/DialogLevelUp/CloseButton", "wait 2", "screen",
                "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/ScrollObj/DecoPartShelf/FLOWERRED/ItemIcon", "wait 1",
                "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "screen",
                "drag Game/FLOWERRED Game/FieldBox/FIELD", "wait 1", "tap UI/AssistButtons/DecideButton", "wait 3", "screen" }));
            string[] screens = HostScript.Screens(output, 5);
            Assert.Equal("WHEAT", HostScript.Text(screens[0], "UI/DialogShop/AkindoSpeech/NameText"));
            Assert.Equal(int.Parse(Money(screens[0])) - 2, int.Parse(Money(screens[1])));
            Assert.Contains("UI/AssistButtons/DecideButton\n", screens[3]);
            Assert.Equal(Money(screens[2]), Money(screens[3]));
            Assert.Equal(int.Parse(Money(screens[2])) - 10, int.Parse(Money(screens[4])));
            Assert.Contains("Game/FLOWERRED\n", screens[4]);
            Assert.DoesNotContain("UI/AssistButtons\n", screens[4]);
            JsonNode save = HostScript.SaveData(data);
            Assert.Equal(3, (int)save["user"]["itemcount"][(int)ItemList.WHEAT]);
            Assert.Contains((int)ItemList.FLOWERRED, save["map"]["grid2"]["type"].AsArray().Select(t => (int)t));

            // With 1 coin left the flower costs more than the player has: the caution names the shortage.
            save["user"]["money"] = 1;
            HostScript.WriteSaveData(data, save);
            string second = HostScript.Run(data, Script(HostScript.NextStart, new[] { "tap UI/ShopButton", "wait 3",
                "tap UI/DialogShop/ScrollObj/DecoPartShelf/FLOWERRED/ItemIcon", "wait 1", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3",
                "screen" }));
            Assert.Equal("You need 9 more coins.", HostScript.Text(second, "UI/DialogCaution/CautionText"));
            Assert.Equal("1", Money(second));
            Assert.DoesNotContain("UI/AssistButtons\n", second);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    // At level 4 with wheat and corn from the merchant, the egg is the first item of the table that the player lacks:
    // the merchant offers it for its price and sells three.
    [Fact]
    public void MerchantSellsTheFirstItemLackedForItsPrice()
    {
        string data = HostScript.NewDataDir();
        try
        {
            string output = HostScript.RunWithGameClock(data, Script(HostScript.FirstStart, HostScript.MerchantWheat,
                new[] { "gui DebugMenu", "wait 1", "gui +3", "wait 3", "tap UI/DialogLevelUp/CloseButton", "wait 2" }, HostScript.MerchantWheat,
                new[] { "tap UI/ShopButton", "wait 3", "screen", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "screen" }));
            string[] screens = HostScript.Screens(output, 2);
            Assert.Equal("EGG", HostScript.Text(screens[0], "UI/DialogShop/AkindoSpeech/NameText"));
            Assert.Equal("7", HostScript.Text(screens[0], "UI/DialogShop/AkindoSpeech/PriceText"));
            Assert.Equal(int.Parse(Money(screens[0])) - 7, int.Parse(Money(screens[1])));
            Assert.Equal(3, HostScript.ItemCount(data, ItemList.EGG));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }
    // A red flower in the shop's box: taken out to be placed, then cancelled, it leaves the map and stays in the box.
    [Fact]
    public void ADecorationTakenFromTheBoxAndCancelledStaysInTheBox()
    {
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, Script(HostScript.FirstStart));
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = 2;
            save["akindoshop"]["box_item_list3"] = JsonNode.Parse("{\"FLOWERRED\":1}");
            save["akindoshop"]["unlocked_shop_item_list"] = JsonNode.Parse("[" + (int)ItemList.FLOWERRED + "]");
            HostScript.WriteSaveData(data, save);
            string output = HostScript.Run(data, Script(HostScript.NextStart, new[] { "tap UI/ShopButton", "wait 3",
                "tap UI/DialogShop/ScrollObj/DecoPartShelf/FLOWERRED/ItemIcon", "wait 1", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "screen",
                "tap UI/AssistButtons/CancelButton", "wait 2", "screen" }));
            string[] screens = HostScript.Screens(output, 2);
            Assert.Contains("UI/AssistButtons/CancelButton\n", screens[0]);
            Assert.DoesNotContain("Game/FLOWERRED\n", screens[1]);
            Assert.DoesNotContain("UI/AssistButtons\n", screens[1]);
            Assert.Equal(1, (int)HostScript.SaveData(data)["akindoshop"]["box_item_list3"][((int)ItemList.FLOWERRED).ToString()]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    // A drag from a shop item scrolls the shelves and opens nothing; a tap on it does.
    // A hydrangea bought at level 10 for the new player's 10 rubies is in hand until decided: the shop button then opens
    // no shop (nothing darkens the screen), the hydrangea is still carried and decided for its rubies (the coins stay),
    // and the save holds it on the map.
    [Fact]
    public void TheShopButtonOpensNoShopWhileAPurchaseIsInHand()
    {
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, Script(HostScript.FirstStart, HostScript.TakePresents));
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = 10;
            HostScript.EndNewPlayerSteps(save);
            save["tutorial"]["Order"] = 1;
            HostScript.WriteSaveData(data, save);
            string output = HostScript.Run(data, Script(HostScript.NextStart, new[] { "tap UI/ShopButton", "wait 3",
                "drag UI/DialogShop/ScrollObj/SeasonShelf/HYDRANGEA/ItemIcon UI/DialogShop/ScrollObj/SeasonShelf/HYDRANGEA/ItemIcon@0,-100", "wait 3", "screen",
                "tap UI/DialogShop/ScrollObj/SeasonShelf/HYDRANGEA/ItemIcon", "wait 1", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3",
                "tap UI/ShopButton", "wait 3", "screen", "drag Game/HYDRANGEA Game/FieldBox/FIELD", "wait 1",
                "tap UI/AssistButtons/DecideButton", "wait 3", "screen" }));
            // The drag scrolls the shelves and opens nothing: the merchant still offers his present.
            Assert.Equal("WHEAT", HostScript.Text(HostScript.Screens(output, 3)[0], "UI/DialogShop/AkindoSpeech/NameText"));
            Assert.DoesNotContain("UI/BgParent/BackGroundAnimation/BackGround\n", HostScript.Screens(output, 2)[0]);
            Assert.Contains("UI/AssistButtons/DecideButton\n", output);
            Assert.Equal("0", HostScript.Text(output, "UI/RubyText"));
            JsonNode saved = HostScript.SaveData(data);
            Assert.Contains((int)ItemList.HYDRANGEA, saved["map"]["grid2"]["type"].AsArray().Select(t => (int)t));
            Assert.Equal((int)save["user"]["money"], (int)saved["user"]["money"]);
            Assert.Equal((int)save["user"]["all_get_money"], (int)saved["user"]["all_get_money"]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    // A red flower from the box placed at level 9; a tap sends a cat to water it, and in the same session it is lifted and
    // put away: it goes back into the box, and no cat is sent to water it once it is gone. Two wooden fences side by side
    // and a black one below them join only each other, and the one put away leaves the other unjoined.
    [Fact]
    public void ADecorationPutAwayGoesToTheBoxAndNoCatGoesToItAfter()
    {
        bool wateredGone = false;
        System.Action watch = () =>
        {
            wateredGone |= GameController.sInstance != null && GameObject.Find("Game/FLOWERRED") == null
                && Object.FindObjectsOfType<Character>().Any(c => c.State == CharacterState.Decoparts_Flower);
        };
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, Script(HostScript.FirstStart));
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = 9;
            HostScript.EndNewPlayerSteps(save);
            save["tutorial"]["Order"] = 1;
            save["akindoshop"]["box_item_list3"] = JsonNode.Parse("{\"FLOWERRED\":1}");
            save["akindoshop"]["unlocked_shop_item_list"] = JsonNode.Parse("[" + (int)ItemList.FLOWERRED + "]");
            // Cells 79 and 80 of the grid's third row, and 110 below 80 (cells with nothing on them are not in the save).
            JsonArray ids = save["map"]["grid2"]["mapIdAndExtended"].AsArray(), types = save["map"]["grid2"]["type"].AsArray();
            foreach ((int cell, ItemList fence) in new[] { (79, ItemList.WOODFENCE), (80, ItemList.WOODFENCE), (110, ItemList.BLACKFENCE) })
            {
                int i = ids.TakeWhile(id => System.Math.Abs((int)id) < cell).Count();
                ids.Insert(i, cell);
                types.Insert(i, (int)fence);
            }
            HostScript.WriteSaveData(data, save);
            EngineLoop.FrameEnded += watch;
            // The first wooden fence lifted and put away; the flower placed from the box, then lifted in the same session.
            string output = HostScript.Run(data, Script(HostScript.NextStart, new[] { "screen",
                "drag Game/ConnectDecoPart/WOODFENCE Game/ConnectDecoPart/WOODFENCE 0.5", "wait 1", "tap UI/AssistButtons/PutAwayButton", "wait 3", "screen",
                "tap UI/ShopButton", "wait 3",
                "tap UI/DialogShop/ScrollObj/DecoPartShelf/FLOWERRED/ItemIcon", "wait 1", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3",
                "drag Game/FLOWERRED Game/FieldBox/FIELD", "wait 1", "tap UI/AssistButtons/DecideButton", "wait 3", "tap Game/FLOWERRED", "wait 2.9",
                "drag Game/FLOWERRED Game/FieldBox/FIELD@12,-5 0.5", "wait 1", "screen", "tap UI/AssistButtons/PutAwayButton", "wait 240", "screen" }));
            string[] screens = HostScript.Screens(output, 4);
            Assert.Equal(new[] { "WOODFENCE/Connectors1", "WOODFENCE/Connectors3" },
                Regex.Matches(screens[0], @"^Game/ConnectDecoPart/(\w+/Connectors\d)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            Assert.DoesNotContain("Connectors", screens[1]);
            Assert.Contains("Game/ConnectDecoPart/WOODFENCE\n", screens[1]);
            Assert.Contains("UI/AssistButtons/PutAwayButton\n", screens[2]);
            Assert.DoesNotContain("Game/FLOWERRED\n", screens[3]);
            Assert.False(wateredGone);
            save = HostScript.SaveData(data);
            Assert.Equal(1, (int)save["akindoshop"]["box_item_list3"][((int)ItemList.FLOWERRED).ToString()]);
            Assert.Equal(1, (int)save["akindoshop"]["box_item_list3"][((int)ItemList.WOODFENCE).ToString()]);
            Assert.DoesNotContain((int)ItemList.FLOWERRED, save["map"]["grid2"]["type"].AsArray().Select(t => (int)t));
        }
        finally
        {
            EngineLoop.FrameEnded -= watch;
            Directory.Delete(data, true);
        }
    }

    // Level 4 through the debug menu opens two more cats: each comes down under balloons and joins the cats,
    // and the next one costs more.
    [Fact]
    public void BoughtCatsArriveOneAfterTheOtherAndThePriceRises()
    {
        string[] buyCat = { "tap UI/ShopButton", "wait 3", "screen", "tap UI/DialogShop/ScrollObj/NyankoShelf/NYANKO/ItemIcon", "wait 1",
            "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "screen", "wait 40", "screen" };
        string data = HostScript.NewDataDir();
        try
        {
            string output = HostScript.RunWithGameClock(data, Script(HostScript.FirstStart,
                new[] { "gui DebugMenu", "wait 1", "gui +3", "wait 3", "tap UI/DialogLevelUp/CloseButton", "wait 2" }, buyCat, buyCat));
            string[] screens = HostScript.Screens(output, 6);
            for (int i = 0; i < 2; i++)
            {
                string shop = screens[3 * i], bought = screens[3 * i + 1], arrived = screens[3 * i + 2];
                Assert.Equal(i == 0 ? "100" : "300", HostScript.Text(shop, "UI/DialogShop/ScrollObj/NyankoShelf/NYANKO/MoneyButton/PriceFont"));
                Assert.Equal(int.Parse(Money(shop)) - (i == 0 ? 100 : 300), int.Parse(Money(bought)));
                // On the way the new cat is counted but not yet free; the balloons are gone when it has come.
                Assert.Equal(3 + i + "/" + (4 + i), HostScript.Text(bought, "UI/CatCountText"));
                Assert.Contains("Game/BalloonCat(Clone)/Cat/BalloonList/Balloon0\n", bought);
                Assert.Equal(4 + i + "/" + (4 + i), HostScript.Text(arrived, "UI/CatCountText"));
                Assert.DoesNotContain("BalloonCat", arrived);
            }
            Assert.Equal(5, (int)HostScript.SaveData(data)["user"]["all_cat"]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    // The red flower bought and placed draws the nearest cat, which waters it.
    [Fact]
    public void ACatWatersTheFlowerPlacedForIt()
    {
        var states = new HashSet<CharacterState>();
        System.Action watch = () =>
        {
            foreach (Character cat in Object.FindObjectsOfType<Character>())
            {
                states.Add(cat.State);
            }
        };
        string data = HostScript.NewDataDir();
        EngineLoop.FrameEnded += watch;
        try
        {
            HostScript.Run(data, Script(HostScript.FirstStart, FellATree, new[] { "tap UI/DialogLevelUp/CloseButton", "wait 2",
                "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/ScrollObj/DecoPartShelf/FLOWERRED/ItemIcon", "wait 1",
                "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3", "drag Game/FLOWERRED Game/FieldBox/FIELD", "wait 1",
                "tap UI/AssistButtons/DecideButton", "wait 40" }));
            Assert.Contains(CharacterState.GotoDecoparts, states);
            Assert.Contains(CharacterState.Decoparts_Flower, states);
        }
        finally
        {
            EngineLoop.FrameEnded -= watch;
            Directory.Delete(data, true);
        }
    }

    // The trampoline bought at level 5 and placed, with two more cats sent by taps: they come together, but jump on it
    // one at a time.
    [Fact]
    public void CatsJumpOnThePlacedTrampolineOneAtATime()
    {
        int onIt = 0, sent = 0;
        System.Action watch = () =>
        {
            Character[] cats = Object.FindObjectsOfType<Character>();
            onIt = System.Math.Max(onIt, cats.Count(c => c.State == CharacterState.Decoparts_Trampoline));
            sent = System.Math.Max(sent, cats.Count(c => c.State == CharacterState.Decoparts_Trampoline || c.State == CharacterState.GotoDecoparts));
        };
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, Script(HostScript.FirstStart));
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = 5;
            HostScript.EndNewPlayerSteps(save);
            save["tutorial"]["Order"] = 1;
            save["akindoshop"]["unlocked_shop_item_list"] = JsonNode.Parse("[" + (int)ItemList.TRAMPOLINE + "]");
            HostScript.WriteSaveData(data, save);
            EngineLoop.FrameEnded += watch;
            HostScript.Run(data, Script(HostScript.NextStart, new[] { "tap UI/ShopButton", "wait 3",
                "tap UI/DialogShop/ScrollObj/DecoPartShelf/TRAMPOLINE/ItemIcon", "wait 1", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 3",
                "drag Game/TRAMPOLINE Game/FieldBox/FIELD@12,-5", "wait 1", "tap UI/AssistButtons/DecideButton", "wait 0.2",
                "tap Game/TRAMPOLINE", "wait 0.2", "tap Game/TRAMPOLINE", "wait 30" }));
            Assert.True(sent > 1);
            Assert.Equal(1, onIt);
            Assert.Contains((int)ItemList.TRAMPOLINE, HostScript.SaveData(data)["map"]["grid2"]["type"].AsArray().Select(t => (int)t));
        }
        finally
        {
            EngineLoop.FrameEnded -= watch;
            Directory.Delete(data, true);
        }
    }
}
