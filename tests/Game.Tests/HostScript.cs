using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;

// Runs the program in-process as `dotnet run --project host` does, with a script of user actions.
public static class HostScript
{
    // Closes the tutorial's dialog once its close button shows.
    public const string CloseTutorial = "tap TutorialController/BgPaper/CloseButton";

    // A first start up to the game screen: agree to the terms, start from the title, close the login bonus
    // and the tutorial's first dialog.
    public static readonly string[] FirstStart =
    {
        "wait 3", "tap BootController/DialogAgreement/AgreeButton", "wait 5",
        "tap BootController/title/Start", "wait 20", "tap UI/DialogLoginBonus/CloseButton", "wait 2", CloseTutorial, "wait 1",
    };

    // A later start from the title up to the game screen, where the tutorial's step not yet done shows its dialog again.
    public static readonly string[] NextStart = { "wait 3", "tap BootController/title/Start", "wait 20", CloseTutorial, "wait 1" };

    // The new player's tutorial steps (game.json's first TutorialLine; the order steps are the second's), marked
    // ended in a save of a player past them.
    public static void EndNewPlayerSteps(JsonNode save)
    {
        foreach (string step in new[] { "Seed", "Cut", "Seed2", "Feedstuff", "AddDecoParts", "OpenPlayerShop", "Ax", "UnlockOrderFormButton", "Bakery", "Beekeeping", "Banana" })
        {
            save["tutorial"][step] = 1;
        }
    }

    // The new player's presents: 10 rubies.
    public static readonly string[] TakePresents =
    {
        "tap UI/PresentButton", "wait 3", "tap UI/DialogPresentBox/AcceptMultiple", "wait 3",
        "tap UI/DialogPresentGet/CloseButton", "wait 2", "tap UI/DialogPresentBox/CloseButton", "wait 2",
    };

    // The merchant's first-visit present in the shop: three wheat (buying closes the shop).
    public static readonly string[] MerchantWheat =
    {
        "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 4",
    };

    // Tapping the obstacle opens its tool popup; the tool dragged onto it without one in hand asks to
    // buy one with rubies, and the second drag sends a cat to clear it.
    public static string[] Clear(string obstacle, string tool)
    {
        return new[]
        {
            "tap " + obstacle, "wait 1", "drag " + tool + " " + obstacle, "wait 2",
            "tap UI/DialogCaution/UseRubyButton/RubyButton", "wait 2", "tap UI/DialogUseRuby/ButtonOK", "wait 3",
            "tap " + obstacle, "wait 1", "drag " + tool + " " + obstacle, "wait 20",
        };
    }

    public static string NewDataDir()
    {
        return Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
    }

    public static string Run(string data, params string[] script)
    {
        return Run(data, new StringReader(string.Join("\n", script)));
    }

    public static string Run(string data, TextReader input)
    {
        EngineLoop.Reset();
        var output = new StringWriter();
        Program.Run(data, input, output);
        EngineLoop.Reset();
        return output.ToString().Replace("\r", "");
    }

    // A run with the game's debug menu on, where the game clock (GameController.GetNowTime, the device clock
    // plus the debug offset) follows the frame loop, so "wait" lets crops and produce grow.
    public static string RunWithGameClock(string data, params string[] script)
    {
        Property.debugMenu = true;
        EngineLoop.FrameEnded += AdvanceClock;
        try
        {
            return Run(data, script);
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

    // The text that `screen` printed last for the object at this path.
    public static string Text(string output, string path)
    {
        MatchCollection m = Regex.Matches(output, "^" + Regex.Escape(path) + " text=\"([^\"]*)\"", RegexOptions.Multiline);
        return m.Count == 0 ? null : m[m.Count - 1].Groups[1].Value;
    }

    // The last screens printed, oldest first (each starts at the first root object).
    public static string[] Screens(string output, int count)
    {
        return output.Split("\nSoundManager\n").TakeLast(count).ToArray();
    }

    // The save in the player's PlayerPrefs file, as the last run left it.
    public static JsonNode SaveData(string data)
    {
        string line = File.ReadAllLines(Path.Combine(data, "PlayerPrefs.txt")).First(l => l.StartsWith("s savedata "));
        return JsonNode.Parse(Uri.UnescapeDataString(line.Split(' ')[2]));
    }

    // The player's count of this item in the save.
    public static int ItemCount(string data, ItemList item)
    {
        return (int)SaveData(data)["user"]["itemcount"][(int)item];
    }

    // Puts this save in place of the one in the player's PlayerPrefs file.
    public static void WriteSaveData(string data, JsonNode save)
    {
        string path = Path.Combine(data, "PlayerPrefs.txt");
        File.WriteAllLines(path, File.ReadAllLines(path).Select(l => l.StartsWith("s savedata ")
            ? "s savedata " + Uri.EscapeDataString(save.ToJsonString()) : l));
    }
}
