// The start: does the Unity player's part. Starts the server stand-in if none listens, registers the scenes,
// loads "Boot", runs the frame loop and carries out the user's actions, one a line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null;
        TextReader script = Console.In;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data")
            {
                data = args[i + 1];
            }
            else if (args[i] == "--script")
            {
                script = new StreamReader(args[i + 1]);
            }
        }
        Run(data ?? Path.Combine(Environment.CurrentDirectory, "player-data"), script, Console.Out);
        return 0;
    }

    // Runs the program in this process: the tests call this the same way.
    public static void Run(string dataDir, TextReader script, TextWriter output)
    {
        Directory.CreateDirectory(dataDir);
        // A start in a process that has run the game before (the tests) begins with the game's statics reset, as its island switch does.
        typeof(FriendIslandSwitch).GetMethod("_ResetValues", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
        Application.persistentDataPath = dataDir;
        GameServer.EnsureRunning(dataDir);
        SceneBuilder.RegisterAll(Path.Combine(AppContext.BaseDirectory, "Data"));
        Application.LoadLevel("Boot");
        var actions = new Actions(output);
        string line;
        // Script lines starting with # are comments; the run ends at "quit", at the script's end or when the game quits.
        while (!EngineLoop.QuitRequested && (line = script.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (!actions.Do(line))
            {
                break;
            }
        }
        if (!EngineLoop.QuitRequested)
        {
            EngineLoop.Quit();
        }
        PlayerPrefs.Save();
    }
}
