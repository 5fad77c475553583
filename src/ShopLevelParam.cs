/// <summary>
/// Shop experience needed for each rank-up of the order shop; the rank stops at GetLimitLevel.
/// </summary>
public class ShopLevelParam : DataAsset
{
    public int[] NeedLevelUpExperience = new int[0];

    public int GetLimitLevel()
    {
        return NeedLevelUpExperience.Length;
    }

    /// <summary>
    /// From rank level to the next; at the limit, the last rank-up's amount.
    /// </summary>
    public int GetNeedLevelUpExperience(int level)
    {
        return NeedLevelUpExperience[UnityEngine.Mathf.Clamp(level, 0, NeedLevelUpExperience.Length - 1)];
    }
}
