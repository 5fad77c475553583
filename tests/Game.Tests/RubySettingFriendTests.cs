/*
 * Plays scripted sessions through HostScript against a fresh data folder and checks the screen
 * dumps and the console. Play joins the script parts into one line stream, which Player hands out
 * line by line while answering the parental gate itself. The output is split on the GameCamera
 * line, so screens[n] is the dump of the n-th "screen" command and index 0 is whatever came
 * before. A data folder outlives a Play, so a second Play on it is the next start of the same
 * install, and every test deletes its folders in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Rubies, the settings dialog and friends, each played through the program from its start.
public class RubySettingFriendTests
{
    // The script as a player reads the screen: "type ANSWER" types the product that the parental gate asks for.
    class Player : StringReader
    {
        public Player(IEnumerable<string> lines) : base(string.Join("\n", lines)) { }

        public override string ReadLine()
        {
            string line = base.ReadLine();
            if (line != "type ANSWER")
            {
                return line;
            }
            // Reads the gate's question, for example "3 x 4=": the '=' is trimmed and the two
            // sides are split on " x ", so the line becomes "type 12". With no question on screen,
            // both sides are "0" and the line is "type 0".
            GameObject question = GameObject.Find("UI/DialogChargeProtection/QuestionText");
            string[] q = question != null ? question.GetComponent<TextMesh>().text.TrimEnd('=').Split(" x ") : new[] { "0", "0" };
            return "type " + int.Parse(q[0]) * int.Parse(q[1]);
        }
    }

    static string Play(string data, params IEnumerable<string>[] parts)
    {
        // Flattens the parts in order, so shared steps such as HostScript.FirstStart can sit
        // between a test's own steps.
        return HostScript.Run(data, new Player(parts.SelectMany(p => p)));
    }

    static string Ruby(string output)
    {
        return HostScript.Text(output, "UI/RubyText");
    }

    [Fact]
    public void RubiesSkipACropOnlyWhenEnoughAndABuyCreditsNone()
    {
        string data = HostScript.NewDataDir();
        // The engine's Debug.Log lines go to standard output: the purchase request is read there.
        var console = new StringWriter();
        // Kept so that finally can restore the console even when the script or an assert throws.
        System.IO.TextWriter stdout = System.Console.Out;
        System.Console.SetOut(console);
        // Taps the field, presses skip, confirms the ruby use and dumps a screen; this runs twice,
        // once before the presents are taken and once after.
        string[] skip = { "tap Game/FieldBox/FIELD", "wait 1", "tap UI/GrowMeter/SkipButton", "wait 2", "tap UI/DialogUseRuby/ButtonOK", "wait 3", "screen" };
        try
        {
            // First start, the merchant's wheat sown on the field, a skip with no rubies (screen
            // 1), both dialogs closed, presents taken, a second skip (screen 2), the ruby shop
            // reached through the gate (screen 3), a first purchase that asks for the birth date,
            // and a second tap that requests the purchase (screen 4).
            string output = Play(data, HostScript.FirstStart, HostScript.MerchantWheat, new[] { "tap Game/FieldBox/FIELD", "wait 1", "drag UI/HarvestPopUp/WHEAT Game/FieldBox/FIELD", "wait 2" },
                skip, new[] { "tap UI/DialogCaution/CloseButton", "wait 2", "tap UI/DialogUseRuby/CloseButton", "wait 2" }, HostScript.TakePresents, skip, new[] {
                HostScript.CloseTutorial, "wait 1", "tap UI/AddRubyButton", "wait 2", "tap UI/DialogChargeProtection/InputAnswer", "wait 1", "type ANSWER", "wait 1",
                "tap UI/DialogChargeProtection/OKButton", "wait 3", "screen", "tap UI/DialogAddRuby/Button_item01", "wait 3",
                "tap UI/DialogBirth/YearButton", "wait 1", "type 1990", "wait 1", "tap UI/DialogBirth/MonthButton", "wait 1", "type 5", "wait 1",
                "tap UI/DialogBirth/OkButton", "wait 3", "tap UI/DialogAddRuby/Button_item01", "wait 3", "screen", "quit" });
            string[] screens = output.Split("\nGameCamera\n");
            // No rubies yet: the server refuses the skip.
            Assert.Equal("You need 1 more rubies.", HostScript.Text(screens[1], "UI/DialogCaution/CautionText"));
            // A ruby shortage shows no hint: the hint's label goes with its icon.
            Assert.DoesNotContain("HintIconText", screens[1]);
            Assert.Equal("0", Ruby(screens[1]));
            // The welcome present's 10 rubies, less the skip's 1.
            Assert.Equal("9", Ruby(screens[2]));
            Assert.Equal("5", HostScript.Text(screens[3], "UI/DialogAddRuby/Item01AmountFont"));
            Assert.Equal("$120", HostScript.Text(screens[3], "UI/DialogAddRuby/Item01NedanFont"));
            // With the birth month registered the purchase is asked for; the store answers unpaid and nothing is credited.
            Assert.Contains("Native.RequestPurchase ruby01 (ruby01, ", console.ToString());
            Assert.Contains("): not paid", console.ToString());
            Assert.Equal("9", Ruby(screens[4]));
        }
        finally
        {
            System.Console.SetOut(stdout);
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void SettingsAreKeptToTheNextStart()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // First start: SE, BGM and push are toggled off and the stopper on, then cat123 is
            // typed twice as the password, and the top page is dumped.
            string top = Play(data, HostScript.FirstStart, new[] { "tap UI/ConfigButton", "wait 2",
                "tap UI/DialogConfig/TopGroupUS/SEButton", "wait 1", "tap UI/DialogConfig/TopGroupUS/BGMButton", "wait 1", "tap UI/DialogConfig/TopGroupUS/PushButton", "wait 1",
                "tap UI/DialogConfig/StopperButton", "wait 2", "tap UI/DialogConfig/BackButton", "wait 1",
                "tap UI/DialogConfig/SecurityButton", "wait 1",
                "tap UI/DialogConfig/SecurityGroup/SetPasswordGroup/NewPassword", "wait 1", "type cat123", "wait 1",
                "tap UI/DialogConfig/SecurityGroup/SetPasswordGroup/ConfirmPassword", "wait 1", "type cat123", "wait 1",
                "tap UI/DialogConfig/SecurityGroup/SetPasswordGroup/SetPasswordButton", "wait 2", "tap UI/DialogConfig/BackButton", "wait 1", "screen", "quit" });
            // The password's buttons go with their page: the top page lists none.
            Assert.DoesNotContain("PasswordButton\n", top);
            // Next start: the toggles read back; taking the password off asks for the password set before.
            string output = Play(data, HostScript.NextStart, new[] { "tap UI/ConfigButton", "wait 2", "screen",
                "tap UI/DialogConfig/SecurityButton", "wait 1", "tap UI/DialogConfig/SecurityGroup/InputPasswordGroup/InputPassword", "wait 1", "type dog", "wait 1",
                "tap UI/DialogConfig/SecurityGroup/InputPasswordGroup/OKButton", "wait 2", "screen", "quit" });
            // Each toggle is checked by the group its button shows, matched as a full path line of
            // the dump.
            foreach (string off in new[] { "SEButton", "BGMButton", "PushButton" })
            {
                Assert.Contains("UI/DialogConfig/TopGroupUS/" + off + "/OffGroup\n", output);
            }
            Assert.Contains("UI/DialogConfig/StopperButton/OnGroup\n", output);
            Assert.Contains("UI/DialogConfig/SecurityButton/OnGroup\n", output);
            // "dog" does not match cat123, so the dialog refuses it.
            Assert.Equal("The password is wrong, or the two entries don't match.", HostScript.Text(output, "UI/DialogOk/Text"));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void PurchasePasswordRefusesAWrongOneAndPassesTheRightOne()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // One password entry ending in a screen dump; it is called twice, and each call yields
            // one of screens[1] and screens[2].
            string[] Enter(string password) => new[] { "tap UI/DialogPassword/InputPassword", "wait 1", "type " + password, "wait 1", "tap UI/DialogPassword/OKButton", "wait 3", "screen" };
            // Sets neko77 as the password, then reaches the ruby shop through the gate and taps
            // the first item, which brings up the password dialog.
            string output = Play(data, HostScript.FirstStart, new[] { "tap UI/ConfigButton", "wait 2", "tap UI/DialogConfig/SecurityButton", "wait 1",
                "tap UI/DialogConfig/SecurityGroup/SetPasswordGroup/NewPassword", "wait 1", "type neko77", "wait 1",
                "tap UI/DialogConfig/SecurityGroup/SetPasswordGroup/ConfirmPassword", "wait 1", "type neko77", "wait 1",
                "tap UI/DialogConfig/SecurityGroup/SetPasswordGroup/SetPasswordButton", "wait 2", "tap UI/DialogConfig/CloseButton", "wait 2",
                "tap UI/AddRubyButton", "wait 2", "tap UI/DialogChargeProtection/InputAnswer", "wait 1", "type ANSWER", "wait 1",
                "tap UI/DialogChargeProtection/OKButton", "wait 3", "tap UI/DialogAddRuby/Button_item01", "wait 3" },
                Enter("neko7"), new[] { "tap UI/DialogOk/CloseButton", "wait 2" }, Enter("neko77"), new[] { "quit" });
            string[] screens = output.Split("\nGameCamera\n");
            // neko7 is one character short of neko77 and is refused.
            Assert.Equal("The password is wrong.", HostScript.Text(screens[1], "UI/DialogOk/Text"));
            // The right one closes the password dialog and goes on to the birth month that a first purchase asks for.
            Assert.DoesNotContain("UI/DialogPassword\n", screens[2]);
            Assert.Contains("UI/DialogBirth\n", screens[2]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void AFriendsCodeGivesPresentsAndTheirIslandCanBeVisited()
    {
        string friend = HostScript.NewDataDir();
        string me = HostScript.NewDataDir();
        try
        {
            // The debug menu visits user 129: the friend is the server's 129th user.
            GameServer.Stop();
            // With the server stopped, the next Play brings it up over the friend's folder, whose
            // store holds no users and gives 129 as the next user id.
            Directory.CreateDirectory(friend);
            File.WriteAllText(Path.Combine(friend, "server-store.json"), "{\"nextUserId\":129,\"nextPresentId\":1,\"users\":[]}");
            string first = Play(friend, HostScript.FirstStart, new[] { "tap UI/FriendButton", "wait 3", "screen", "quit" });
            string code = HostScript.Text(first, "UI/DialogFriend/InviteGameObject/FiendCodeText");
            // The friend's next start backs the island up.
            string island = HostScript.Text(Play(friend, HostScript.NextStart, new[] { "wait 3", "screen", "quit" }), "UI/MoneyText");

            // Me: first start, the friend's code typed into the serial input, presents taken, then
            // screen 1 of my own island, screen 2 after gui Load and screen 3 after gui Back.
            string output = Play(me, HostScript.FirstStart, new[] { "tap UI/FriendButton", "wait 3", "tap UI/DialogFriend/SerialInputButton", "wait 1",
                "tap UI/DialogFriend/InputSerialGameObject/InputButton", "wait 1", "type " + code, "wait 1",
                "tap UI/DialogFriend/InputSerialGameObject/OkButton", "wait 3", "tap UI/DialogOk/CloseButton", "wait 2",
                "tap UI/DialogFriend/CloseButton", "wait 2" }, HostScript.TakePresents, new[] { "screen",
                "gui Load", "wait 15", "screen", "gui Back", "wait 15", "screen", "quit" });
            string[] screens = output.Split("\nGameCamera\n");
            // The welcome present and the invite present: 10 + 3.
            Assert.Equal("13", Ruby(screens[1]));
            // The visited island shows the money from the friend's backup; after going back, the
            // money shown is different again.
            Assert.Equal(island, HostScript.Text(screens[2], "UI/MoneyText"));
            Assert.NotEqual(island, HostScript.Text(screens[3], "UI/MoneyText"));
        }
        finally
        {
            // Stopped again so that later tests do not reach a server holding the two users made
            // here.
            GameServer.Stop();
            Directory.Delete(friend, true);
            Directory.Delete(me, true);
        }
    }
}
