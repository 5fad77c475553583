using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

// Runs the program in-process as `dotnet run --project host` does, with a script of user actions.
public static class HostScript
{
    // A first start up to the game screen: agree to the terms, start from the title, close the login bonus.
    public static readonly string[] FirstStart =
    {
        "wait 3", "tap BootController/AgreementDialog/AgreeButton", "wait 5",
        "tap BootController/title/Start", "wait 20", "tap UI/DialogLoginBonus/CloseButton", "wait 2",
    };

    public static string NewDataDir()
    {
        return Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
    }

    public static string Run(string data, params string[] script)
    {
        EngineLoop.Reset();
        var output = new StringWriter();
        Program.Run(data, new StringReader(string.Join("\n", script)), output);
        EngineLoop.Reset();
        return output.ToString().Replace("\r", "");
    }

    // The text that `screen` printed last for the object at this path.
    public static string Text(string output, string path)
    {
        MatchCollection m = Regex.Matches(output, "^" + Regex.Escape(path) + " text=\"([^\"]*)\"", RegexOptions.Multiline);
        return m.Count == 0 ? null : m[m.Count - 1].Groups[1].Value;
    }
}
