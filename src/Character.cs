using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cat. It holds one CharacterState_* object and runs a stack of routines: the state's Routine
/// at the bottom, and above it whatever the state pushes (moves, animations, interrupts, tap
/// reactions). Only the top routine advances; the one below resumes when it ends.
/// </summary>
public class Character : MonoBehaviour
{
    public enum DIRECTION
    {
        Right,
        Left,
        BackRight,
        BackLeft,
    }

    [System.Flags]
    public enum ROUTINE_TRAITS
    {
        None = 0,
        // The routine moves the cat off the ground (a jump), so position checks are skipped.
        IGNORE_Y = 1,
        // A state change asked for during the state waits until the state exits by itself.
        DelayMovedState = 2,
    }

    class RoutineInfo
    {
        public IEnumerator routine;
        public ROUTINE_TRAITS traits;
        public TapReactionContext tapReaction;
        public System.Action onCompleted;
        public bool isTapReaction;
        // Waiting for an engine yield instruction (WaitForSeconds...).
        public bool waiting;
    }

    public static readonly Vector3 JumpVector = new Vector3(0f, 1f, 0f);

    static readonly List<Character> sCharacters = new List<Character>();

    public CatParam Param;
    public float WalkSpeed = 1.5f;
    public float RunningSpeed = 4f;
    public float JumpHeight = 1f;
    public bool RandomMoveSpped = true;
    public float m_SpeedRandomRate = 0.2f;
    public float slipAirParam1 = 0.5f;
    public float slipAirParam2 = 0.15f;
    public float slipParam1 = 0.3f;
    public float slipMinDownTime = 0.5f;
    public float slipMaxDownTime = 1.5f;
    // Seconds between two uses of decorations.
    public long UseDecopartsInterval = 30;
    [HideInInspector]
    public long LastUseDecopartsTime;
    [HideInInspector]
    public bool IsCheckInterruptInInactive;

    public int CharaId { get; set; }
    public DIRECTION Direction { get; set; }
    public CharacterState State { get; private set; }
    public CharacterStateBase CurrentState { get { return m_CurrentState; } }

    CharacterAnimeManager m_AnimeManager;
    CharacterStateBase m_CurrentState;
    CharacterStateBase m_PendingState;
    object m_PendingParam;
    readonly List<RoutineInfo> m_Routines = new List<RoutineInfo>();
    // Changes whenever the routine stack is replaced, so a step that changed state stops there.
    int m_Generation;
    bool m_Working;

    void Awake()
    {
        _GetAnimeManager();
        sCharacters.Add(this);
    }

    void Start()
    {
        if (RandomMoveSpped)
        {
            float rate = Random.Range(1f - m_SpeedRandomRate, 1f + m_SpeedRandomRate);
            WalkSpeed *= rate;
            RunningSpeed *= rate;
        }
    }

    void OnEnable()
    {
        // Deactivation ends the engine coroutines that were waiting on yield instructions.
        foreach (RoutineInfo info in m_Routines)
        {
            info.waiting = false;
        }
    }

    void OnDestroy()
    {
        sCharacters.Remove(this);
    }

    void Update()
    {
        if (m_CurrentState == null)
        {
            ChangeState(CharacterState.Walk);
        }
        if (!_HasTraits(ROUTINE_TRAITS.IGNORE_Y))
        {
            m_CurrentState.CheckInterrupt();
        }
        if (m_CurrentState != null)
        {
            m_CurrentState.Update();
        }
        _Step();
    }

    CharacterAnimeManager _GetAnimeManager()
    {
        if (m_AnimeManager == null)
        {
            m_AnimeManager = GetComponent<CharacterAnimeManager>();
        }
        return m_AnimeManager;
    }

    #region State

    public bool IsPlaying()
    {
        return m_CurrentState != null && m_CurrentState.IsPlayState();
    }

    public bool RequestingAbort()
    {
        return m_PendingState != null;
    }

    /// <summary>
    /// Changes at once, unless the current state delays changes; then the new state waits and
    /// RequestingAbort tells the current one to finish.
    /// </summary>
    public void ChangeState(CharacterState state, object param = null)
    {
        CharacterStateBase next = _CreateState(state);
        if (m_CurrentState != null && (m_CurrentState.RoutineTraits & ROUTINE_TRAITS.DelayMovedState) != 0)
        {
            m_PendingState = next;
            m_PendingParam = param;
            // Taken out of the free cats at once, so no second job picks it meanwhile.
            if (next.IsWorkState())
            {
                _BeginWork();
            }
            return;
        }
        _Start(next, param, false);
    }

    public void ForceChangeState(CharacterState state, object param)
    {
        _Start(_CreateState(state), param, false);
    }

    public void SetStartState(CharacterState state, object param)
    {
        _Start(_CreateState(state), param, false);
    }

    /// <summary>
    /// Starts a state again after a load; the state's Routine skips what was already done.
    /// </summary>
    public void Resume(CharacterState state, object param)
    {
        _Start(_CreateState(state), param, true);
    }

    /// <summary>
    /// Ends the given state; a waiting state then starts. Without one the cat is left without a
    /// state, and the caller (or the next Update) picks the next.
    /// </summary>
    public void Exit(CharacterStateBase state)
    {
        if (state != m_CurrentState)
        {
            return;
        }
        _Exit();
        if (m_PendingState != null)
        {
            CharacterStateBase next = m_PendingState;
            m_PendingState = null;
            _Start(next, m_PendingParam, false);
        }
    }

    public void EndFacilityWorking()
    {
        CharacterState_Facility facility = m_CurrentState as CharacterState_Facility;
        if (facility != null)
        {
            facility.EndWorking();
        }
    }

    public void Destroy()
    {
        if (m_CurrentState != null)
        {
            _Exit();
        }
        _EndWork();
        GameObject.Destroy(gameObject);
    }

    void _Start(CharacterStateBase next, object param, bool resumed)
    {
        if (m_CurrentState != null)
        {
            _Exit();
        }
        m_PendingState = null;
        m_CurrentState = next;
        State = next.State;
        if (next.IsWorkState())
        {
            _BeginWork();
        }
        else
        {
            _EndWork();
        }
        PushRoutine(next.Routine(param, resumed));
    }

    void _Exit()
    {
        CharacterStateBase state = m_CurrentState;
        m_CurrentState = null;
        m_Routines.Clear();
        m_Generation++;
        state.OnFinished();
    }

    void _BeginWork()
    {
        if (!m_Working)
        {
            m_Working = true;
            CatController.BeginWork(this);
        }
    }

    void _EndWork()
    {
        if (m_Working)
        {
            m_Working = false;
            CatController.EndWork(this);
        }
    }

    /// <summary>
    /// Constructors may set IsCheckInterruptInInactive, so it is cleared just before.
    /// </summary>
    CharacterStateBase _CreateState(CharacterState state)
    {
        IsCheckInterruptInInactive = false;
        CharacterAnimeManager anime = _GetAnimeManager();
        switch (state)
        {
            case CharacterState.Build: return new CharacterState_Build(this, anime);
            case CharacterState.CareAnimal: return new CharacterState_CareAnimal(this, anime);
            case CharacterState.DebugJump: return new CharacterState_DebugJump(this, anime);
            case CharacterState.ExtendCat: return new CharacterState_ExtendCat(this, anime);
            case CharacterState.Facility: return new CharacterState_Facility(this, anime);
            case CharacterState.Farming: return new CharacterState_Farming(this, anime);
            case CharacterState.Glad: return new CharacterState_Glad(this, anime);
            case CharacterState.GotoDecoparts: return new CharacterState_GotoDecoparts(this, anime);
            case CharacterState.Purchase: return new CharacterState_Purchase(this, anime);
            case CharacterState.RockDestroy: return new CharacterState_RockDestroy(this, anime);
            case CharacterState.ShopCat: return new CharacterState_ShopCat(this, anime);
            case CharacterState.Sleep: return new CharacterState_Sleep(this, anime);
            case CharacterState.TreeDestroy: return new CharacterState_TreeDestroy(this, anime);
            case CharacterState.TreeGrow: return new CharacterState_TreeGrow(this, anime);
            case CharacterState.Decoparts_Bench: return new CharacterState_Decoparts_Bench(this, anime);
            case CharacterState.Decoparts_WhiteBench: return new CharacterState_Decoparts_WhiteBench(this, anime);
            case CharacterState.Decoparts_Trampoline: return new CharacterState_Decoparts_Trampoline(this, anime);
            case CharacterState.Decoparts_Picnicseat: return new CharacterState_Decoparts_Picnicseat(this, anime);
            case CharacterState.Decoparts_Flower: return new CharacterState_Decoparts_Flower(this, anime);
            case CharacterState.Decoparts_BeachChair: return new CharacterState_Decoparts_BeachChair(this, anime);
            default: return new CharacterState_Walk(this, anime);
        }
    }

    #endregion

    #region Routines

    public void PushRoutine(IEnumerator routine, ROUTINE_TRAITS traits = ROUTINE_TRAITS.None, TapReactionContext tapReaction = null, System.Action onCompleted = null)
    {
        RoutineInfo info = new RoutineInfo();
        info.routine = routine;
        info.traits = traits;
        info.tapReaction = tapReaction;
        info.onCompleted = onCompleted;
        m_Routines.Add(info);
    }

    bool _HasTraits(ROUTINE_TRAITS traits)
    {
        foreach (RoutineInfo info in m_Routines)
        {
            if ((info.traits & traits) != 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Advances the top routine once. A yielded IEnumerator is pushed; any other yield instruction
    /// (WaitForSeconds...) is waited for by the engine. When the state's own Routine ends, the
    /// state is quit as QuitCurrentState does.
    /// </summary>
    void _Step()
    {
        if (m_Routines.Count == 0)
        {
            return;
        }
        RoutineInfo info = m_Routines[m_Routines.Count - 1];
        if (info.waiting)
        {
            return;
        }
        int generation = m_Generation;
        bool alive = info.routine.MoveNext();
        if (generation != m_Generation)
        {
            return;
        }
        if (alive)
        {
            object current = info.routine.Current;
            if (current is IEnumerator)
            {
                PushRoutine((IEnumerator)current);
            }
            else if (current != null)
            {
                info.waiting = true;
                StartCoroutine(_WaitInstruction(info, current));
            }
            return;
        }
        m_Routines.Remove(info);
        if (info.onCompleted != null)
        {
            info.onCompleted();
        }
        if (generation == m_Generation && m_Routines.Count == 0 && m_CurrentState != null)
        {
            bool abort = RequestingAbort();
            Exit(m_CurrentState);
            if (!abort)
            {
                ChangeState(CharacterState.Walk);
            }
        }
    }

    IEnumerator _WaitInstruction(RoutineInfo info, object instruction)
    {
        yield return instruction;
        info.waiting = false;
    }

    /// <summary>
    /// The topmost routine's tap reaction applies, else the state's default. Taps during a
    /// running reaction routine are ignored.
    /// </summary>
    public void TapReaction()
    {
        if (m_CurrentState == null)
        {
            return;
        }
        TapReactionContext context = m_CurrentState.DefaultTapReaction;
        for (int i = m_Routines.Count - 1; i >= 0; --i)
        {
            if (m_Routines[i].isTapReaction)
            {
                return;
            }
            if (m_Routines[i].tapReaction != null)
            {
                context = m_Routines[i].tapReaction;
                break;
            }
        }
        if (context == null)
        {
            return;
        }
        if (context.ImmediateTapReaction != null)
        {
            context.ImmediateTapReaction();
        }
        else if (context.Routine != null)
        {
            PushRoutine(context.Routine());
            m_Routines[m_Routines.Count - 1].isTapReaction = true;
        }
    }

    #endregion

    #region Stop

    // A stopped cat is hidden (a building or facility shows it instead) and its routines pause.
    public void Stop()
    {
        gameObject.SetActive(false);
    }

    public void Restart()
    {
        gameObject.SetActive(true);
    }

    public bool IsStop()
    {
        return !gameObject.activeSelf;
    }

    /// <summary>
    /// Inactive cats get no Update; those whose state asks for it still check interrupts here.
    /// </summary>
    public static void UpdateInactiveChara()
    {
        for (int i = 0; i < sCharacters.Count; ++i)
        {
            Character chara = sCharacters[i];
            if (chara == null || chara.gameObject.activeInHierarchy || !chara.IsCheckInterruptInInactive || chara.m_CurrentState == null)
            {
                continue;
            }
            chara.m_CurrentState.CheckInterrupt();
        }
    }

    public static void ResetStaticValues()
    {
        sCharacters.Clear();
    }

    #endregion

    #region Direction

    public static bool IsLeft(DIRECTION d)
    {
        return d == DIRECTION.Left || d == DIRECTION.BackLeft;
    }

    public static bool IsRight(DIRECTION d)
    {
        return !IsLeft(d);
    }

    public static bool IsBack(DIRECTION d)
    {
        return d == DIRECTION.BackRight || d == DIRECTION.BackLeft;
    }

    public static bool IsFront(DIRECTION d)
    {
        return !IsBack(d);
    }

    public static bool IsEqualLeftRight(DIRECTION a, DIRECTION b)
    {
        return IsLeft(a) == IsLeft(b);
    }

    public static bool IsEqualFrontBack(DIRECTION a, DIRECTION b)
    {
        return IsBack(a) == IsBack(b);
    }

    static DIRECTION _Direction(bool back, bool left)
    {
        if (back)
        {
            return left ? DIRECTION.BackLeft : DIRECTION.BackRight;
        }
        return left ? DIRECTION.Left : DIRECTION.Right;
    }

    public void SetLeft()
    {
        Direction = _Direction(IsBack(Direction), true);
    }

    public void SetRight()
    {
        Direction = _Direction(IsBack(Direction), false);
    }

    public void SetFront()
    {
        Direction = _Direction(false, IsLeft(Direction));
    }

    public void SetBack()
    {
        Direction = _Direction(true, IsLeft(Direction));
    }

    public void FilpLR()
    {
        Direction = _Direction(IsBack(Direction), !IsLeft(Direction));
    }

    /// <summary>
    /// Up the screen faces back, left faces left; a zero component keeps the current side.
    /// </summary>
    public DIRECTION GetDirectionByVector(Vector3 v)
    {
        bool left = v.x < 0f || (v.x == 0f && IsLeft(Direction));
        bool back = v.y > 0f || (v.y == 0f && IsBack(Direction));
        return _Direction(back, left);
    }

    #endregion
}
