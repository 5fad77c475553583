using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// Farming and animal care from the program's start. The game clock (GameController.GetNowTime, the
// device clock plus the debug offset) follows the frame loop here, so "wait" lets crops and produce grow.
public class FarmAndAnimalTests
{
    // The merchant's first-visit present in the shop: wheat seeds.
    static readonly string[] GetWheat =
    {
        "tap UI/ShopButton", "wait 3", "tap UI/DialogShop/AkindoSpeech/PurchaseButton", "wait 2",
        "tap UI/DialogShop/CloseButton", "wait 2",
    };

    static string Run(string data, params string[] script)
    {
        Property.debugMenu = true;
        EngineLoop.FrameEnded += AdvanceClock;
        try
        {
            return HostScript.Run(data, HostScript.FirstStart.Concat(GetWheat).Concat(script).Append("quit").ToArray());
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

    // The player's item counts in the save left at the end of the run.
    static int Saved(string data, ItemList item)
    {
        string line = File.ReadAllLines(Path.Combine(data, "PlayerPrefs.txt")).First(l => l.StartsWith("s savedata "));
        using JsonDocument save = JsonDocument.Parse(Uri.UnescapeDataString(line.Split(' ')[2]));
        return save.RootElement.GetProperty("user").GetProperty("itemcount")[(int)item].GetInt32();
    }

    // The last three screens printed, oldest first (each starts at the first root object).
    static string[] Screens(string output)
    {
        return output.Split("\nSoundManager\n").TakeLast(3).ToArray();
    }

    [Fact]
    public void SeedSownFromTheFieldPopupGrowsAndIsHarvestedIntoTheSilo()
    {
        string data = HostScript.NewDataDir();
        try
        {
            string output = Run(data, "tap Game/FieldBox/FIELD", "wait 1", "screen",
                "drag UI/HarvestPopUp/WHEAT Game/FieldBox/FIELD", "wait 2", "screen",
                "wait 62", "tap Game/FieldBox/FIELD", "wait 2", "screen");
            string[] screens = Screens(output);
            // The popup offers the seeds unlocked at level 1 only.
            Assert.Contains("UI/HarvestPopUp/WHEAT\n", screens[0]);
            Assert.DoesNotContain("UI/HarvestPopUp/CORN\n", screens[0]);
            // Sown: the crop shows and a cat went to work on it; ripe and tapped: the field is empty again.
            Assert.Contains("Game/FieldBox/FIELD/CropSprite\n", screens[1]);
            Assert.Contains("CatController/workingBox/Cat(Clone)\n", screens[1]);
            Assert.DoesNotContain("Game/FieldBox/FIELD/CropSprite\n", screens[2]);
            // Three seeds from the merchant, one sown, two harvested.
            Assert.Equal(4, Saved(data, ItemList.WHEAT));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void HenFedFromTheCoopPopupLaysAnEggThatIsCollected()
    {
        string data = HostScript.NewDataDir();
        try
        {
            string output = Run(data, "tap Game/ChickenCoopBox/CHICKENCOOP", "wait 1", "screen",
                "drag UI/AnimalPopUp/Food Game/ChickenCoopBox/CHICKENCOOP", "wait 2", "screen",
                "wait 605", "tap Game/ChickenCoopBox/CHICKENCOOP", "wait 2", "screen");
            string[] screens = Screens(output);
            Assert.Contains("UI/AnimalPopUp/Food\n", screens[0]);
            Assert.Contains("CatController/workingBox/Cat(Clone)\n", screens[1]);
            Assert.Equal(2, Saved(data, ItemList.WHEAT));
            Assert.Equal(1, Saved(data, ItemList.EGG));
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }
}
