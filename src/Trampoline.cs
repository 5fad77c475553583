using UnityEngine;

/// <summary>
/// Single-user trampoline: one busy flag covers every entry point, so the per-point and all-busy
/// checks both return it.
/// </summary>
public class Trampoline : DecopartsManager
{
    [SerializeField]
    public float param1;
    [SerializeField]
    public float param2;
    [SerializeField]
    public float param3;
    [SerializeField]
    public float param4;
    [SerializeField]
    public float param5;
    [SerializeField] 
    public float param6;

    [SerializeField]
    Vector3[] entryPoint = new Vector3[4]
    {
        new Vector3(1, 0.5f, 0.5f),
        new Vector3(1, -0.5f, -0.5f),
        new Vector3(-1, 0.5f, 0.5f),
        new Vector3(-1, -0.5f, -0.5f),
    };

    [SerializeField]
    Vector3 jumpPosition = new Vector3(0, 2, -0.1f);

    private bool use;
    public bool Jumping;


    public class RoutineParam
    {
        public Vector3[] entryPoint;
        public Vector3 jumpPosition;
    }


    /// <summary>
    /// Must be called when the jump routine ends; until then IsUsable returns null for every
    /// character.
    /// </summary>
    public void Finish()
    {
        use = false;
        Jumping = false;
    }


    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(entryPoint);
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
        return IsAllBusy();
    }

    protected override void Awake()
    {
        base.Awake();
        use = false;
    }

    public override bool IsPlayingAnimation()
    {
        return Jumping;
    }

    protected override DecopartsManager.Param IsUsable(Character chara)
    {
        if (use)
        {
            return null;
        }

        // Compared in local space, so character and trampoline are assumed to share a parent.
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
        Vector3[] points = RevisionTurn(entryPoint);

        foreach (var point in points)
        {
            // 0.2 is a squared distance, so a character must stand within about 0.45 units of an
            // entry point.
            if ((point - charaPos).sqrMagnitude > 0.2f)
            {
                continue;
            }

            // Claimed here before the routine starts, so a second character arriving in the same
            // frame is refused.
            use = true;

            var param = new RoutineParam();
            // Passes the rotated points, as GetEntryPoints does with RevisionTurn.
            param.entryPoint = points;
            param.jumpPosition = jumpPosition;
            return CreateParam(CharacterState.Decoparts_Trampoline, param);
        }

        return null;
    }

}
