/*
 * Seat for a single cat. IsUsable claims the chair when a character stands within reach of any
 * entry point, and returns a RoutineParam with the turned sit and sleep points and the timing
 * settings. The one use flag then makes every busy query report true. Only Awake and Finish clear
 * that flag, so each successful IsUsable needs a matching Finish from the routine.
 */
using UnityEngine;

/// <summary>
/// Beach chair for one cat: it slides onto the seat, naps lying back, then gets up.
/// </summary>
public class BeachChair : DecopartsManager
{
    [SerializeField]
    Vector3[] entryPoints;
    [SerializeField]
    Vector3 sitPoint;
    [SerializeField]
    Vector3 sleepPoint;
    [SerializeField]
    float sitTime = 0.8f;
    [SerializeField]
    float sitStartTiming = 0.7f;
    [SerializeField]
    float minSleepTime = 10f;
    [SerializeField]
    float maxSleepTime = 20f;

    /// <summary>
    /// Set only by a successful IsUsable.
    /// </summary>
    bool use;

    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 sitPoint;
        public Vector3 sleepPoint;
        public float sitTime;
        public float sitStartTiming;
        public float minSleepTime;
        public float maxSleepTime;
    }

    public override Vector3[] GetEntryPoints()
    {
        // Entry points are turned through RevisionTurn here as in IsUsable, so callers walk to the
        // same points the distance check measures against.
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
        // The character's position relative to the chair, in the same local space as the turned
        // entry points.
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
        foreach (Vector3 point in entryPoints)
        {
            Vector3 entryPoint = RevisionTurn(point);
            // Squared distance 0.2 is a reach of about 0.447 units. A character 0.4 away (0.16)
            // qualifies; one 0.5 away (0.25) does not.
            if ((entryPoint - charaPos).sqrMagnitude > 0.2f)
            {
                continue;
            }
            // Claimed before the param is built, so any later call gets null at the top until
            // Finish.
            use = true;
            var param = new RoutineParam();
            param.entryPoint = entryPoint;
            param.sitPoint = RevisionTurn(sitPoint);
            param.sleepPoint = RevisionTurn(sleepPoint);
            param.sitTime = sitTime;
            param.sitStartTiming = sitStartTiming;
            param.minSleepTime = minSleepTime;
            param.maxSleepTime = maxSleepTime;
            return CreateParam(CharacterState.Decoparts_BeachChair, param);
        }
        return null;
    }
}
