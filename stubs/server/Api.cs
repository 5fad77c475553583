// Stands in for the game's server: the answers to each /ajax path and help page, from what was sent and stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Reply = System.Collections.Generic.Dictionary<string, object>;

/// <summary>Numbers sent as error[0]; 101, 201 and 301 are the client's ErrorCode values.</summary>
internal enum Err
{
    InvalidParam = 1,
    UserAlreadyRegistry = 101,
    UserNotLoggedIn = 102,
    UserNotFound = 103,
    GoldLackGold = 201,
    GoldNotPaid = 202,
    UserAgeInvalidBirth = 301,
    SaveNoSeed = 401,
    SaveInvalidHash = 402,
    SerialInvalid = 501,
    SerialAlreadyUsed = 502,
    InviteInvalidCode = 601,
    InviteAlready = 602,
    InviteLimit = 603,
    WrongPassword = 701,
    PasswordMismatch = 702,
    RockstarAlreadyTaken = 801,
}

internal static class Api
{
    private const int PresentTypeGold = 1;
    private const int PresentTypeMoney = 2;
    private const int PresentTypeProduct = 3;
    private const int PresentTypeDeco = 4;
    // LoginBonusDialog.ItemType.RUBYID and ItemList.RUBY: the server credits these, the client only shows them.
    private const int BonusRubyId = 1;
    private const int ItemRuby = 12;
    private const int MaxLogs = 50;

    private static Store s_Store;
    private static Settings s_Settings;
    private static readonly Random s_Random = new Random();

    // Paths answered without a session.
    private static readonly Dictionary<string, Func<Call, Reply>> s_Open = new Dictionary<string, Func<Call, Reply>>
    {
        ["/user/create"] = UserCreate,
        ["/friendisland/getisland"] = GetIsland,
        ["/gold/purchaseitemlist"] = c => new Reply { ["goldItems"] = s_Settings.products },
        ["/debug/errorcookie"] = ErrorCookie,
    };

    // Paths answered for the user of the session cookie (or of the posted mainToken).
    private static readonly Dictionary<string, Func<Call, User, Reply>> s_Mine = new Dictionary<string, Func<Call, User, Reply>>
    {
        ["/user/my"] = (c, u) => new Reply { ["my"] = My(u) },
        ["/save/backuppre"] = BackupPre,
        ["/save/backup"] = Backup,
        ["/save/param"] = SaveParam,
        ["/save/field"] = (c, u) => Changed(u, () => u.field = c.Get("field")),
        ["/save/errorbackuplog"] = (c, u) => Changed(u, () => AddLog(u, "errorbackuplog msg=" + c.Get("msg") + " data=" + c.Get("data"))),
        ["/log/save"] = (c, u) => Changed(u, () => AddLog(u, "log " + c.Get("logData"))),
        ["/pushnotification/device/post"] = (c, u) => Changed(u, () => u.deviceToken = c.Get("deviceToken")),
        ["/invite/caninvite"] = (c, u) => new Reply { ["canInvite"] = !u.alreadyInvite || u.inviteCount < s_Settings.invite.max },
        ["/invite/status"] = InviteStatus,
        ["/friend/invite"] = FriendInvite,
        ["/present/list"] = PresentList,
        ["/present/accept"] = PresentAccept,
        ["/gold/check"] = (c, u) => Gold(c, u, false),
        ["/gold/use"] = (c, u) => Gold(c, u, true),
        ["/gold/add"] = (c, u) => With(Fail(Err.GoldNotPaid, "The purchase has not been paid."), "my", My(u)),
        ["/usersetting/my"] = (c, u) => new Reply { ["setting"] = Setting(u) },
        ["/usersetting/setstopper"] = (c, u) => SettingChanged(u, () => u.stopper = true),
        ["/usersetting/resetstopper"] = (c, u) => SettingChanged(u, () => u.stopper = false),
        ["/usersetting/setpassword"] = SetPassword,
        ["/usersetting/resetpassword"] = ResetPassword,
        ["/usersetting/checkpassword"] = (c, u) => new Reply { ["status"] = u.password != null && c.Get("nowpassword") == u.password ? "OK" : "NG" },
        ["/userage/my"] = (c, u) => Age(u),
        ["/userage/updatebirthday"] = UpdateBirthday,
        ["/serial/input"] = SerialInput,
        ["/rockstar/getitem"] = RockstarGetItem,
        ["/loginBonus/list"] = LoginBonus,
    };

    public static void Init(Store store, Settings settings)
    {
        s_Store = store;
        s_Settings = settings;
    }

    /// <summary>The reply for an /ajax path (given without /ajax), or null for an unknown path.</summary>
    public static Reply Answer(string path, Call call)
    {
        call.User = Session(call);
        Func<Call, Reply> open;
        Func<Call, User, Reply> mine;
        Reply reply;
        if (s_Open.TryGetValue(path, out open))
        {
            reply = open(call);
        }
        else if (s_Mine.TryGetValue(path, out mine))
        {
            reply = call.User == null ? Fail(Err.UserNotLoggedIn, "No user for this session.") : mine(call, call.User);
        }
        else
        {
            return null;
        }
        reply.TryAdd("maintenance", 0);
        if (call.User != null)
        {
            reply.TryAdd("id", call.User.id);
        }
        return reply;
    }

    /// <summary>A /help/ page for the web view, or null.</summary>
    public static string HelpPage(string path, Call call)
    {
        Page page;
        if (!path.StartsWith("/help/") || !s_Settings.help.TryGetValue(path.Substring("/help/".Length), out page))
        {
            return null;
        }
        User user = Session(call);
        string body = page.body.Replace("{gold}", user != null ? user.gold.ToString() : "-");
        return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + page.title + "</title></head><body><h1>"
            + page.title + "</h1>" + body + "</body></html>";
    }

    private static User Session(Call call)
    {
        string mainToken = call.Get("mainToken");
        return s_Store.Find(u => call.CookieValues.Contains(u.token) || u.token == mainToken);
    }

    // ---- user ----

    private static Reply UserCreate(Call c)
    {
        string device = c.Get("d");
        if (device.Length == 0 || c.Get("agreement") != "1")
        {
            return Fail(Err.InvalidParam, "The terms must be agreed to and a device id given.");
        }
        User user = s_Store.Find(u => u.deviceId == device);
        if (user != null)
        {
            // The device gets its session back with the error.
            c.User = user;
            return Fail(Err.UserAlreadyRegistry, "This device is already registered.");
        }
        user = new User { id = s_Store.nextUserId++, deviceId = device, token = Hex(16), inviteCode = NewInviteCode(), gold = s_Settings.newUserGold };
        foreach (Gift gift in s_Settings.newUserPresents)
        {
            Give(user, gift);
        }
        s_Store.users.Add(user);
        s_Store.Save();
        c.User = user;
        return new Reply { ["my"] = My(user) };
    }

    private static Reply ErrorCookie(Call c)
    {
        // A session cookie without a value: the client's cookie check must turn it away.
        c.SetCookie = GameServer.CookieName + "=; path=/";
        return c.User != null ? new Reply { ["my"] = My(c.User) } : new Reply();
    }

    // ---- save ----

    private static Reply BackupPre(Call c, User u)
    {
        u.seed = Hex(16);
        s_Store.Save();
        return new Reply { ["seed"] = u.seed };
    }

    // Accepts data whose hash is SHA-512 of "seed:data" (lowercase hex), as SaveDataManager sends it.
    private static Reply Backup(Call c, User u)
    {
        if (u.seed == null)
        {
            return Fail(Err.SaveNoSeed, "No backup seed was requested.");
        }
        string data = c.Get("data");
        string hash = Convert.ToHexStringLower(SHA512.HashData(Encoding.UTF8.GetBytes(u.seed + ":" + data)));
        if (!string.Equals(hash, c.Get("s"), StringComparison.OrdinalIgnoreCase))
        {
            return Fail(Err.SaveInvalidHash, "The backup data does not match its hash.");
        }
        u.saveData = data;
        u.seed = null;
        s_Store.Save();
        return new Reply();
    }

    private static Reply SaveParam(Call c, User u)
    {
        int lv, exp, money;
        if (!int.TryParse(c.Get("lv"), out lv) || !int.TryParse(c.Get("exp"), out exp) || !int.TryParse(c.Get("money"), out money))
        {
            return Fail(Err.InvalidParam, "lv, exp and money must be numbers.");
        }
        return Changed(u, () => { u.lv = lv; u.exp = exp; u.money = money; });
    }

    private static Reply GetIsland(Call c)
    {
        int id;
        int.TryParse(c.Get("id"), out id);
        User owner = s_Store.Find(u => u.id == id);
        if (owner == null || owner.saveData == null)
        {
            return Fail(Err.UserNotFound, "No island for this user.");
        }
        return new Reply { ["id"] = owner.id, ["saveData"] = owner.saveData };
    }

    // ---- friends ----

    private static Reply InviteStatus(Call c, User u)
    {
        return new Reply
        {
            ["inviteCode"] = u.inviteCode,
            ["inviteCount"] = u.inviteCount,
            ["maxInviteCount"] = s_Settings.invite.max,
            ["alreadyInvite"] = u.alreadyInvite,
        };
    }

    // The invited user enters the inviter's code once; both get the invite presents.
    private static Reply FriendInvite(Call c, User u)
    {
        string code = c.Get("inviteCode").Trim().ToUpperInvariant();
        User inviter = s_Store.Find(x => x.inviteCode == code && x != u);
        if (inviter == null)
        {
            return Fail(Err.InviteInvalidCode, "This invite code is not valid.");
        }
        if (u.alreadyInvite)
        {
            return Fail(Err.InviteAlready, "An invite code has already been entered.");
        }
        if (inviter.inviteCount >= s_Settings.invite.max)
        {
            return Fail(Err.InviteLimit, "This invite code has been used up.");
        }
        u.alreadyInvite = true;
        inviter.inviteCount++;
        foreach (Gift gift in s_Settings.invite.presents)
        {
            Give(u, gift);
            Give(inviter, gift);
        }
        s_Store.Save();
        return new Reply { ["message"] = s_Settings.invite.message };
    }

    // ---- presents ----

    // acceptedIds are presents the client has credited itself (after /present/accept): they are
    // done now and sent back in acceptList.acceptedIds so the client can forget them.
    private static Reply PresentList(Call c, User u)
    {
        List<int> ids = ParseIds(c.Get("acceptedIds"));
        List<int> done = u.presents.Where(p => p.given && ids.Contains(p.id)).Select(p => p.id).ToList();
        if (done.Count > 0)
        {
            u.presents.RemoveAll(p => done.Contains(p.id));
            s_Store.Save();
        }
        Reply reply = PresentReply(u, done, new List<Present>(), new List<Present>(), new List<string>());
        reply["list"] = Pending(u);
        return reply;
    }

    // Rubies are credited here; other presents go to the client (acceptClientIds) and are held as
    // given until it confirms them through /present/list. Each present is given once.
    private static Reply PresentAccept(Call c, User u)
    {
        List<int> accepted = new List<int>();
        List<Present> server = new List<Present>();
        List<Present> client = new List<Present>();
        List<string> errors = new List<string>();
        foreach (int id in ParseIds(c.Get("ids")))
        {
            Present p = u.presents.Find(x => x.id == id && !x.given);
            if (p == null)
            {
                errors.Add(id + ": not in the present box");
            }
            else if (p.type == "gold")
            {
                u.gold += p.count;
                u.presents.Remove(p);
                accepted.Add(p.id);
                server.Add(p);
            }
            else
            {
                p.given = true;
                client.Add(p);
            }
        }
        s_Store.Save();
        return PresentReply(u, accepted, server, client, errors);
    }

    private static Reply PresentReply(User u, List<int> acceptedIds, List<Present> server, List<Present> client, List<string> errors)
    {
        return new Reply
        {
            ["pageNum"] = 0,
            ["hasNext"] = false,
            ["my"] = My(u),
            ["acceptList"] = new Reply
            {
                ["acceptedIds"] = acceptedIds,
                ["typeAcceptedNumMap"] = NumMap(server),
                ["acceptClientIds"] = client.Select(p => p.id).ToList(),
                ["typeAcceptClientNumMap"] = NumMap(client),
                ["errorMap"] = errors,
                ["nextPresents"] = Pending(u),
                ["hasNext"] = false,
            },
        };
    }

    private static List<object> NumMap(List<Present> presents)
    {
        return presents.GroupBy(PresentType).Select(g => (object)new { type = g.Key, num = g.Sum(p => p.count) }).ToList();
    }

    // Client type numbers: 1 rubies, 2 coins, 1000 + object id for an item named by its id.
    private static int PresentType(Present p)
    {
        int objectId;
        switch (p.type)
        {
            case "gold": return PresentTypeGold;
            case "money": return PresentTypeMoney;
            default: return int.TryParse(p.nm, out objectId) ? 1000 + objectId : p.type == "deco" ? PresentTypeDeco : PresentTypeProduct;
        }
    }

    private static List<object> Pending(User u)
    {
        return u.presents.Where(p => !p.given).Select(p => (object)new
        {
            id = p.id,
            text = p.text,
            type = p.type,
            nm = p.nm,
            count = p.count.ToString(),
            createdAt = p.createdAt,
        }).ToList();
    }

    private static void Give(User u, Gift gift)
    {
        u.presents.Add(new Present
        {
            id = s_Store.nextPresentId++,
            text = gift.text,
            type = gift.type,
            nm = gift.nm,
            count = gift.count,
            createdAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
        });
    }

    private static Reply SerialInput(Call c, User u)
    {
        string code = c.Get("code").Trim();
        Serial serial = s_Settings.serialCodes.Find(s => string.Equals(s.code, code, StringComparison.OrdinalIgnoreCase) && s.campaign.ToString() == c.Get("id"));
        if (serial == null)
        {
            return Fail(Err.SerialInvalid, "This serial code is not valid.");
        }
        if (u.usedSerials.Contains(serial.code))
        {
            return Fail(Err.SerialAlreadyUsed, "This serial code has already been used.");
        }
        u.usedSerials.Add(serial.code);
        foreach (Gift gift in serial.presents)
        {
            Give(u, gift);
        }
        s_Store.Save();
        return new Reply { ["message"] = serial.message, ["list"] = Pending(u), ["pageNum"] = 0, ["hasNext"] = false, ["my"] = My(u) };
    }

    // ---- rubies ----

    // /gold/check only compares; /gold/use also spends. Both refuse an amount above the balance.
    private static Reply Gold(Call c, User u, bool spend)
    {
        int amount;
        if (!int.TryParse(c.Get("amount"), out amount) || amount < 0)
        {
            return Fail(Err.InvalidParam, "amount must be a number.");
        }
        bool lack = u.gold < amount;
        if (spend && !lack)
        {
            u.gold -= amount;
            AddLog(u, "gold/use type=" + c.Get("type") + " amount=" + amount);
            s_Store.Save();
        }
        Reply reply = lack ? Fail(Err.GoldLackGold, "Not enough rubies.") : new Reply();
        if (spend)
        {
            reply["useRuby"] = new Reply { ["my"] = My(u), ["useRubyCount"] = amount };
        }
        else
        {
            reply["my"] = My(u);
            reply["useRubyCount"] = amount;
        }
        return reply;
    }

    private static Reply RockstarGetItem(Call c, User u)
    {
        int rock;
        if (!int.TryParse(c.Get("rock"), out rock))
        {
            return Fail(Err.InvalidParam, "rock must be a number.");
        }
        if (u.rocks.Contains(rock))
        {
            return Fail(Err.RockstarAlreadyTaken, "This star rock has already been opened.");
        }
        int roll = s_Random.Next(s_Settings.rockstar.Sum(r => r.weight));
        RockItem item = s_Settings.rockstar.First(r => (roll -= r.weight) < 0);
        // Rubies are credited here; the client adds coins itself.
        if (item.itemType == ItemRuby)
        {
            u.gold += item.count;
        }
        u.rocks.Add(rock);
        s_Store.Save();
        return new Reply { ["itemType"] = item.itemType, ["count"] = item.count, ["my"] = My(u) };
    }

    // One bonus a day; mark counts consecutive days 1..30 (the client shows 30 boxes) and starts again at 1 after a missed day.
    // debug=1 shows today's bonus again without giving it twice.
    private static Reply LoginBonus(Call c, User u)
    {
        List<BonusItem> items = s_Settings.loginBonus;
        DateTime now = DateTime.Now;
        bool isAdd = u.bonusDate != now.ToString("yyyy-MM-dd");
        if (isAdd)
        {
            u.bonusMark = u.bonusDate == now.AddDays(-1).ToString("yyyy-MM-dd") ? u.bonusMark % items.Count + 1 : 1;
            u.bonusDate = now.ToString("yyyy-MM-dd");
            if (items[u.bonusMark - 1].id == BonusRubyId)
            {
                u.gold += items[u.bonusMark - 1].count;
            }
            s_Store.Save();
        }
        else
        {
            isAdd = c.Get("debug") == "1" && u.bonusMark > 0;
        }
        return new Reply
        {
            ["itemList"] = items,
            ["addItem"] = isAdd ? items[u.bonusMark - 1] : null,
            ["mark"] = u.bonusMark,
            ["isAdd"] = isAdd,
            ["my"] = My(u),
        };
    }

    // ---- settings and age ----

    private static Reply SetPassword(Call c, User u)
    {
        string password = c.Get("newpassword");
        if (password.Length == 0 || password != c.Get("confirmpassword"))
        {
            return Fail(Err.PasswordMismatch, "The passwords do not match.");
        }
        return SettingChanged(u, () => u.password = password);
    }

    private static Reply ResetPassword(Call c, User u)
    {
        if (u.password == null || c.Get("nowpassword") != u.password)
        {
            return Fail(Err.WrongPassword, "The password is wrong.");
        }
        return SettingChanged(u, () => u.password = null);
    }

    private static Reply SettingChanged(User u, Action change)
    {
        change();
        s_Store.Save();
        return new Reply { ["setting"] = Setting(u) };
    }

    private static object Setting(User u)
    {
        return new { safety = u.password != null ? "on" : "off", stopper = u.stopper ? "on" : "off" };
    }

    private static Reply UpdateBirthday(Call c, User u)
    {
        DateTime birthday;
        if (!DateTime.TryParseExact(c.Get("birthday"), "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday)
            || birthday > DateTime.Today || birthday.Year < 1900)
        {
            return Fail(Err.UserAgeInvalidBirth, "The birthday is not valid.");
        }
        u.birthday = birthday.ToString("yyyy-MM-dd");
        s_Store.Save();
        return Age(u);
    }

    // The age band of the stored birthday ("notset" without one); the stopper caps its monthly
    // limit. Nothing is ever credited from a purchase, so this month's spending is 0.
    private static Reply Age(User u)
    {
        object ageLimit;
        if (u.birthday == null)
        {
            ageLimit = new { name = "notset", fromAge = 0, charge = false, chargeLimit = 0 };
        }
        else
        {
            DateTime birth = DateTime.ParseExact(u.birthday, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime today = DateTime.Today;
            int age = today.Year - birth.Year - (today < birth.AddYears(today.Year - birth.Year) ? 1 : 0);
            AgeBand band = s_Settings.ageBands.Last(b => b.fromAge <= age);
            int limit = u.stopper ? Math.Min(band.chargeLimit, s_Settings.stopperLimit) : band.chargeLimit;
            ageLimit = new { name = band.name, fromAge = band.fromAge, charge = band.charge, chargeLimit = limit };
        }
        return new Reply { ["ageLimit"] = ageLimit, ["thisMonthYen"] = 0, ["birthday"] = u.birthday };
    }

    // ---- helpers ----

    private static Reply Changed(User u, Action change)
    {
        change();
        s_Store.Save();
        return new Reply { ["my"] = My(u) };
    }

    private static object My(User u)
    {
        return new { id = u.id, gold = u.gold };
    }

    private static Reply Fail(Err code, string message)
    {
        return new Reply { ["error"] = new List<string> { ((int)code).ToString(), message }, ["message"] = message };
    }

    private static Reply With(Reply reply, string key, object value)
    {
        reply[key] = value;
        return reply;
    }

    private static void AddLog(User u, string text)
    {
        u.logs.Add(DateTime.Now.ToString("s") + " " + text);
        if (u.logs.Count > MaxLogs)
        {
            u.logs.RemoveAt(0);
        }
    }

    private static List<int> ParseIds(string text)
    {
        List<int> ids = new List<int>();
        foreach (string part in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            int id;
            if (int.TryParse(part.Trim(), out id))
            {
                ids.Add(id);
            }
        }
        return ids;
    }

    private static string Hex(int bytes)
    {
        return Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(bytes));
    }

    private static string NewInviteCode()
    {
        const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        string code;
        do
        {
            code = new string(Enumerable.Range(0, 8).Select(i => letters[RandomNumberGenerator.GetInt32(letters.Length)]).ToArray());
        }
        while (s_Store.Find(u => u.inviteCode == code) != null);
        return code;
    }
}
