using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Orders, presents and the login bonus, played from the program's start.
public class OrderPresentBonusTests
{
    static readonly string[] SecondStart = { "wait 3", "tap BootController/title/Start", "wait 20" };

    static string[] Script(string[] start, params string[] more)
    {
        return start.Concat(more).ToArray();
    }

    static void InNewDataDir(Action<string> test)
    {
        string data = HostScript.NewDataDir();
        try
        {
            test(data);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    static readonly string[] OpenOrder = Script(SecondStart, "tap ShopLineManager/VisitorCat0", "wait 3", "screen");
    const string Stock = "UI/DialogShopOrder/UserItem0/Item";
    // The special order's bread, eggs and corn: the icon reaches the corn row on its last step, where the other slots are set
    // aside for the drop: one drag a slot.
    static readonly string[] SpecialOrderDrags = Script(new[] { "drag " + Stock + " UI/DialogShopOrder/OrderItem0/Slot0",
        "drag UI/DialogShopOrder/UserItem1/Item UI/DialogShopOrder/OrderItem1/Slot0" },
        Enumerable.Range(0, 5).Select(k => "drag UI/DialogShopOrder/UserItem2/Item UI/DialogShopOrder/OrderItem2/Slot" + k).ToArray());

    // The save as PlayerPrefs keeps it; edit (if given) changes it and its backup.
    static JsonNode Save(string data, Action<JsonNode> edit = null)
    {
        Application.persistentDataPath = data;
        JsonNode save = null;
        foreach (string key in new[] { "savedata_backup", "savedata" })
        {
            save = JsonNode.Parse(PlayerPrefs.GetString(key));
            if (edit != null)
            {
                edit(save);
                PlayerPrefs.SetString(key, save.ToJsonString());
            }
        }
        PlayerPrefs.Save();
        return save;
    }

    // After a first start, the save of a level-5 player (visitors come from level 5) past the first order's tutorial, with this
    // much wheat, corn, eggs and bread, and a cat waiting at the shop for this order with these presents (order 1: 3 wheat and
    // 1 corn for 45 coins and 4 experience).
    static void FirstStartWithOrderCat(string data, int stock, int order = 1, string presents = "{\"ItemId\":-1}")
    {
        HostScript.Run(data, Script(HostScript.FirstStart, "quit"));
        Save(data, save =>
        {
            save["user"]["lv"] = 5;
            foreach (ItemList item in new[] { ItemList.WHEAT, ItemList.CORN, ItemList.EGG, ItemList.BREAD })
            {
                save["user"]["itemcount"][(int)item] = stock;
            }
            save["tutorial"] = JsonNode.Parse("{\"Order\":1}");
            save["ordershop"]["visitor_data"] = JsonNode.Parse("[{\"OrderId\":" + order + ",\"x\":-20,\"y\":-10,\"z\":0,\"SpecialItems\":[" + presents + "]}]");
            HostScript.EndNewPlayerSteps(save);
        });
    }

    [Fact]
    public void OrderCatTakesTheItemsDraggedOntoItsOrderAndPays()
    {
        InNewDataDir(data =>
        {
            FirstStartWithOrderCat(data, 4);
            int money = (int)Save(data)["user"]["money"];
            // The wheat left in hand is still there to press while the filled order pays out.
            string output = HostScript.Run(data, Script(OpenOrder,
                "drag " + Stock + " UI/DialogShopOrder/OrderItem0/Slot0", "wait 1", "screen",
                "drag UI/DialogShopOrder/UserItem1/Item UI/DialogShopOrder/OrderItem1/Slot0", "wait 1", "tap " + Stock, "wait 5", "screen", "quit"));
            string[] screens = output.Split("\nUICamera\n");
            Assert.Equal("45", HostScript.Text(screens[1], "UI/DialogShopOrder/MoneyCount"));
            Assert.Equal("4", HostScript.Text(screens[1], "UI/DialogShopOrder/ExpCount"));
            Assert.Equal("x4", HostScript.Text(screens[1], Stock + "/CountText"));
            // Dropped on its row, the wheat fills each open slot of it; the order waits for its corn.
            Assert.Equal("x1", HostScript.Text(screens[2], Stock + "/CountText"));
            Assert.Contains("UI/DialogShopOrder/OrderItem0/Check\n", screens[2]);
            JsonNode user = Save(data)["user"];
            Assert.Equal(money + 45, (int)user["money"]);
            Assert.Equal(4, (int)user["exp"]);
            Assert.Equal(1, (int)user["itemcount"][0]);
            Assert.Equal(3, (int)user["itemcount"][1]);
            Assert.DoesNotContain("UI/DialogShopOrder\n", screens[3]);
            Assert.DoesNotContain("UI/DialogCaution\n", screens[3]);
            Assert.Equal(user["money"].ToString(), HostScript.Text(screens[3], "UI/MoneyText"));
        });
    }

    [Fact]
    public void OrderWithoutTheItemsSaysSoSellsWhatItLacksForRubiesAndPaysNothing()
    {
        InNewDataDir(data =>
        {
            FirstStartWithOrderCat(data, 1);
            // A free place in the line waits 30 minutes for its cat.
            Save(data, save => save["ordershop"]["wait_time_list"] = JsonNode.Parse("[\"" + (DateTime.Now.Ticks + 18000000000) + "\"]"));
            // This time the order is opened from the order line, after that wait is skipped with the presents' rubies; with its
            // one wheat placed, the two it lacks are bought with rubies.
            string output = HostScript.Run(data, Script(Script(SecondStart, HostScript.TakePresents),
                "tap UI/OrderLineButton", "wait 2", "screen", "tap UI/DialogOrderLine/ScrollObj/LineMenu_1", "wait 2", "tap UI/DialogUseRuby/ButtonOK", "wait 3",
                "tap UI/DialogOrderLine/ScrollObj/LineMenu_0", "wait 3", "drag " + Stock + " UI/DialogShopOrder/OrderItem0/Slot0", "wait 1",
                "drag " + Stock + " UI/DialogShopOrder/OrderItem0/Slot1", "wait 2", "screen", "tap UI/DialogCaution/UseRubyButton/RubyButton", "wait 2",
                "tap UI/DialogUseRuby/ButtonOK", "wait 3", "screen", "tap UI/DialogShopOrder/CloseButton", "wait 2", "screen", "quit"));
            string[] screens = output.Split("\nUICamera\n");
            Assert.Equal("45", HostScript.Text(screens[1], "UI/DialogOrderLine/ScrollObj/LineMenu_0/Money/Text"));
            Assert.Equal("x0", HostScript.Text(screens[2], Stock + "/CountText"));
            Assert.Equal("Not enough Wheat.", HostScript.Text(screens[2], "UI/DialogCaution/CautionText"));
            // As for a field with 30 minutes left, 3 rubies; then 1 for each wheat lacking.
            Assert.Equal("5", HostScript.Text(screens[3], "UI/RubyText"));
            Assert.Equal("x2", HostScript.Text(screens[3], Stock + "/CountText")); // bought, not yet placed
            Assert.DoesNotContain("UI/DialogShopOrder\n", screens[4]);
            Assert.Equal(HostScript.Text(screens[1], "UI/MoneyText"), Save(data)["user"]["money"].ToString());
            Assert.Equal(0, (int)Save(data)["user"]["exp"]);
            Assert.Equal(3, (int)Save(data)["user"]["itemcount"][(int)ItemList.WHEAT]);
        });
    }

    [Fact]
    public void OrderWithPresentsPaysThemBesideItsCoinsAndExperience()
    {
        InNewDataDir(data =>
        {
            // The special order (2 bread, 3 eggs and 5 corn for 800 coins and 50 experience), whose cat brings 30 coins and an axe.
            FirstStartWithOrderCat(data, 10, 8, "{\"ItemId\":11,\"ItemCount\":30},{\"ItemId\":44,\"ItemCount\":1}");
            int money = (int)Save(data)["user"]["money"];
            // The presents' information, held open by a press that slides off its icon, shows each present with its count.
            string output = HostScript.Run(data, Script(Script(OpenOrder, "drag UI/DialogShopOrder/SpecialItemIcon0/SpecialItemCollider UI/DialogShopOrder/SpecialItemIcon0/SpecialItemCollider@0,3 0.2", "wait 1", "screen"), Script(SpecialOrderDrags, "wait 1", "screen", "wait 10", "screen", "quit")));
            string[] screens = output.Split("\nUICamera\n");
            Assert.Equal("30", HostScript.Text(screens[2], "UI/DialogShopOrder/SpecialItemInfo/Item_0/ItemCount"));
            Assert.Equal("1", HostScript.Text(screens[2], "UI/DialogShopOrder/SpecialItemInfo/Item_1/ItemCount"));
            Assert.Equal("30", HostScript.Text(screens[3], "UI/DialogShopOrder/GetSpecialItemObj(Clone)/CounterBase/Count"));
            JsonNode save = Save(data);
            Assert.Equal(money + 800 + 30, (int)save["user"]["money"]);
            Assert.Equal(50, (int)save["user"]["exp"]);
            Assert.Equal(1, (int)save["user"]["itemcount"][(int)ItemList.AX]);
            Assert.DoesNotContain("\"ItemCount\":30", save["ordershop"]["visitor_data"].ToJsonString()); // the cat has left
            Assert.Equal((money + 830).ToString(), HostScript.Text(screens[4], "UI/MoneyText"));
        });
    }

    [Fact]
    public void ExtendsOrderStepGivesWhatItsOrderLacksSoItCanBeFilledAndClosed()
    {
        InNewDataDir(data =>
        {
            // Past the other order steps, the shop at level 1 and nothing in stock: the special order's dialog can't be closed
            // before it is filled.
            FirstStartWithOrderCat(data, 0, 8);
            Save(data, save =>
            {
                save["tutorial"]["AddCoinCat"] = 1;
                save["ordershop"]["shop_exp"] = 60;
            });
            string[] drags = Script(new[] { HostScript.CloseTutorial, "wait 2" }, SpecialOrderDrags);
            string output = HostScript.Run(data, Script(Script(OpenOrder, drags), "wait 8", "tap UI/DialogShopOrder/CloseButton", "wait 3", "screen", "quit"));
            string[] screens = output.Split("\nUICamera\n");
            Assert.Equal("x2", HostScript.Text(screens[1], Stock + "/CountText"));
            Assert.Equal("x5", HostScript.Text(screens[1], "UI/DialogShopOrder/UserItem2/Item/CountText"));
            Assert.DoesNotContain("UI/DialogShopOrder\n", screens[2]);
            Assert.Equal(1, (int)Save(data)["tutorial"]["ExtendsOrder"]);
        });
    }

    // At level 5 the shop extended for all 1000 coins (rank 2) takes 5 visitors, not 3. With 3 in line, the 4th to come brings
    // the special order; at the next start it is opened from the order list, filled and pays its 800 coins, the coins it brings
    // and 50 experience, once: the cat that has left can't be served again.
    [Fact]
    public void ExtendedShopFillsItsLineToFiveAndTheFourthCatsOrderIsPaid()
    {
        InNewDataDir(data =>
        {
            FirstStartWithOrderCat(data, 10);
            Save(data, save =>
            {
                save["user"]["money"] = 1000;
                save["tutorial"]["AddCoinCat"] = 1;
                save["tutorial"]["ExtendsOrder"] = 1;
                save["akindoshop"]["unlocked_shop_item_list"] = JsonNode.Parse("[" + (int)ItemList.EXTENDSHOP + "]");
                save["ordershop"]["visitor_data"] = JsonNode.Parse("[" + string.Join(",", new[] { 0, 1, 2 }.Select(o => "{\"OrderId\":" + o + ",\"x\":-20,\"y\":-10,\"z\":0}")) + "]");
            });
            HostScript.RunWithGameClock(data, Script(SecondStart, "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/ScrollObj/BuildingShelf0/EXTENDSHOP/ExtendShop(Clone)",
                "wait 1", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 20", "quit"));
            JsonNode visitors = Save(data)["ordershop"]["visitor_data"];
            Assert.Equal(5, visitors.AsArray().Count);
            Assert.Equal(8, (int)visitors[3]["OrderId"]);
            int coins = visitors[3]["SpecialItems"].AsArray().Where(p => (int)p["ItemId"] == (int)ItemList.COIN).Sum(p => (int)p["ItemCount"]);
            string[] fill = Script(SpecialOrderDrags, "wait 10");
            string[] fillAgain = Script(new[] { "tap ShopLineManager/VisitorCat3", "wait 3" }, Script(fill, "quit"));
            HostScript.Run(data, Script(Script(Script(SecondStart, "tap UI/OrderLineButton", "wait 2",
                "drag UI/DialogOrderLine/ScrollObj/LineMenu_0 UI/DialogOrderLine/ScrollObj/LineMenu_0@-100,0", "wait 2",
                "tap UI/DialogOrderLine/ScrollObj/LineMenu_3", "wait 3"), fill), fillAgain));
            JsonNode save = Save(data);
            Assert.Equal(800 + coins, (int)save["user"]["money"]);
            Assert.Equal(50, (int)save["user"]["exp"]);
            Assert.Equal(4, save["ordershop"]["visitor_data"].AsArray().Count);
        });
    }

    [Fact]
    public void LoginBonusCreditsTheDaysCoinsWhenClosedAndOnlyOnceADay()
    {
        InNewDataDir(data =>
        {
            // The first start: day 1 of the server's list is 100 coins.
            string first = HostScript.Run(data, Script(HostScript.FirstStart.Take(5).ToArray(), "screen", "tap UI/DialogLoginBonus/CloseButton", "wait 2", "quit"));
            Assert.Equal("100", HostScript.Text(first, "UI/DialogLoginBonus/ItemDetailPopup/Item/ItemCount"));
            Assert.Equal("500", HostScript.Text(first, "UI/MoneyText"));
            // The save holds the credited coins; the same day brings no second bonus.
            string second = HostScript.Run(data, Script(SecondStart, "screen", "quit"));
            Assert.Equal("600", HostScript.Text(second, "UI/MoneyText"));
            Assert.DoesNotContain("UI/DialogLoginBonus\n", second);
        });
    }

    [Fact]
    public void PresentBoxGivesEachNewUserPresentOnceAndListsASerialCodesPresent()
    {
        InNewDataDir(data =>
        {
            // A serial code entered in the settings first: the game screen's box fetches the list it opens with.
            string output = HostScript.Run(data, Script(HostScript.FirstStart, "tap UI/ConfigButton", "wait 2", "tap UI/DialogConfig/SerialButton", "wait 2",
                "tap UI/DialogSerialInput/InputButton", "wait 1", "type CATCOINS", "wait 1", "tap UI/DialogSerialInput/OkButton", "wait 3", "tap UI/DialogOk/CloseButton",
                "wait 2", "tap UI/DialogSerialInput/CloseButton", "wait 2", "tap UI/DialogConfig/CloseButton", "wait 2",
                "tap UI/PresentButton", "wait 3", "screen",
                "tap UI/DialogPresentBox/Button_2", "wait 3", "screen",
                "tap UI/DialogPresentGet/CloseButton", "wait 2", "tap UI/DialogPresentBox/Button_1", "wait 3",
                "tap UI/DialogPresentGet/CloseButton", "wait 2", "screen", "quit"));
            string[] screens = output.Split("\nUICamera\n");
            Assert.Equal("500Coins", HostScript.Text(screens[1], "UI/DialogPresentBox/Button_2/PresentName"));
            Assert.Equal("1000Coins", HostScript.Text(screens[1], "UI/DialogPresentBox/Button_3/PresentName"));
            Assert.Equal("600", HostScript.Text(screens[1], "UI/MoneyText")); // 500 to start and the login bonus's 100
            Assert.StartsWith("COIN x500", HostScript.Text(screens[2], "UI/DialogPresentGet/ItemText"));
            Assert.Equal("1100", HostScript.Text(screens[2], "UI/MoneyText"));
            Assert.Equal("1000Coins", HostScript.Text(screens[2], "UI/DialogPresentBox/Button_2/PresentName")); // the taken one gone
            Assert.Equal("10", HostScript.Text(screens[3], "UI/RubyText")); // credited by the server
            Assert.Equal("1100", HostScript.Text(screens[3], "UI/MoneyText"));
            Assert.Equal("1000Coins", HostScript.Text(screens[3], "UI/DialogPresentBox/Button_1/PresentName"));
        });
    }
}
