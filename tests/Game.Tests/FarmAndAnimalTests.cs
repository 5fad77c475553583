using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Farming and animal care from the program's start, with the game clock following the frame loop.
public class FarmAndAnimalTests
{
    // With the merchant's wheat in hand: the place tapped open, the popup's item dragged onto it (at the spot aimed at),
    // and after the growing time (and what the tutorial then shows) the place tapped to collect; the three screens printed on the way.
    static string[] Tend(string data, string place, string aim, string item, int grow, params string[] grown)
    {
        string output = HostScript.RunWithGameClock(data, HostScript.FirstStart.Concat(HostScript.MerchantWheat).Concat(new[]
        {
            "tap " + place, "wait 1", "screen", "drag " + item + " " + place + aim, "wait 2", "screen", "wait " + grow,
        }).Concat(grown).Concat(new[] { "tap " + place, "wait 2", "screen", "quit" }).ToArray());
        return HostScript.Screens(output, 3);
    }

    [Fact]
    public void SeedSownFromTheFieldPopupGrowsAndIsHarvestedIntoTheSilo()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // The tutorial's sowing step ends and its harvest step explains the ripe field. The seed is dragged on over
            // the field up and right of the first.
            string[] screens = Tend(data, "Game/FieldBox/FIELD", "@1,2", "UI/HarvestPopUp/WHEAT", 62, HostScript.CloseTutorial, "wait 1");
            // The popup offers the seeds unlocked at level 1 only.
            Assert.Contains("UI/HarvestPopUp/WHEAT\n", screens[0]);
            Assert.DoesNotContain("UI/HarvestPopUp/CORN\n", screens[0]);
            // Both fields sown: their crops show and a cat went to work on them; the first ripe and tapped: it is empty again.
            Assert.Equal(2, Regex.Matches(screens[1], "Game/FieldBox/FIELD/CropSprite\n").Count);
            Assert.Contains("CatController/workingBox/Cat(Clone)\n", screens[1]);
            Assert.Equal(1, Regex.Matches(screens[2], "Game/FieldBox/FIELD/CropSprite\n").Count);
            // Three seeds from the merchant, two sown, two harvested.
            Assert.Equal(3, HostScript.ItemCount(data, ItemList.WHEAT));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void HenFedFromTheCoopPopupLaysAnEggThatIsCollectedAndItsWaitCanBeSkipped()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // The food dropped on the first hen's lower left, clear of the other two.
            string[] screens = Tend(data, "Game/ChickenCoopBox/CHICKENCOOP", "/GameObject/CHICKEN@-0.5,-0.5", "UI/AnimalPopUp/Food", 605);
            Assert.Contains("UI/AnimalPopUp/Food\n", screens[0]);
            Assert.Contains("CatController/workingBox/Cat(Clone)\n", screens[1]);
            Assert.Equal(2, HostScript.ItemCount(data, ItemList.WHEAT));
            Assert.Equal(1, HostScript.ItemCount(data, ItemList.EGG));
            // The egg's experience, through the coop's experience star.
            Assert.Equal(2, (int)HostScript.SaveData(data)["user"]["exp"]);
            // A hen tapped 30 s after feeding (its cat may come from across the island), past its eating: its 10-minute wait
            // is skipped for 2 of the presents' rubies. Fed and tapped again, its meter goes when the egg is ready: it stood at
            // 00:00, whose skip took a ruby for nothing.
            // Only that hen is left in the coop: the hen fed walks about and may stand on another, and food dropped there feeds both.
            JsonNode save = HostScript.SaveData(data);
            save["animal"]["time"][1] = "0,0,1,0,0";
            save["animal"]["time"][2] = "0,0,2,0,0";
            HostScript.WriteSaveData(data, save);
            string[] feed = { "tap Game/ChickenCoopBox/CHICKENCOOP", "wait 1", "drag UI/AnimalPopUp/Food Game/ChickenCoopBox/CHICKENCOOP/GameObject/CHICKEN", "wait 30",
                "tap Game/ChickenCoopBox/CHICKENCOOP/GameObject/CHICKEN", "wait 1" };
            string[] skip = { "tap UI/GrowMeter/SkipButton", "wait 2", "tap UI/DialogUseRuby/ButtonOK", "wait 3", "tap Game/ChickenCoopBox/CHICKENCOOP", "wait 2" };
            string output = HostScript.RunWithGameClock(data, HostScript.NextStart.Concat(HostScript.TakePresents).Concat(feed).Concat(skip)
                .Concat(feed).Append("wait 600").Concat(skip).Concat(new[] { "screen", "quit" }).ToArray());
            Assert.Equal("8", HostScript.Text(output, "UI/RubyText"));
            Assert.Equal(3, HostScript.ItemCount(data, ItemList.EGG));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void GoingToTheBackgroundRegistersTheLongestTimeNotificationAndComingBackCancelsIt()
    {
        string data = HostScript.NewDataDir();
        try
        {
            // Wheat sown (a minute to grow) and two of the three hens fed (eggs in 600 s), then the phone goes to the background:
            // everything is ready when the eggs are.
            HostScript.Run(data, HostScript.FirstStart.Concat(HostScript.MerchantWheat).Concat(new[]
                { "tap Game/FieldBox/FIELD", "wait 1", "drag UI/HarvestPopUp/WHEAT Game/FieldBox/FIELD@-1,0", "wait 2" }).Concat(Enumerable.Repeat(new[]
                { "tap Game/ChickenCoopBox/CHICKENCOOP", "wait 1", "drag UI/AnimalPopUp/Food Game/ChickenCoopBox/CHICKENCOOP", "wait 2" }, 2).SelectMany(a => a))
                .Concat(new[] { "pause", "quit" }).ToArray());
            Assert.Contains(Native.Notifications, n => n.body == "Everything is ready!" && n.afterSeconds > 60 && n.afterSeconds <= 600);
            // Coming back cancels what going away registered; with push off, going away registers nothing.
            HostScript.Run(data, HostScript.NextStart.Concat(new[] { "pause", "resume", "wait 1", "tap UI/ConfigButton", "wait 2",
                "tap UI/DialogConfig/TopGroupUS/PushButton", "wait 1", "tap UI/DialogConfig/CloseButton", "wait 2", "pause", "quit" }).ToArray());
            Assert.Empty(Native.Notifications);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void WildMoleTappedGivesItsExperience()
    {
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, HostScript.FirstStart.Append("quit").ToArray());
            JsonNode save = HostScript.SaveData(data);
            save["user"]["lv"] = 5;
            HostScript.EndNewPlayerSteps(save);
            save["tutorial"]["Order"] = 1;
            HostScript.WriteSaveData(data, save);
            // From level 5 a mole may come out from the first minute on, room for one more each minute (a tapped
            // one gives its room up): tapped each second until just before the third minute, one or two are caught.
            HostScript.Run(data, HostScript.NextStart.Concat(Enumerable.Repeat(new[] { "tap AnimalController/MoleBox/Mole(Clone)", "wait 1" }, 150)
                .SelectMany(a => a)).Append("quit").ToArray());
            // A mole's experience is 1, whatever the item table says.
            Assert.InRange((int)HostScript.SaveData(data)["user"]["exp"], 1, 2);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }
}
