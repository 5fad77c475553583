using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A field on the map. A seed dropped on it (CheckType with the item name) plants the crop and
/// sends a cat to water it while it is in Sowing_1; the crop grows through the stages over the
/// item's WaitTime, and CheckType("HARVEST") on a ripe field gives the crop to the player.
/// </summary>
public class FieldManager : MonoBehaviour
{
    public enum FieldState
    {
        NONE = -1,
        Sowing_1,
        Sowing_2,
        Sowing_3,
        FINISH,
    }

    public FieldState m_State = FieldState.NONE;
    public int m_FieldId;
    [EnumPropertyAttribute("ItemList")]
    public ItemListProperty m_GrowItem = ItemList.NONE;
    /// <summary>
    /// Plant time in ticks; 0 while nothing is planted.
    /// </summary>
    public long m_PlantTime;
    // Seconds the crop takes, and seconds since planting (GrowMeter reads both).
    public float m_GrowTime;
    public float m_FixedTime;
    // Crops given per harvest: the seed back and one more.
    public int m_HarvestCount = 2;
    // Shows the crop; its atlas holds "<ITEM>_<stage>" sprites for stages 1 to 4.
    public exSprite m_CropSprite;

    /// <summary>
    /// Fields still in Sowing_1 (to be watered), by crop; the sets are live, so a farming cat sees
    /// fields planted after it started.
    /// </summary>
    static Dictionary<ItemList, HashSet<FieldManager>> item2growingFieldSet = new Dictionary<ItemList, HashSet<FieldManager>>();

    void Start()
    {
        _UpdateState();
    }

    void Update()
    {
        if (m_State != FieldState.NONE)
        {
            _UpdateState();
        }
    }

    void OnDestroy()
    {
        _Unregister(this);
    }

    /// <summary>
    /// An empty field, as a new game places it.
    /// </summary>
    public void StartSet()
    {
        _Unregister(this);
        m_PlantTime = 0;
        m_GrowItem = ItemList.NONE;
        m_FixedTime = 0;
        m_State = FieldState.NONE;
        _SetLooks();
    }

    /// <summary>
    /// "HARVEST" harvests a ripe field; an item name plants that seed in an empty field, using one
    /// from the player's stock.
    /// </summary>
    public void CheckType(string type)
    {
        if (type == "HARVEST")
        {
            _Harvest();
            return;
        }
        if (m_State != FieldState.NONE)
        {
            return;
        }
        ItemList item = (ItemList)System.Enum.Parse(typeof(ItemList), type);
        if (PlayerController.GetItemCount(item) < 1 || !PlayerController.AddItemCount(item, -1))
        {
            return;
        }
        m_GrowItem = item;
        m_PlantTime = GameController.GetNowTime();
        _UpdateState();
        CatController.Farm(transform.localPosition, item);
        TutorialController.OnSeed(this, item);
    }

    void _Harvest()
    {
        if (m_State != FieldState.FINISH)
        {
            return;
        }
        ItemList item = m_GrowItem;
        if (!PlayerController.AddItemCount(item, m_HarvestCount))
        {
            return;
        }
        GameController.CreateExpStar(gameObject, item);
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchHarvesting, -1);
        TutorialController.OnHarvest(this);
        StartSet();
    }

    /// <summary>
    /// Works the stage out from the plant time: thirds of the grow time for Sowing_1 to 3, then
    /// FINISH. Leaving Sowing_1 takes the field off the watering list.
    /// </summary>
    void _UpdateState()
    {
        if (m_PlantTime == 0 || (ItemList)m_GrowItem == ItemList.NONE)
        {
            StartSet();
            return;
        }
        m_GrowTime = GameController.sInstance.m_ItemList.Param[(int)m_GrowItem].WaitTime;
        m_FixedTime = GameController.GetDiffTime(m_PlantTime);
        // A plant time in the future is reset to now so growth never counts backwards.
        if (m_FixedTime < 0)
        {
            m_PlantTime = GameController.GetNowTime();
            m_FixedTime = 0;
        }
        FieldState state = FieldState.FINISH;
        if (m_FixedTime < m_GrowTime)
        {
            state = (FieldState)Mathf.Min((int)(m_FixedTime * 3f / m_GrowTime), (int)FieldState.Sowing_3);
        }
        if (state == m_State)
        {
            return;
        }
        m_State = state;
        if (state == FieldState.Sowing_1)
        {
            GetGrowingField(m_GrowItem).Add(this);
        }
        else
        {
            _Unregister(this);
        }
        _SetLooks();
    }

    void _SetLooks()
    {
        if (m_CropSprite == null)
        {
            return;
        }
        m_CropSprite.gameObject.SetActive(m_State != FieldState.NONE);
        if (m_State == FieldState.NONE || m_CropSprite.atlas == null)
        {
            return;
        }
        int index = m_CropSprite.atlas.GetIndexByName(((ItemList)m_GrowItem).ToString() + "_" + ((int)m_State + 1));
        if (index >= 0)
        {
            m_CropSprite.SetSprite(m_CropSprite.atlas, index);
        }
    }

    /// <summary>
    /// Whole seconds left while growing; 0 when empty or ripe.
    /// </summary>
    public int GetRemainingTime()
    {
        if (m_State == FieldState.NONE || m_State == FieldState.FINISH)
        {
            return 0;
        }
        return (int)(m_GrowTime - m_FixedTime);
    }

    /// <summary>
    /// Moves the plant time back by the whole grow time, so the next Update ripens the crop.
    /// </summary>
    public void SkipTime()
    {
        if (m_State == FieldState.NONE || m_State == FieldState.FINISH)
        {
            return;
        }
        // The grow time is in seconds and plant times are in ticks of 100 ns.
        m_PlantTime = GameController.GetNowTime() - (long)m_GrowTime * 10000000;
    }

    /// <summary>
    /// Never null: a set is made for a crop the first time it is asked for.
    /// </summary>
    public static HashSet<FieldManager> GetGrowingField(ItemList item)
    {
        HashSet<FieldManager> fieldSet;
        if (!item2growingFieldSet.TryGetValue(item, out fieldSet))
        {
            fieldSet = new HashSet<FieldManager>();
            item2growingFieldSet.Add(item, fieldSet);
        }
        return fieldSet;
    }

    static void _Unregister(FieldManager field)
    {
        foreach (HashSet<FieldManager> fieldSet in item2growingFieldSet.Values)
        {
            fieldSet.Remove(field);
        }
    }

    /// <summary>
    /// After a load: works out each field's stage from its saved plant time, and sends one cat per
    /// crop that still needs watering.
    /// </summary>
    public static void ReloadFieldList()
    {
        HashSet<ItemList> wateringItems = new HashSet<ItemList>();
        foreach (Transform child in GameController.sInstance.m_FieldBox.transform)
        {
            FieldManager field = child.GetComponent<FieldManager>();
            if (field == null)
            {
                continue;
            }
            field._UpdateState();
            if (field.m_State == FieldState.Sowing_1)
            {
                wateringItems.Add(field.m_GrowItem);
            }
        }
        foreach (ItemList item in wateringItems)
        {
            CatController.ResumeFarmCare(item);
        }
    }

    public static void ResetStaticValues()
    {
        item2growingFieldSet.Clear();
    }
}
