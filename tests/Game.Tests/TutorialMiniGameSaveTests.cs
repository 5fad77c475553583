using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The tutorial line, the mini game and the save, each driven from the program's start.
public class TutorialMiniGameSaveTests
{
    // The save that the server keeps for the user, as a restore reads it.
    static JsonNode ServerSave(JsonNode save)
    {
        using var client = new HttpClient();
        var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["id"] = save["user"]["id"].ToString() });
        string reply = client.PostAsync("http://localhost:8110/ajax/friendisland/getisland", form).Result.Content.ReadAsStringAsync().Result;
        return JsonNode.Parse((string)JsonNode.Parse(Regex.Unescape(reply))["saveData"]);
    }

    // The save of a player who has reached level 5 (visitors come from level 5) without wheat, and the first
    // visitor waiting at the shop with the special order (2 bread, 3 eggs, 5 corn); by default past the new player's steps.
    static void ReachLevel5(string data, bool newPlayerStepsEnded = true)
    {
        JsonNode save = HostScript.SaveData(data);
        save["user"]["lv"] = 5;
        save["ordershop"]["visitor_data"] = JsonNode.Parse("[{\"OrderId\":8,\"x\":-20,\"y\":-10,\"z\":0,\"SpecialItems\":[{\"ItemId\":-1}]}]");
        if (newPlayerStepsEnded)
        {
            HostScript.EndNewPlayerSteps(save);
        }
        HostScript.WriteSaveData(data, save);
    }

    // A start from the title, the actions, and the screens printed (the first after 20 s, the last after the actions).
    static string[] Screens(string data, params string[] script)
    {
        var lines = new List<string>(HostScript.NextStart.Take(3)) { "screen" };
        lines.AddRange(script);
        lines.AddRange(new[] { "screen", "quit" });
        return ("\n" + HostScript.Run(data, lines.ToArray())).Split("\nSoundManager\n");
    }

    [Fact]
    public void OrderTutorialRunsIsSavedAndResumes()
    {
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, new List<string>(HostScript.FirstStart) { "quit" }.ToArray());
            ReachLevel5(data);
            const string close = "tap TutorialController/BgPaper/CloseButton";
            const string cat = "tap ShopLineManager/VisitorCat0";
            const string stock = "drag UI/DialogShopOrder/UserItem";
            // A cat waits at the shop: the order tutorial's dialog shows; closing it points the ghost hand at the cat.
            string[] s = Screens(data, close, "wait 2");
            Assert.Equal("Orders", HostScript.Text(s[1], "TutorialController/BgPaper/TitleBg"));
            Assert.Contains("TutorialController/BgPaper/CloseButton\n", s[1]);
            Assert.Contains("TutorialController/TutoGhostHandParent/TutoGhostHand\n", s[2]);
            Assert.Null(HostScript.SaveData(data)["tutorial"]["Order"]);

            // Quit before the step ended, the next start begins it again. Tapping the cat opens its order, now 2 wheat
            // with the 2 given, which cannot be closed before it is filled; once filled and closed, the step ends.
            s = Screens(data, close, "wait 2", cat, "wait 3", "tap UI/DialogShopOrder/CloseButton", "wait 2", "screen",
                stock + "0/Item UI/DialogShopOrder/OrderItem0/Slot0", "wait 6", "tap UI/DialogShopOrder/CloseButton", "wait 3");
            Assert.Equal("Orders", HostScript.Text(s[1], "TutorialController/BgPaper/TitleBg"));
            Assert.DoesNotContain("TutoGhostHand", s[2]);
            Assert.Contains("UI/DialogShopOrder\n", s[2]);
            Assert.Equal("2", HostScript.Text(s[2], "UI/DialogShopOrder/OrderItem0/Count"));
            Assert.Equal("x2", HostScript.Text(s[2], "UI/DialogShopOrder/UserItem0/Item/CountText"));
            Assert.DoesNotContain("UI/DialogShopOrder\n", s[3]);
            Assert.Equal(1, (int)HostScript.SaveData(data)["tutorial"]["Order"]);
            Assert.Equal(620, (int)HostScript.SaveData(data)["user"]["money"]);

            // The next start resumes after the ended step: the order dialog does not come again.
            s = Screens(data, "wait 10");
            Assert.DoesNotContain("TutorialController/BgPaper", s[1] + s[2]);
            Assert.Equal(1, (int)HostScript.SaveData(data)["tutorial"]["Order"]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void OrderLineRunsBesideTheNewPlayersLine()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // At level 5 with a cat waiting and the new player's first step not done, each line shows its step in turn.
            HostScript.Run(data, new List<string>(HostScript.FirstStart) { "quit" }.ToArray());
            ReachLevel5(data, false);
            string[] s = Screens(data, HostScript.CloseTutorial, "wait 3");
            Assert.Equal("Sowing", HostScript.Text(s[1], "TutorialController/BgPaper/TitleBg"));
            Assert.Equal("Orders", HostScript.Text(s[2], "TutorialController/BgPaper/TitleBg"));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void AxeStepEndsUnshownWhenTheTreeInReachWasFelledBefore()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // The one tree within reach felled with the present rubies' axe; at level 5 the player holds an axe at the axe step,
            // which ends as it begins, and the order form step follows.
            HostScript.Run(data, HostScript.FirstStart.Concat(HostScript.TakePresents).Concat(HostScript.Clear("Game/TreeBox/TREE1", "UI/AXPopUp/AX"))
                .Concat(new[] { "tap UI/DialogLevelUp/CloseButton", "wait 2", "quit" }).ToArray());
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = 5;
            save["user"]["itemcount"][(int)ItemList.AX] = 1;
            foreach (string step in new[] { "Seed", "Cut", "Seed2", "Feedstuff", "AddDecoParts" })
            {
                save["tutorial"][step] = 1;
            }
            HostScript.WriteSaveData(data, save);
            string[] s = Screens(data);
            Assert.Equal("Order form", HostScript.Text(s[1], "TutorialController/BgPaper/TitleBg"));
            Assert.Equal(1, (int)HostScript.SaveData(data)["tutorial"]["Ax"]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void PlayersShopOpensWhenTheLevelUpTo3ClosesAndNotAgain()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // At level 2 past the steps before it, the level-up to 3: once its dialog closes the shop opens (its effect, the
            // shop cat running to the counter, where the clerk takes over), saved open with the step ended.
            HostScript.Run(data, new List<string>(HostScript.FirstStart) { "quit" }.ToArray());
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = 2;
            foreach (string step in new[] { "Seed", "Cut", "Seed2", "Feedstuff", "AddDecoParts" })
            {
                save["tutorial"][step] = 1;
            }
            HostScript.WriteSaveData(data, save);
            string[] s = HostScript.Screens(HostScript.RunWithGameClock(data, HostScript.NextStart.Take(3).Concat(new[] { "gui DebugMenu", "wait 1",
                "gui +1", "wait 3", "screen", "tap UI/DialogLevelUp/CloseButton", "wait 2", "screen", "wait 30", "screen", "quit" }).ToArray()), 3);
            Assert.Contains("UI/DialogLevelUp\n", s[0]);
            Assert.DoesNotContain("OpenEffectsPrefab(Clone)", s[0]);
            Assert.Contains("Game/CATHOUSE/OpenEffectsPrefab(Clone)\n", s[1]);
            Assert.Contains("OrderShopPositionManager/Cat(Clone)\n", s[1]);
            Assert.Contains("OrderShopPositionManager/ClerkCat\n", s[2]);
            Assert.DoesNotContain("OrderShopPositionManager/Cat(Clone)", s[2]);
            save = HostScript.SaveData(data);
            Assert.True((bool)save["ordershop"]["opened"]);
            Assert.Equal(1, (int)save["tutorial"]["OpenPlayerShop"]);

            // A start at level 3 counts the shop open: a save without the step ends it unshown (no opening, none recorded).
            save["tutorial"].AsObject().Remove("OpenPlayerShop");
            save["tutorial"].AsObject().Remove("ShopOpen");
            save["ordershop"]["opened"] = false;
            HostScript.WriteSaveData(data, save);
            Screens(data);
            Assert.Equal(1, (int)HostScript.SaveData(data)["tutorial"]["OpenPlayerShop"]);
            Assert.Null(HostScript.SaveData(data)["tutorial"]["ShopOpen"]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Theory]
    [InlineData(3, 179, "Ax", "The axe", "wait 0.5")]
    [InlineData(4, 319, "UnlockOrderFormButton", "Order form", "drag Game/FieldBox/FIELD@0,4 Game/FieldBox/FIELD@0,4 3")]
    public void StepOpensAfterItsLevelUpDialog(int level, int exp, string step, string title, string afterHarvest)
    {
        string data = HostScript.NewDataDir();
        try
        {
            // One experience short of the next level, at its step: the harvest's experience star reaches the bar a moment
            // after the experience is added (the axe is handed out with it), and with a finger held as it lands the dialog
            // waits for the release; the level-up dialog shows first, the step when it is closed.
            HostScript.Run(data, new List<string>(HostScript.FirstStart) { "quit" }.ToArray());
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = level;
            save["user"]["exp"] = exp;
            HostScript.EndNewPlayerSteps(save);
            save["tutorial"].AsObject().Remove(step);
            save["tutorial"]["Order"] = 1;
            HostScript.WriteSaveData(data, save);
            const string field = "Game/FieldBox/FIELD";
            string output = HostScript.RunWithGameClock(data, HostScript.NextStart.Take(3).Concat(HostScript.MerchantWheat).Concat(new[] {
                "tap " + field, "wait 1", "drag UI/HarvestPopUp/WHEAT " + field, "wait 62", "tap " + field, afterHarvest, "screen", "wait 3", "screen",
                "tap UI/DialogLevelUp/CloseButton", "wait 3", "screen", "quit" }).ToArray());
            string[] s = HostScript.Screens(output, 3);
            Assert.DoesNotContain("TutorialController/BgPaper\n", s[0] + s[1]);
            Assert.Contains("UI/DialogLevelUp\n", s[1]);
            Assert.Equal(title, HostScript.Text(s[2], "TutorialController/BgPaper/TitleBg"));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void NewPlayersFirstStepsRunAreSavedAndResume()
    {
        string data = HostScript.NewDataDir();
        try
        {
            const string field = "Game/FieldBox/FIELD";
            // The first start shows the sowing step; closed, its hand points at a field, and a tap on a tree leaves the
            // step waiting. Sown (the first field alone), it ends; once the wheat is ripe the harvest step's dialog shows.
            string output = HostScript.RunWithGameClock(data, HostScript.FirstStart.Take(7).Concat(new[] { "wait 2", "screen",
                HostScript.CloseTutorial, "wait 1", "tap Game/TreeBox/TREE1", "wait 1", "screen" }).Concat(HostScript.MerchantWheat).Concat(new[] {
                "tap " + field, "wait 1", "drag UI/HarvestPopUp/WHEAT " + field + "@-1,0", "wait 62", "screen", "quit" }).ToArray());
            string[] s = HostScript.Screens(output, 3);
            Assert.Equal("Sowing", HostScript.Text(s[0], "TutorialController/BgPaper/TitleBg"));
            Assert.Contains("TutorialController/BgPaper/CloseButton\n", s[0]);
            Assert.Contains("TutorialController/TutoGhostHandParent/TutoGhostHand\n", s[1]);
            Assert.DoesNotContain("TutorialController/BgPaper/CloseButton\n", s[1]);
            Assert.Equal("Harvest", HostScript.Text(s[2], "TutorialController/BgPaper/TitleBg"));
            Assert.Equal("{\"Seed\":1}", HostScript.SaveData(data)["tutorial"].ToJsonString());

            // The next start resumes at the harvest step; the harvest opens its second dialog, and closing that ends the
            // step and begins the next. One drag of the seed across all four fields sows them all, and the next step's
            // dialog opens after the release.
            output = HostScript.RunWithGameClock(data, HostScript.NextStart.Take(3).Concat(new[] { "screen", HostScript.CloseTutorial, "wait 1",
                "tap " + field, "wait 2", "screen", HostScript.CloseTutorial, "wait 2", "screen", HostScript.CloseTutorial, "wait 1",
                "tap " + field, "wait 1", "drag UI/HarvestPopUp/WHEAT " + field + "@5.5,0", "wait 2", "screen", "quit" }).ToArray());
            s = HostScript.Screens(output, 4);
            Assert.Equal("Harvest", HostScript.Text(s[0], "TutorialController/BgPaper/TitleBg"));
            Assert.Equal("Twice the crop", HostScript.Text(s[1], "TutorialController/BgPaper/TitleBg"));
            Assert.Equal("Sow again", HostScript.Text(s[2], "TutorialController/BgPaper/TitleBg"));
            Assert.Equal("Feeding the hens", HostScript.Text(s[3], "TutorialController/BgPaper/TitleBg"));
            Assert.Equal(1, (int)HostScript.SaveData(data)["tutorial"]["Cut"]);
            Assert.Equal("[0,0,0,0]", HostScript.SaveData(data)["field"]["item"].ToJsonString());
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    // Script lines read one at a time, so that a line can follow what the game shows by then.
    sealed class LiveScript : TextReader
    {
        readonly IEnumerator<string> m_Lines;

        public LiveScript(IEnumerable<string> lines) { m_Lines = lines.GetEnumerator(); }

        public override string ReadLine() { return m_Lines.MoveNext() ? m_Lines.Current : null; }
    }

    // The felled tree's experience raises the level to 2, which has a quiz: it shows when the level-up dialog closes.
    // The player reads the board, where the right answer ("Two") stands at a random place, and taps a wrong one, then it.
    static IEnumerable<string> AnswerQuiz()
    {
        foreach (string line in HostScript.FirstStart.Concat(HostScript.TakePresents).Concat(HostScript.Clear("Game/TreeBox/TREE1", "UI/AXPopUp/AX"))
            .Concat(new[] { "screen", "tap UI/DialogLevelUp/CloseButton", "wait 2", "screen" }))
        {
            yield return line;
        }
        int right = Enumerable.Range(0, 3).First(i => GameObject.Find("QuizController/Window/Choice" + i).GetComponent<TextMesh>().text == "Two");
        foreach (int choice in new[] { (right + 1) % 3, right })
        {
            yield return "tap QuizController/Window/Choice" + choice;
            yield return "wait 1";
            yield return "screen";
        }
    }

    [Fact]
    public void QuizAsksAfterTheLevelUpAndAWrongAnswerLeavesItForTheRightOne()
    {
        string data = HostScript.NewDataDir();
        try
        {
            string[] s = HostScript.Screens(HostScript.Run(data, new LiveScript(AnswerQuiz())), 4);
            Assert.DoesNotContain("QuizController/Window\n", s[0]);
            Assert.Equal("How much wheat does one sown wheat give back?", HostScript.Text(s[1], "QuizController/Window/Question"));
            string[] choices = Enumerable.Range(0, 3).Select(i => HostScript.Text(s[1], "QuizController/Window/Choice" + i)).OrderBy(c => c).ToArray();
            Assert.Equal(new[] { "One", "Three", "Two" }, choices);
            Assert.Contains("QuizController/Window\n", s[2]);
            Assert.DoesNotContain("QuizController/Window\n", s[3]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void MiniGameIsPlayedToTheEnd()
    {
        string data = HostScript.NewDataDir();
        try
        {
            const string cards = "tap MiniGameController/CardBox/Card";
            string output = HostScript.Run(data, "load MiniGame", "wait 1", "screen", "wait 2",
                cards + "0", cards + "1", "wait 3", "screen",
                cards + "0", cards + "2", "wait 3", cards + "1", cards + "3", "wait 3", "screen", "quit");
            string[] screens = output.Split("SoundManager\n");
            // Ten tries and four cards; taps wait until the start sprite goes.
            Assert.Contains("MiniGameController/StartSprite\n", screens[1]);
            Assert.Equal("10", HostScript.Text(screens[1], "MiniGameController/Font"));
            // Face down, a card shows none of its item's marks.
            Assert.DoesNotContain("Card0/Mark", screens[1]);
            // A wrong pair costs a try and turns back; two right pairs clear the box.
            Assert.Equal("9", HostScript.Text(screens[2], "MiniGameController/Font"));
            Assert.Equal("4", HostScript.Text(screens[2], "MiniGameController/CardCountFont"));
            Assert.DoesNotContain("Card0/OpenCard", screens[2]);
            Assert.Equal("0", HostScript.Text(screens[3], "MiniGameController/CardCountFont"));
            Assert.Contains("MiniGameController/Congratulation\n", screens[3]);
            Assert.DoesNotContain("CardBox/Card0", screens[3]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void PlayIsSavedBackedUpAndLoaded()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // First play: the day's login bonus brings 100 coins; quitting saves them.
            HostScript.Run(data, new List<string>(HostScript.FirstStart) { "quit" }.ToArray());
            Assert.Equal(600, (int)HostScript.SaveData(data)["user"]["money"]);

            // A restart loads the save, and a second after the game starts backs it up to the server.
            string output = HostScript.Run(data, HostScript.NextStart.Append("screen").Append("quit").ToArray());
            Assert.Equal("600", HostScript.Text(output, "UI/MoneyText"));
            JsonNode save = HostScript.SaveData(data);
            JsonNode backup = ServerSave(save);
            Assert.Equal(600, (int)backup["user"]["money"]);
            Assert.Equal(save["map"].ToJsonString(), backup["map"].ToJsonString());
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }
}
