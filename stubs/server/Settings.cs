// Stands in for the game's server: its settings file (server-settings.json beside the program).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

internal sealed class Settings
{
    public int newUserGold;
    public int stopperLimit;
    public List<Product> products;
    public List<Gift> newUserPresents;
    public List<Serial> serialCodes;
    public List<RockItem> rockstar;
    public List<BonusItem> loginBonus;
    public Invite invite;
    public List<AgeBand> ageBands;
    public Dictionary<string, Page> help;

    public static Settings Load()
    {
        string path = Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "server-settings.json");
        return JsonSerializer.Deserialize<Settings>(File.ReadAllText(path), GameServer.Json);
    }
}

internal sealed class Product
{
    public string productId;
    public int goldCount;
    public int price;
    public int priceTaxInclude;
    public int exchangeRate;
}

internal sealed class Gift
{
    public string text;
    public string type;
    public string nm;
    public int count;
}

internal sealed class Serial
{
    public string code;
    public int campaign;
    public string message;
    public List<Gift> presents;
}

/// <summary>A star rock prize; itemType is the client's ItemList number (11 COIN, 12 RUBY).</summary>
internal sealed class RockItem
{
    public int itemType;
    public int count;
    public int weight;
}

internal sealed class BonusItem
{
    public int id;
    public int count;
}

internal sealed class Invite
{
    public int max;
    public string message;
    public List<Gift> presents;
}

internal sealed class AgeBand
{
    public string name;
    public int fromAge;
    public bool charge;
    public int chargeLimit;
}

internal sealed class Page
{
    public string title;
    public string body;
}
