using System;
using System.IO;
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
}
