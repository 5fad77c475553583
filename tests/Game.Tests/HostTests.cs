using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Starts the program as `dotnet run --project host` does, twice on one data folder.
public class HostTests
{
    static string Run(string data, params string[] script)
    {
        return HostScript.Run(data, script);
    }

    static string Money(string screen)
    {
        return HostScript.Text(screen, "UI/MoneyText");
    }

    // The user id that the save keeps.
    static string UserId(string screen)
    {
        return Regex.Match(screen, "UserIdText text=\"UserId:(\\d+)\"").Groups[1].Value;
    }

    [Fact]
    public void FirstStartCreatesTheUserAndReachesTheGameThenTheSecondLoadsTheSave()
    {
        string data = HostScript.NewDataDir();
        try
        {
            string first = Run(data, "wait 3", "screen", "tap BootController/DialogAgreement/AgreeButton", "wait 5", "prefs",
                "tap BootController/title/Start", "wait 10", "screen", "quit").Replace("\r", "");
            int created = first.IndexOf("CreateUserDataSuccess");
            Assert.True(created > 0);
            string title = first.Substring(0, created);
            string game = first.Substring(created);
            Assert.Contains("BootController/title\n", title);
            Assert.Contains("BootController/DialogAgreement\n", title);
            Assert.Contains("Game/FieldBox/FIELD", game);
            Assert.Contains("UI/ShopButton", game);
            Assert.DoesNotContain("BootController", game);
            Assert.NotEqual("", Money(game));
            Assert.NotEqual("", UserId(game));

            string second = Run(data, "wait 3", "screen", "tap BootController/title/Start", "wait 10", "screen", "quit");
            Assert.DoesNotContain("DialogAgreement", second);
            Assert.Contains("Game/FieldBox/FIELD", second);
            Assert.Equal(Money(first), Money(second));
            // The boot scene learns the user id only when it creates the user: here it comes from the save.
            Assert.Equal(UserId(first), UserId(second));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    // A first start, an axe bought with rubies, sowing by dragging the seed, feeding the hens and, past level 4, the fish that come to the shore after five
    // minutes: each part that the code plays or finds by name is in the scene, so nothing is thrown or warned of.
    [Fact]
    public void PlayFindsEveryClipAndPartItLooksUp()
    {
        string data = HostScript.NewDataDir();
        var console = new StringWriter();
        TextWriter stdout = Console.Out;
        var thrown = new System.Collections.Generic.List<Exception>();
        bool fish = false;
        Action<Exception> onThrown = thrown.Add;
        Action watch = () => fish |= AnimalController.sInstance != null && AnimalController.sInstance.m_FishBox.childCount > 0;
        Console.SetOut(console);
        EngineLoop.ExceptionThrown += onThrown;
        EngineLoop.FrameEnded += watch;
        try
        {
            HostScript.RunWithGameClock(data, HostScript.FirstStart.Concat(HostScript.TakePresents).Concat(HostScript.Clear("Game/TreeBox/TREE1", "UI/AXPopUp/AX"))
                .Concat(new[] { HostScript.CloseTutorial, "wait 2", "tap UI/DialogLevelUp/CloseButton", "wait 2", "tap QuizController/Window/Choice0", "wait 2" })
                .Concat(HostScript.MerchantWheat).Concat(new[]
            {
                "tap Game/FieldBox/FIELD", "wait 1", "drag UI/HarvestPopUp/WHEAT Game/FieldBox/FIELD", "wait 2",
                "tap Game/ChickenCoopBox/CHICKENCOOP", "wait 1", "drag UI/AnimalPopUp/Food Game/ChickenCoopBox/CHICKENCOOP", "wait 2",
                "gui DebugMenu", "wait 1", "gui +10", "wait 3", "tap UI/DialogLevelUp/CloseButton", "wait 330", "quit",
            }).ToArray());
            Assert.Empty(thrown);
            Assert.DoesNotContain("could not be played", console.ToString());
            // (A cat that turns before its first animation asks for none: "no clip  on".)
            Assert.DoesNotMatch("no clip \\S", console.ToString());
            Assert.True(fish);
        }
        finally
        {
            Console.SetOut(stdout);
            EngineLoop.ExceptionThrown -= onThrown;
            EngineLoop.FrameEnded -= watch;
            Directory.Delete(data, true);
        }
    }
}
