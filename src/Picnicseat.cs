/*
 * Mat where several cats can nap at once. IsUsable claims the first free spot whose entry point is
 * in reach, sets its bit in sleeps, and returns the spot index with the turned sleep point and the
 * sleep time range. The routine passes that index back to Finish to clear the bit. The busy
 * queries read the mask, and IsAllBusy sizes the mask by sleepPoints.
 */
using UnityEngine;

/// <summary>
/// Picnic mat where several cats nap; entry point i leads to sleep spot i, taken as bit i of
/// sleeps.
/// </summary>
public class Picnicseat : DecopartsManager
{
    [SerializeField]
    Vector3[] entryPoints;
    [SerializeField]
    Vector3[] sleepPoints;
    [SerializeField]
    float minSleepTime = 10f;
    [SerializeField]
    float maxSleepTime = 20f;

    int sleeps;

    public class RoutineParam
    {
        public int index;
        public Vector3 entryPoint;
        public Vector3 sleepPoint;
        public float minSleepTime;
        public float maxSleepTime;
    }

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(entryPoints);
    }

    public override bool IsBusy()
    {
        return sleeps != 0;
    }

    public override bool IsAllBusy()
    {
        int mask = (1 << sleepPoints.Length) - 1;
        // 4 sleep points give a mask of 15, so the mat is full only when bits 0 to 3 are all set.
        return (sleeps & mask) == mask;
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return (sleeps & (1 << entryPointIndex)) != 0;
    }

    public override bool IsPlayingAnimation()
    {
        return IsBusy();
    }

    protected override void Awake()
    {
        base.Awake();
        sleeps = 0;
    }

    /// <summary>
    /// Frees the sleep spot; -1 (the routine never started) frees nothing.
    /// </summary>
    public void Finish(int index)
    {
        if (index >= 0)
        {
            // Clearing a spot that is already free changes nothing.
            sleeps &= ~(1 << index);
        }
    }

    protected override DecopartsManager.Param IsUsable(Character chara)
    {
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
        for (int i = 0; i < entryPoints.Length; ++i)
        {
            Vector3 entryPoint = RevisionTurn(entryPoints[i]);
            // Taken spots are skipped, so a character in reach of two entry points can get the
            // later one.
            if ((sleeps & (1 << i)) != 0 || (entryPoint - charaPos).sqrMagnitude > 0.2f)
            {
                continue;
            }
            // The bit is claimed before the param is built. sleepPoints needs an entry for every
            // entry point index.
            sleeps |= 1 << i;
            var param = new RoutineParam();
            param.index = i;
            param.entryPoint = entryPoint;
            param.sleepPoint = RevisionTurn(sleepPoints[i]);
            param.minSleepTime = minSleepTime;
            param.maxSleepTime = maxSleepTime;
            return CreateParam(CharacterState.Decoparts_Picnicseat, param);
        }
        return null;
    }
}
