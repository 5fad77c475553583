using System.Collections.Generic;

/// <summary>
/// The tutorial part of the save (SaveDataModel.tutorial): each ended step's name, and the events
/// below, with END. SaveDataManager takes it with GetSaveData and gives it back on load.
/// </summary>
public static class TutorialSaveManager
{
    const int END = 1;
    // The player has opened the order shop / has sent a waiting cat away.
    const string SHOP_OPEN = "ShopOpen";
    const string CAT_BYEBYE = "CatByebye";

    static Dictionary<string, int> s_Data = new Dictionary<string, int>();

    public static Dictionary<string, int> GetSaveData()
    {
        return new Dictionary<string, int>(s_Data);
    }

    public static void SetSaveData(Dictionary<string, int> data)
    {
        s_Data = data != null ? new Dictionary<string, int>(data) : new Dictionary<string, int>();
    }

    public static bool IsTutorialEnd(string tutorialName)
    {
        int value;
        return s_Data.TryGetValue(tutorialName, out value) && value == END;
    }

    public static void SetTutorialEnd(string tutorialName)
    {
        s_Data[tutorialName] = END;
    }

    public static void SetShopOpenData()
    {
        s_Data[SHOP_OPEN] = END;
    }

    public static void SetCatByebye()
    {
        s_Data[CAT_BYEBYE] = END;
    }
}
