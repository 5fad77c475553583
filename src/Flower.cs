/*
 * Spot where one cat waters the flowers. IsUsable claims the whole bed when a character is within
 * reach of any entry point, and returns the turned watering point with the same index. One use
 * flag answers every busy query until Finish clears it. wateringPoints needs an entry for every
 * index in entryPoints.
 */
using UnityEngine;

/// <summary>
/// Flower bed watered by one cat at a time; entry point i goes with watering point i.
/// </summary>
public class Flower : DecopartsManager
{
    [SerializeField]
    Vector3[] entryPoints;
    [SerializeField]
    Vector3[] wateringPoints;

    bool use;

    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 wateringPoint;
    }

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(entryPoints);
    }

    public override bool IsBusy()
    {
        return use;
    }

    public override bool IsAllBusy()
    {
        return use;
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return use;
    }

    public override bool IsPlayingAnimation()
    {
        return use;
    }

    protected override void Awake()
    {
        base.Awake();
        use = false;
    }

    public void Finish()
    {
        use = false;
    }

    protected override DecopartsManager.Param IsUsable(Character chara)
    {
        if (use)
        {
            return null;
        }
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
        // The first entry point in array order within squared distance 0.2 wins.
        for (int i = 0; i < entryPoints.Length; ++i)
        {
            Vector3 entryPoint = RevisionTurn(entryPoints[i]);
            if ((entryPoint - charaPos).sqrMagnitude > 0.2f)
            {
                continue;
            }
            // One flag for the whole bed, so every other entry point is refused until Finish.
            use = true;
            var param = new RoutineParam();
            param.entryPoint = entryPoint;
            param.wateringPoint = RevisionTurn(wateringPoints[i]);
            return CreateParam(CharacterState.Decoparts_Flower, param);
        }
        return null;
    }
}
