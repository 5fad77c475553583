using UnityEngine;

/// <summary>
/// Beekeeping, from the level that opens the apiary: as Tutorial_Feedstuff for the bees and their
/// honey, with the bee pictures (m_animeBeekeepingPrefab, m_bee2Prefab).
/// </summary>
public class Tutorial_Beekeeping : Tutorial_Feedstuff
{
    protected override string Key { get { return "BEE"; } }

    protected override ItemList Product { get { return ItemList.HONEY; } }

    protected override GameObject Picture { get { return m_Controller.m_animeBeekeepingPrefab; } }

    protected override GameObject Picture2 { get { return m_Controller.m_bee2Prefab; } }

    protected override GameObject PenBox { get { return GameController.sInstance.m_ApiaryBox; } }

    public override bool CanStart()
    {
        return base.CanStart() && IsUnlocked(ItemList.APIARY);
    }
}
