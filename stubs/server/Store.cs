// Stands in for the game's server: its stored users, kept in <dataDir>/server-store.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

internal sealed class Store
{
    public int nextUserId = 1;
    public int nextPresentId = 1;
    public List<User> users = new List<User>();

    private string m_Path;

    public static Store Load(string dataDir)
    {
        string path = Path.Combine(dataDir, "server-store.json");
        Store store = File.Exists(path)
            ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), GameServer.Json)
            : new Store();
        store.m_Path = path;
        return store;
    }

    /// <summary>Written after every change; a second start reads it back.</summary>
    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_Path)));
        string tmp = m_Path + ".tmp";
        File.WriteAllText(tmp, JsonSerializer.Serialize(this, GameServer.Json));
        File.Move(tmp, m_Path, true);
    }

    public User Find(Predicate<User> match)
    {
        return users.Find(match);
    }
}

internal sealed class User
{
    public int id;
    public string deviceId;
    public string token;
    public string inviteCode;
    public int gold;
    public int lv;
    public int exp;
    public int money;
    public string field;
    public string saveData;
    public string seed;
    public string password;
    public bool stopper;
    public string birthday;
    public int inviteCount;
    public bool alreadyInvite;
    public string deviceToken;
    public int bonusMark;
    public string bonusDate;
    public List<Present> presents = new List<Present>();
    public List<string> usedSerials = new List<string>();
    public List<int> rocks = new List<int>();
    public List<string> logs = new List<string>();
}

/// <summary>A present in a user's box; given is set once the client has it and awaits its confirmation.</summary>
internal sealed class Present
{
    public int id;
    public string text;
    public string type;
    public string nm;
    public int count;
    public string createdAt;
    public bool given;
}
