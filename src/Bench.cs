/*
 * Bench with several seats. Entry point i pairs with action point i, and a claimed seat is bit i
 * of sits. IsUsable picks the first free seat in reach, rolls sit or dive, and puts the seat's bit
 * into the RoutineParam as useFlag. The routine hands that flag back to Finish to free the seat.
 * EmmitDustParticle turns the dust emitter on and stops it through an Invoke by method name, so
 * _StopDust must keep its name.
 */
using UnityEngine;

/// <summary>
/// Bench with one seat per entry point; seat i is bit i of sits. A cat either sits down or dives
/// onto the seat.
/// </summary>
public class Bench : DecopartsManager
{
    public enum ActionType
    {
        Sit,
        Dive,
    }

    [SerializeField]
    Vector3[] entryPoints;
    [SerializeField]
    Vector3[] actionPoints;
    [SerializeField]
    float sitTime = 0.8f;
    [SerializeField]
    float sitStartTiming = 0.7f;
    [SerializeField]
    float diveTime = 0.6f;
    [SerializeField]
    float diveStartTiming = 0.3f;
    [SerializeField]
    float diveSwitchTiming = 0.5f;
    [SerializeField]
    float diveJumpHeight = 1f;
    [SerializeField]
    Vector3 diveLandingOffset;
    // Percent chance of diving instead of sitting.
    [SerializeField]
    int diveRate = 30;
    [SerializeField]
    float situpTime = 0.5f;
    [SerializeField]
    float minSitTime = 5f;
    [SerializeField]
    float maxSitTime = 10f;
    [SerializeField]
    ParticleEmitter dustParticle;

    /// <summary>
    /// One bit per seat. Shift counts on an int wrap at 32, so seat 32 would share bit 0 with seat
    /// 0; the mask holds at most 31 seats cleanly.
    /// </summary>
    int sits;

    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 actionPoint;
        public ActionType actionType;
        public float actionStartTiming;
        public float actionTime;
        public float action2StartTiming;
        public float diveJumpHeight;
        public Vector3 diveLandingOffset;
        public float minSitTime;
        public float maxSitTime;
        public float situpTime;
        public int useFlag;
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
        // With 3 action points the mask is 0b111 = 7, so the bench is full only when bits 0 to 2
        // are all set.
        int mask = (1 << actionPoints.Length) - 1;
        return (sits & mask) == mask;
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        // Takes the same index whose bit IsUsable sets for that entry point.
        return (sits & (1 << entryPointIndex)) != 0;
    }

    public override bool IsPlayingAnimation()
    {
        return IsBusy();
    }

    protected override void Awake()
    {
        base.Awake();
        sits = 0;
    }

    public void Finish(int useFlag)
    {
        // Clears only the bits in useFlag. The flag from RoutineParam frees exactly its own seat,
        // and 0 frees nothing.
        sits &= ~useFlag;
    }

    /// <summary>
    /// One puff of dust where a diving cat lands.
    /// </summary>
    public void EmmitDustParticle()
    {
        dustParticle.gameObject.SetActive(true);
        dustParticle.emit = true;
        // Invoke finds _StopDust by name, so emission lasts 0.3 s. A second call within that time
        // schedules another stop.
        Invoke("_StopDust", 0.3f);
    }

    void _StopDust()
    {
        dustParticle.emit = false;
    }

    protected override DecopartsManager.Param IsUsable(Character chara)
    {
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
        for (int i = 0; i < entryPoints.Length; ++i)
        {
            int useFlag = 1 << i;
            Vector3 entryPoint = RevisionTurn(entryPoints[i]);
            // Skips seats that are taken or whose entry point is more than squared distance 0.2
            // away. The first match in array order wins, even if a later seat is nearer.
            if ((sits & useFlag) != 0 || (entryPoint - charaPos).sqrMagnitude > 0.2f)
            {
                continue;
            }

            var param = new RoutineParam();
            param.entryPoint = entryPoint;
            param.actionPoint = RevisionTurn(actionPoints[i]);
            // Random.Range with ints excludes the upper bound, giving 0 to 99. With diveRate 30,
            // the values 0 to 29 dive, so 30 in 100 cats dive.
            param.actionType = Random.Range(0, 100) < diveRate ? ActionType.Dive : ActionType.Sit;
            bool dive = param.actionType == ActionType.Dive;
            param.actionStartTiming = dive ? diveStartTiming : sitStartTiming;
            param.actionTime = dive ? diveTime : sitTime;
            // Filled for sits as well, as are the dive height and landing offset.
            param.action2StartTiming = diveSwitchTiming;
            param.diveJumpHeight = diveJumpHeight;
            param.diveLandingOffset = RevisionTurn(diveLandingOffset);
            param.minSitTime = minSitTime;
            param.maxSitTime = maxSitTime;
            param.situpTime = situpTime;
            param.useFlag = useFlag;
            // The bit is set only once the param is complete, so one call claims at most one seat.
            sits |= useFlag;
            return CreateParam(CharacterState.Decoparts_Bench, param);
        }
        return null;
    }
}
