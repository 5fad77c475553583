using UnityEngine;

/// <summary>
/// Bench occupancy is a bitmask in sits: bit i set means seat i is taken, and -1 means the whole
/// bench is taken by a sleeper.
/// </summary>
public class WhiteBench : DecopartsManager
{
    [SerializeField]
    Vector3[] entryPoints;

    [SerializeField]
    Vector3[] sitPoints;

    [SerializeField]
    Vector3 sleepPoint;

    [SerializeField]
    CharacterState changeState = CharacterState.Decoparts_Bench;

    [SerializeField]
    float sitTime = 0.8f;

    [SerializeField]
    float sitStartTimiing = 0.7f;

    [SerializeField]
    float sideSitTime = 0.8f;

    [SerializeField]
    float sideSitStartTiming = 0.7f;

    [SerializeField]
    float minSitTime = 5.0f;

    [SerializeField]
    float maxSitTime = 10.0f;

    [SerializeField]
    float minSleepTime = 10.0f;

    [SerializeField]
    float maxSleepTime = 15.0f;



    int sits;

    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 sitPoint;
        public Vector3 sleepPoint;
        public float sitTime;
        public float sitStartTiming;
        public bool sleep;
        public int useMask;
        public float minActionTime;
        public float maxActionTime;
    }

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(entryPoints);
    }

    public override bool IsBusy()
    {
        return sits != 0;
    }

    public override bool IsAllBusy()
    {
        // With 3 sit points the mask is 0b111, so the bench is full only when all three low bits
        // are set.
        int mask = (1 << sitPoints.Length) - 1;
        return (sits & mask) == mask;
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        // Entry point i and seat i share bit i, so entryPoints and sitPoints are expected to line
        // up by index.
        return (sits & (1 << entryPointIndex)) != 0;
    }

    public override bool IsPlayingAnimation()
    {
        return IsAllBusy();
    }

    protected override void Awake()
    {
        base.Awake();
        sits = 0;
    }

    /// <summary>
    /// Clears only the bits the routine claimed; a sleeper's mask of -1 frees every seat.
    /// </summary>
    public void Finish(int useMask)
    {
        sits &= ~useMask;
    }

    protected override DecopartsManager.Param IsUsable(Character chara)
    {
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;

        for (int i = 0; i < entryPoints.Length; ++i)
        {
            // Each entry point is rotated before the distance test, matching what GetEntryPoints
            // reports.
            var entryPoint = RevisionTurn(entryPoints[i]);
            var useMask = 1 << i;

            if ((sits & useMask) != 0)
            {
                continue;
            }

            if ((entryPoint - charaPos).sqrMagnitude > 0.2f)
            {
                continue;
            }

            var param = new RoutineParam();
            param.entryPoint = entryPoint;

            // Sleeping is only rolled on an empty bench, because it claims every seat.
            if (sits == 0 &&
                Random.Range(0, 100) < chara.Param.CenterSleepOnWhiteBench)
            {
                // For 3 seats the centre index is 3 / 2 = 1; the sleeper always moves to that
                // centre seat, only the timing depends on where it entered.
                var isCenter = sitPoints.Length / 2 == i;

                param.sitStartTiming = isCenter ? sitStartTimiing : sideSitStartTiming;
                param.sitTime = isCenter ? sitTime : sideSitTime;
                param.sitPoint = RevisionTurn(sitPoints[sitPoints.Length / 2]);
                param.useMask = -1;
                param.sleep = true;
                param.sleepPoint = RevisionTurn(sleepPoint);
                param.minActionTime = minSleepTime;
                param.maxActionTime = maxSleepTime;
            }
            else
            {
                param.sitStartTiming = sitStartTimiing;
                param.sitTime = sitTime;
                param.sitPoint = RevisionTurn(sitPoints[i]);
                param.useMask = useMask;
                param.sleep = false;
                param.minActionTime = minSitTime;
                param.maxActionTime = maxSitTime;
            }

            // Claimed before returning, so the next character in the same frame sees these seats
            // as taken.
            sits |= param.useMask;

            return CreateParam(changeState, param);
        }

        return null;
    }
}
