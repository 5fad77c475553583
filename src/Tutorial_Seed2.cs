using UnityEngine;

/// <summary>
/// Sowing again after the first harvest: as Tutorial_Seed, with its own picture (a seed dragged
/// across several fields) and strings.
/// </summary>
public class Tutorial_Seed2 : Tutorial_Seed
{
    protected override string Key { get { return "SEED2"; } }

    protected override GameObject Picture { get { return m_Controller.m_animeSeed2Prefab; } }
}
