using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterStateBase
{
    public const float NORMALIZE_POSITION_REVISION = -0.01f; //unityのsortingOrderでの移動だとDynamicが60%近く使い、GC.AllocやInvokeRepatingが発動するので、手動でソート処理を実装し、静的なオブジェクトはソート処理をしないようにする

    public readonly CharacterState State;
    protected Character character;
    protected CharacterAnimeManager animeManager;
    public readonly CharacterStateType StateType;
    public TapReactionContext DefaultTapReaction;
    public Character.ROUTINE_TRAITS RoutineTraits;
    private Transform characterTransform;
    private List<PATH> paths = new List<PATH>();
    private int pathIndex;
    private bool tapJumping;

    //MoveTableのGridからの相対移動量
    private static readonly Vector2Int[] moveProposed = new Vector2Int[] {
        new Vector2Int(0,0),
        new Vector2Int(1,0),new Vector2Int(0,1),new Vector2Int(-1,0),new Vector2Int(0,-1),
        new Vector2Int(1,1),new Vector2Int(1,-1),new Vector2Int(-1,-1),new Vector2Int(-1,1),
        new Vector2Int(-2,0), new Vector2Int(2,0), new Vector2Int(0,2), new Vector2Int(0,-2),
        new Vector2Int(-2,1), new Vector2Int(2,-1), new Vector2Int(1,2), new Vector2Int(-1,-2),
        new Vector2Int(-2,-1), new Vector2Int(2,1), new Vector2Int(-1,2), new Vector2Int(1,-2),
        new Vector2Int(-2,-2), new Vector2Int(2,-2), new Vector2Int(-2,2), new Vector2Int(2,2),
    };

    //移動候補の数
    private static readonly int[] groupCount = new int[] { 1 + 4 + 4, 4, 8, 4 };

    //移動可能なグリッド判定のオフセット
    private static readonly Vector2Int[] adjustGrids = new Vector2Int[] {
        new Vector2Int(0,0),
        new Vector2Int(0,-1)    ,
        new Vector2Int(-1,-1),
        new Vector2Int(-1,0),
    };

    private bool resetMoved;
    private bool continueMoved;
    private bool inMoveLinear;
    private Vector3 moveLinearToPosition;
    private Vector3 moveLinearFromPosition;
    private float moveLinearParsent;
    private float moveLinearSpeed;
    private float moveLinearLength;
    ObjectManager moveTargetObjectManager;
    int moveTargetMapId = -1;
    object interruptHandle;
    bool moved;
    bool turn;
    bool setMoveTargetObject = false;
    protected bool MoveOnLastLinear { get; private set; }

    List<INTERRUPT_INFO> interruptList = new List<INTERRUPT_INFO>();
    int interrupting = 0;

    public delegate IEnumerator CharacterRoutine();
    public delegate bool ConditionDelegate();
    public delegate bool SleepAbortConditionDelegate();

    public CharacterStateBase(Character chara, CharacterAnimeManager anime, CharacterState state, CharacterStateType stateType)
    {
        characterTransform = chara.transform;
        character = chara;
        animeManager = anime;
        State = state;
        StateType = stateType;
    }

    public virtual IEnumerator Routine(object param, bool resume) { yield break; }
    public virtual void OnFinished() { }
    public virtual void Update() { }

    public bool IsWorkState()
    {
        return StateType == CharacterStateType.Work;
    }

    public bool IsPlayState()
    {
        return StateType == CharacterStateType.Play;
    }

    protected CatParam Param
    {
        get { return character.Param; }
    }

    protected void ChangeState(CharacterState state, object param = null)
    {
        character.ChangeState(state, param);
    }

    protected void RunAsyncAndBlockedResume(IEnumerator routine, TapReactionContext tapReaction = null, System.Action onCompleted = null)
    {
        character.PushRoutine(routine, Character.ROUTINE_TRAITS.None, tapReaction, onCompleted);
    }

    protected void RunAsyncAndBlockedResume(IEnumerator routine, Character.ROUTINE_TRAITS traits, TapReactionContext tapReaction = null, System.Action onCompleted = null)
    {
        character.PushRoutine(routine, traits, tapReaction, onCompleted);
    }


    private class INTERRUPT_INFO
    {
        public ConditionDelegate condition;
        public CharacterRoutine routine;
        public System.Action immediateAction;

        public INTERRUPT_INFO(ConditionDelegate condition_, CharacterRoutine routine_)
        {
            condition = condition_;
            routine = routine_;
            immediateAction = null;
        }

        public INTERRUPT_INFO(ConditionDelegate condition_, System.Action action)
        {
            condition = condition_;
            routine = null;
            immediateAction = action;
        }
    }

    protected object RegisterInterrupt(ConditionDelegate condition, CharacterRoutine routine)
    {
        INTERRUPT_INFO info = new INTERRUPT_INFO(condition, routine);
        interruptList.Add(info);
        return info;
    }

    protected object RegisterInterruptImmediateAction(ConditionDelegate condition, System.Action action)
    {
        INTERRUPT_INFO info = new INTERRUPT_INFO(condition, action);
        interruptList.Add(info);
        return info;
    }

    protected void UnregisterInterrupt(object handle)
    {
        interruptList.Remove((INTERRUPT_INFO)handle);
    }

    /// <summary>
    /// Runs at most the first interrupt whose condition holds. While an immediate action or pushed
    /// interrupt routine is running, new checks are skipped. The pushed routine's completion
    /// callback decrements the counter.
    /// </summary>
    public void CheckInterrupt()
    {
        if (interrupting > 0)  return;
        foreach (INTERRUPT_INFO info in interruptList)
        {
            if (!info.condition()) continue;
            if (info.immediateAction != null)
            {
				interrupting++;
                info.immediateAction();
				interrupting--;
            }
            // The routine part is not started while the character is stopped. The immediate action
            // above still runs.
            if (!character.IsStop() && info.routine != null)
            {
				interrupting++;
                character.PushRoutine(info.routine(), Character.ROUTINE_TRAITS.None, null, () => { interrupting--; });
            }
            break;
        }
    }

    protected bool RequestingAbort()
    {
        return character.RequestingAbort();
    }

    public void Exit()
    {
        character.Exit(this);
    }

    protected Vector3 GetPosition()
    {
        return characterTransform.localPosition;
    }

    protected void SetPosition(Vector3 v)
    {
        characterTransform.localPosition = v;
    }

    protected void SetNormalizePosition(Vector3 v)
    {
        characterTransform.localPosition = NormalizePosition(v);
    }

    protected IEnumerator GladAndQuitRoutine()
    {
        GladAndQuit();
        yield break;
    }

    protected void GladAndQuit()
    {
        ChangeState(CharacterState.Glad, null);
    }

    /// <summary>
    /// The countdown uses scaled deltaTime, so pausing time pauses the wait.
    /// </summary>
    protected void WaitForSecond(float s)
    {
        RunAsyncAndBlockedResume(_WaitForSecond(s));
    }

    private IEnumerator _WaitForSecond(float s)
    {
        while (s > 0)
        {
            s -= Time.deltaTime;
            yield return null;
        }
    }

    protected void SetLookDirectionLR(MonoBehaviour target)
    {
        SetLookDirectionLR(target.transform.localPosition);
    }

    protected void SetLookDirectionLR(Vector3 target)
    {
        if (target.x > GetPosition().x)
        {
            character.SetRight();
        }
        else 
        {
            character.SetLeft();
        }
    }

    protected void SetLookDirectionUB(Vector3 target)
    {
        if (target.y > GetPosition().y)
        {
            character.SetBack();
        }
        else
        {
            character.SetFront();
        }
    }

    protected void SetLookDirection(Vector3 target)
    {
        SetLookDirectionLR(target);
        SetLookDirectionUB(target);
    }

    protected void WaitAsync(float t, bool playAnime = true)
    {
        RunAsyncAndBlockedResume(_Wait(t, playAnime));
    }

    private IEnumerator _Wait(float t, bool playAnime)
    {
        if (playAnime)
        {
            animeManager.PlayLoop(CharaAnime.Wait);
        }
        while (t > 0)
        {
            t -= Time.deltaTime;
            yield return null;
        }
    }

    protected IEnumerator Watering(MonoBehaviour target)
    {
        SetLookDirectionLR(target);
        PlayAnimeAsync(CharaAnime.WateringRepeat, false);
        yield return null;
        // Stops after the looping start if the tended object was moved or the state is being
        // aborted.
        if (IsObjectMoved() || RequestingAbort())  yield break;
        // Ending variants: 20% FarmCare, 40% WateringLong, 40% Watering.
        int per = Random.Range(0, 100);
        if (per < 20)
        {
            PlayAnimeAsync(CharaAnime.FarmCare);
        }
        else if (per < 60)
        {
            PlayAnimeAsync(CharaAnime.WateringLong);
        }
        else
        {
            PlayAnimeAsync(CharaAnime.Watering);
        }
        yield return null;
    }

    /// <summary>
    /// Tap reaction while running. Standing still or without an active linear move, the pet simply
    /// tumbles. Mid-move, it flies and then skids along the current heading for the remaining
    /// distance, then gets angry.
    /// </summary>
    protected IEnumerator RunningTapReaction()
    {
        if (animeManager.CurrentAnime != CharaAnime.Run) yield break;
        if (!inMoveLinear)
        {
            PlayAnimeAsync(CharaAnime.Tumble);
            yield return null;
        }
        else
        {
            float remainLength = (1f - moveLinearParsent) * moveLinearLength;
            // With 0.1 or less left there is no room for a slide, so the simpler Tumble is played.
            if (remainLength > 0.1f)
            {
                float airLength = moveLinearSpeed * character.slipAirParam2;
                float slipLength = moveLinearSpeed * character.slipParam1;
                float length = airLength + slipLength;
                float height = character.slipAirParam1;
                // Scales the flight, slide and arc height down so that the whole tumble ends no
                // later than the segment target. Example: air 1 and slip 2 with 1.5 remaining
                // gives d = 0.5.
                float d = length > remainLength ? remainLength / length : 1f;
                airLength *= d;
                slipLength *= d;
                length *= d;
                height *= d;
                Vector3 dp = (moveLinearToPosition - moveLinearFromPosition) / moveLinearLength;
                Vector3 first = GetPosition();
                Vector3 middle = first + dp * airLength;
                Vector3 last = first + dp * length;
                animeManager.Play(CharaAnime.Tumble1);
                Bezier2 bezier = new Bezier2(first, (first + middle) * 0.5f + Character.JumpVector * height, middle);
                // Air time keeps the running speed. slipParam1 is used both as a distance factor
                // and as the slide duration.
                float time = airLength / moveLinearSpeed;
                for (float t = 0;t < time;)
                {
                    t += Time.deltaTime;
                    float a = Mathf.Clamp01(t / time);
                    SetPosition(bezier.GetPointAtTime(a));
                    yield return null;
                }
                SetPosition(middle);
                time = character.slipParam1;
                for (float t = 0;t < time;)
                {
                    t += Time.deltaTime;
                    float a = Mathf.Clamp01(t / time);

                    if (a > 0.5f)
                    {
                        // Past halfway the curve becomes the ease-out -2a²+4a-1. It is continuous
                        // at a = 0.5 and reaches 1 at a = 1.
                        a = (-a - a) * (a - 2) - 1;
                    }
                    SetPosition(Vector3.Lerp(middle, last, a));
                    yield return null;
                }
                SetPosition(last);


                WaitAsync(Random.Range(character.slipMinDownTime, character.slipMaxDownTime), false);
                yield return null;
                PlayAnimeAsync(CharaAnime.Tumble2);
                yield return null;
                // Makes the interrupted _MoveLiner restart its segment from the landing spot,
                // instead of teleporting back onto the old line.
                SetContinueMoved();
            }
            else
            {
                PlayAnimeAsync(CharaAnime.Tumble);
                yield return null;
            }
        }
        PlayAnimeAsync(CharaAnime.Angry);
        yield return null;
    }

    /// <summary>
    /// Tap reaction while walking. Chances come from Param as cumulative percentage bands, in the
    /// order Glad, Tumble, Angry; the remainder is Surprise. A tap while already tumbling is
    /// ignored, and a tap while angry stays angry.
    /// </summary>
    protected IEnumerator WalkTapReaction()
    {
        var currentAnime = animeManager.CurrentAnime;
        CharaAnime nextAnime = CharaAnime.None;
        if (currentAnime == CharaAnime.Tumble) yield break;
        if (currentAnime == CharaAnime.Angry)
        {
            nextAnime = CharaAnime.Angry;
        }
        else
        {
            var per = Random.Range(0, 100);
            if (per < Param.GladInWalkingTap)
            {
                nextAnime = CharaAnime.Glad;
            }
            else if (per < Param.GladInWalkingTap + Param.TumbleInWalkingTap)
            {
                nextAnime = CharaAnime.Tumble;
            }
            else if (per < Param.GladInWalkingTap + Param.TumbleInWalkingTap + Param.AngryInWalkingTap)
            {
                nextAnime = CharaAnime.Angry;
            }
            else
            {
                nextAnime = CharaAnime.Surprise;
            }
        }
        PlayAnimeAsync(nextAnime, true);
        yield return null;
        if (nextAnime == CharaAnime.Tumble)
        {
            if (Random.Range(0, 100) < Param.AngryInTapTumble)
            {
                PlayAnimeAsync(CharaAnime.Angry);
                yield return null;
            }
        }
    }

    protected void TryUseDecoparts()
    {
        if (GameController.GetDiffTime(character.LastUseDecopartsTime) < character.UseDecopartsInterval) return;
        var gets = DecopartsManager.GetUsableDecoparts(character);
        if (gets == null) return;
        ChangeState(gets.state, gets);
    }

    protected void KeepGotoNoNormalize(Vector3 position)
    {
        if (animeManager.CurrentAnime == CharaAnime.Run)
        {
            GotoRunningLinerNoNormalize(position);
        }
        else
        {
            GotoWalkLinerNoNormalize(position);
        }
    }

    protected void Jump(Vector3 target, float height, bool tumble = true, bool normalizePosition = true)
    {
        // Cleared before each jump. JumpTap sets it during the jump to force the tumble landing.
        tapJumping = false;
        RunAsyncAndBlockedResume(_Jump(target, height, tumble, normalizePosition), Character.ROUTINE_TRAITS.IGNORE_Y,
                TapReactionContext.CreateImmediate(JumpTap)
            );
    }

    protected void Jump(Vector3 target)
    {
        Jump(target, character.JumpHeight);
    }

    private void JumpTap()
    {
        tapJumping = true;
    }

    /// <summary>
    /// Jumps along a quadratic arc whose control point is JumpVector*height above the midpoint. The
    /// arc lasts the length of the Jump2 animation. The shadow is moved linearly on the ground and
    /// then returned to its local offset.
    /// </summary>
    private IEnumerator _Jump(Vector3 target, float height, bool tumble = true, bool normalizePosition = true)
    {
        var charaTransform = character.transform;
        if (normalizePosition)
        {
            target = NormalizePosition(target);
        }
        var fromPosition = charaTransform.localPosition;
        var direction = character.GetDirectionByVector(target - fromPosition);

        // A child named "Shadow" must exist, or the following lines fail on null.
        var shadow = character.transform.FindChild("Shadow");
        var shadowLocalPosition = shadow.localPosition;
        var shadowBeginPositon = character.transform.position + shadowLocalPosition;
        var shadowEndPosition = character.transform.position + target - fromPosition + shadow.localPosition;

        Bezier2 bezier = new Bezier2(fromPosition, (fromPosition + target) * 0.5f + Character.JumpVector * height, target);
        character.Direction = direction;
        PlayAnimeAsync(CharaAnime.Jump1, true);
        yield return null;
        character.Direction = direction;
        animeManager.Play(CharaAnime.Jump2);
        var time = animeManager.GetAnimeLength(CharaAnime.Jump2);
        for (float t = 0;t <= time; t += Time.deltaTime)
        {
            var a = Mathf.Clamp01(t / time);
            charaTransform.localPosition = bezier.GetPointAtTime(a);
            shadow.position = Vector3.Lerp(shadowBeginPositon, shadowEndPosition, a);
            yield return null;
        }
        shadow.localPosition = shadowLocalPosition;

        charaTransform.localPosition = target;

        // A random tumble happens only if the caller allowed it. A tap during the jump tumbles
        // regardless.
        tumble &= Random.Range(0, 100) < Param.TumbleAfterJump;

        character.Direction = direction;
        if (!tumble && !tapJumping)
        {
            PlayAnimeAsync(CharaAnime.Jump3, true);
            yield return null;
        }
        else
        {
            PlayAnimeAsync(CharaAnime.Tumble, true);
            yield return null;
            if (tapJumping && Random.Range(0, 100) < Param.AngryAfterTapTumble)
            {
                PlayAnimeAsync(CharaAnime.Angry);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Looks for a walkable spot near the current grid in rings of moveProposed: self and 8
    /// neighbours, then distance-2 straight, knight moves, and corners. It jumps to the nearest hit
    /// in the first ring with any hit. Returns false if nothing is free.
    /// </summary>
    protected bool JumpToSpace()
    {
        var currentPosition = GetPosition();
        int mapId = MapController.Position2NearMapId(currentPosition);
        var basePosition = MapController.GetCoordinateByMapId(mapId);
        int j = 0;
        for (int i = 0;i < groupCount.Length;i++)
        {
            float nearDistance = float.MaxValue;
            Vector3 groupLastPosition = currentPosition;
            // groupCount sums to 25, the length of moveProposed. j runs through the table across
            // all groups and must stay aligned with it.
            var group = groupCount[i];
            for (int n = 0;n < group;n++)
            {
                var p = basePosition + moveProposed[j++];
                if (!MapController.Inside(p)) continue;
                bool up;
                // A candidate counts when any adjacent pair of the four grids around the point
                // lets objects through. The pairs wrap around via the modulo.
                for (int k = 0;k < adjustGrids.Length;k++)
                {
                    MapGridController gridA = MapController.GetGrid(p + adjustGrids[k]);
                    MapGridController gridB = MapController.GetGrid(p + adjustGrids[(k + 1) % adjustGrids.Length]);
                    if (MapController.IsThroughObject(gridA, gridB, out up))
                    {
                        var c = GetPositionByMapId(MapController.GetMapId(p));
                        var distance = (currentPosition - c).sqrMagnitude;
                        if (nearDistance > distance)
                        {
                            nearDistance = distance;
                            groupLastPosition = c;
                        }
                    }
                }
            }

            if (nearDistance == float.MaxValue) continue;
            Jump(groupLastPosition);
            // Cancels any linear move still running, so it does not fight the jump.
            ResetMove();
            return true;
        }
        return false;
    }

    protected void GotoRunning(int grid, bool disableTapReaction = false)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_Goto(grid, character.RunningSpeed, _GetRunningTapReaction(disableTapReaction)));
    }

    protected void GotoWalk(int grid, TapReactionContext tapReaction = null)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_Goto(grid, character.WalkSpeed, tapReaction));
    }

    protected void GotoWalk(ObjectManager obj, Vector2Int[] offsets, TapReactionContext tapReaction = null)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_GotoObject(obj, offsets, character.WalkSpeed), tapReaction);
    }

    protected void GotoWalkLiner(Vector3 target, TapReactionContext tapReaction = null)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_MoveLiner(target, character.WalkSpeed, true), tapReaction);
    }

    protected void GotoRunningLiner(Vector3 target, bool disableTapReaction = false, bool normalizePosition = true)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_MoveLiner(target, character.RunningSpeed, normalizePosition), _GetRunningTapReaction(disableTapReaction));
    }

    protected void GotoWalkLiner(Vector3[] targets, TapReactionContext tapReaction = null)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_MoveLiner(targets, character.WalkSpeed, true), tapReaction);
    }

    protected void GotoRunningLiner(Vector3[] targets, bool disableTapReaction = false, bool normalizePosition = true)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_MoveLiner(targets, character.RunningSpeed, normalizePosition), _GetRunningTapReaction(disableTapReaction));
    }

    protected void GotoWalkLinerNoNormalize(Vector3 target, TapReactionContext tapReaction = null)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_MoveLiner(target, character.WalkSpeed, false), tapReaction);
    }

    protected void GotoRunningLinerNoNormalize(Vector3 target, bool disableTapReaction = false)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_MoveLiner(target, character.RunningSpeed, false), _GetRunningTapReaction(disableTapReaction));
    }

    protected void GotoRunning(ObjectManager obj, Vector2Int[] offsets, bool disableTapReaction = false)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_GotoObject(obj, offsets, character.RunningSpeed), _GetRunningTapReaction(disableTapReaction));
    }

    protected void GotoRunning(ObjectManager obj, Vector3 offset, bool disableTapReaction = false)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_GotoObject(obj, new Vector3[]{offset}, character.RunningSpeed), _GetRunningTapReaction(disableTapReaction));
    }

    protected void GotoRunning(ObjectManager obj, Vector3[] offsets, bool disableTapReaction = false)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_GotoObject(obj, offsets, character.RunningSpeed), _GetRunningTapReaction(disableTapReaction));
    }

    protected void GotoWalk(ObjectManager obj, Vector3[] offsets, TapReactionContext tapReaction = null)
    {
        _ResetMoveState();
        RunAsyncAndBlockedResume(_GotoObject(obj, offsets, character.WalkSpeed), tapReaction);
    }

    private TapReactionContext _GetRunningTapReaction(bool disable)
    {
        return disable ? (TapReactionContext)null : TapReactionContext.CreateRoutine(RunningTapReaction);
    }

    /// <summary>
    /// Walks to a grid along the A* path. If already on that grid, it only slides to the grid's
    /// exact position. The nested routine is pushed before yielding, so this routine resumes after
    /// it finishes.
    /// </summary>
    private IEnumerator _Goto(int targetGrid, float speed, TapReactionContext tapReaction)
    {
        int currentGrid = MapController.Position2NearMapId(GetPosition());
        if (targetGrid == currentGrid)
        {
            Vector3 toPosition = GetPositionByMapId(targetGrid);
            var v = GetPosition();
            if (toPosition != v)
            {
                RunAsyncAndBlockedResume(_MoveLiner(toPosition, speed), tapReaction);
                yield return null;
            }
            yield break;
        }
        CalculatePath(currentGrid, targetGrid);
        CharaAnime anime = _GetMoveAnime(speed);
        // Each step pushes a move or jump and yields until it completes. currentGrid only advances
        // to the grid that was popped.
        while (currentGrid != targetGrid)
        {
            animeManager.PlayLoop(anime);
            Vector3 targetPosition;
            var path = _GetNextMovePosition(out targetPosition);
            _Move(targetPosition, speed, path.jump);
            yield return null;
            currentGrid = path.grid;
        }
    }

    /// <summary>
    /// Follows an object to the nearest in-map world offset around it. It replans whenever the
    /// object moves, and stops when the object is destroyed or ResetMove is called.
    /// </summary>
    private IEnumerator _GotoObject(ObjectManager obj, Vector3[] offsets, float speed)
    {
        ResetObjectMoved();
        while (obj != null)
        {
            Vector3 currentPosition = GetPosition();
            // Offsets are mirrored in place when the object's TurnFlag changed. The caller's array
            // is modified.
            if (IsTurn())
            {
                for (int i = 0; i < offsets.Length; i++)
                {
                    offsets[i].x = -offsets[i].x;
                }
            }
            var objPosition = obj.transform.localPosition;
            Vector3 lastTargetPosition = currentPosition;
            float nearDistance = float.MaxValue;
            foreach (var offset in offsets)
            {
                // Offsets are in world units and are added to the object's local position.
                var p = offset + objPosition;
                if (!MapController.Inside(p)) continue;
                var distance = (currentPosition - p).sqrMagnitude;
                if (nearDistance > distance)
                {
                    nearDistance = distance;
                    lastTargetPosition = p;
                }
            }
            lastTargetPosition = NormalizePosition(lastTargetPosition);
            int currentGrid = MapController.Position2NearMapId(currentPosition);
            int lastTargetGrid = MapController.Position2NearMapId(lastTargetPosition);
            CalculatePath(currentGrid, lastTargetGrid);
            CharaAnime anime = _GetMoveAnime(speed);
            ResetObjectMoved();
            // Leaving this loop because the object moved sends control back to the outer loop,
            // which replans against the new position.
            while(GetPosition() != lastTargetPosition && !IsObjectMoved())
            {
                if (IsObjectDestroyed() || IsResetMoved())  yield break;
                animeManager.PlayLoop(anime);
                currentPosition = GetPosition();
                Vector3 targetPosition;
                int nextGrid;
                bool jump;
                // Once the final point can be reached in a straight line, the remaining path is
                // dropped and the pet heads straight there. MoveOnLastLinear marks this last leg
                // for callers.
                if (PathEmpty() || IsLinearMovable(currentPosition, lastTargetPosition))
                {
                    PathClear();
                    targetPosition = lastTargetPosition;
                    nextGrid = lastTargetGrid;
                    jump = false;
                    MoveOnLastLinear = true;
                }
                else
                {
                    var path = _GetNextMovePosition(out targetPosition);
                    nextGrid = path.grid;
                    jump = path.jump;
                }
                _Move(targetPosition, speed, jump);
                yield return null;
                currentGrid = nextGrid;
            }
            if (GetPosition() == lastTargetPosition && !IsObjectMoved())  yield break;
        }
    }

    private void _Move(Vector3 position, float speed, bool jump)
    {
        if (!jump)
        {
            RunAsyncAndBlockedResume(_MoveLiner(position, speed));
        }
        else
        {
            Jump(position);
        }
    }

    private void _ResetMoveState()
    {
        MoveOnLastLinear = false;
        inMoveLinear = false;
        resetMoved = false;
        continueMoved = false;
    }

    /// <summary>
    /// Grid-offset variant of object following. The closest offset is chosen by Chebyshev distance
    /// in grid cells.
    /// </summary>
    private IEnumerator _GotoObject(ObjectManager obj, Vector2Int[] offsets, float speed)
    {
        ResetObjectMoved();
        while (obj != null)
        {
            if (IsTurn())
            {
                for (int i = 0; i < offsets.Length; i++)
                {
                    offsets[i].x = -offsets[i].x;
                }
            }
            int currentGrid = MapController.Position2NearMapId(GetPosition());
            Vector2Int basePosition = MapController.GetCoordinateByMapId(obj.m_MapId);
            Vector2Int currentPosition = MapController.GetCoordinateByMapId(currentGrid);
            Vector2Int position = currentPosition;
            int nearDistance = int.MaxValue;

            foreach (var offset in offsets)
            {
                var p = basePosition + offset;
                if (!MapController.Inside(p)) continue;
                var d = p - currentPosition;
                var distance = Mathf.Max(Mathf.Abs(d.x), Mathf.Abs(d.y));
                if (nearDistance > distance)
                {
                    nearDistance = distance;
                    position = p;
                }
            }
            // Every offset is outside the map. The pet waits a frame in place and retries, which
            // keeps looping until the object moves or is gone.
            if (nearDistance == int.MaxValue)
            {
                animeManager.PlayLoop(CharaAnime.Wait);
                yield return null;
                continue;
            }

            int targetGrid = MapController.GetMapId(position);
            Vector3 lastPosition = GetPositionByMapId(targetGrid);
            if (GetPosition() == lastPosition)  yield break;
            CalculatePath(currentGrid, targetGrid);
            CharaAnime anime = _GetMoveAnime(speed);
            ResetObjectMoved();
            while (!IsObjectMoved())
            {
                if (IsObjectDestroyed() || IsResetMoved()) yield break;
                animeManager.PlayLoop(anime);
                Vector3 nextPosition;
                var path = _GetNextMovePosition(out nextPosition);
                // True only when the step just taken ends on the target grid.
                MoveOnLastLinear = path.grid == targetGrid;
                _Move(nextPosition, speed, path.jump);
                yield return null;
                if (GetPosition() == lastPosition)  yield break;
            }
        }
    }

    /// <summary>
    /// Speeds above the midpoint between walk and run speed animate as Run, everything else as
    /// Walk.
    /// </summary>
    private CharaAnime _GetMoveAnime(float speed)
    {
        return speed > (character.WalkSpeed + character.RunningSpeed) * 0.5f ? CharaAnime.Run : CharaAnime.Walk;
    }

    private IEnumerator _MoveLiner(Vector3 target, float speed, bool normalizePosition = true)
    {
        return _MoveLiner(new Vector3[] { target }, speed, normalizePosition);
    }

    protected bool IsResetMoved()
    {
        return resetMoved;
    }

    protected void ResetMove()
    {
        resetMoved = true;
    }

    protected void SetContinueMoved()
    {
        continueMoved = true;
    }

    /// <summary>
    /// Walks through targets in order. Position is set by lerp each frame, and the loop snaps
    /// exactly onto each target when it ends. It aborts without snapping if the followed object
    /// moved or was destroyed, or if ResetMove was called.
    /// </summary>
    private IEnumerator _MoveLiner(Vector3[] targets, float speed, bool normalizePosition = true)
    {
        continueMoved = false;
        resetMoved = false;
        var charaTransform = character.transform;
        // moveLinearFrom, To, Length, Parsent and Speed are read by RunningTapReaction to slide
        // the pet along the remaining segment.
        inMoveLinear = true;
        moveLinearParsent = 0f;
        moveLinearSpeed = speed;
        for (int i = 0; i < targets.Length; i++)
        {
            Vector3 target = targets[i];
            bool restart = true;
            while (restart)
            {
                restart = false;
                var fromPosition = charaTransform.localPosition;
                moveLinearFromPosition = fromPosition;
                var move = target - fromPosition;
                var direction = character.GetDirectionByVector(move);
                // The length is measured in 2D. z is only a sort depth derived from y, so it must
                // not stretch the travel time.
                moveLinearLength = ((Vector2)move).magnitude;
                // Near-zero moves skip the timed loop and fall straight through to the snap below.
                // This avoids a division by zero in time.
                if (moveLinearLength > 0.0001f)
                {
                    moveLinearToPosition = target;
                    float time = moveLinearLength / speed;
                    var rtime = 1f / time;
                    float t = 0f;
                    var anime = _GetMoveAnime(speed);
                    while (true)
                    {
                        if (IsObjectMoved() || IsResetMoved() || IsObjectDestroyed())  yield break;
                        // continueMoved is set after a tap slide has displaced the pet. The
                        // segment restarts from the new position towards the same target.
                        if (continueMoved)
                        {
                            continueMoved = false;
                            restart = true;
                            break;
                        }
                        t += Time.deltaTime;
                        // Breaking before setting the position leaves the final placement to the
                        // snap after the loop.
                        if (t >= time) break;
                        character.Direction = direction;
                        animeManager.PlayLoop(anime);
                        var a = Mathf.Clamp01(t * rtime);
                        moveLinearParsent = a;
                        var cur = Vector3.Lerp(fromPosition, target, a);
                        if (normalizePosition)
                        {
                            cur = NormalizePosition(cur);
                        }
                        charaTransform.localPosition = cur;
                        yield return null;
                    }
                }
            }
            // Also reached after a continueMoved restart, so the final position is always exactly
            // the target.
            charaTransform.localPosition = target;
        }
    }

    protected bool IsObjectMoved()
    {
        return moved;
    }

    protected bool IsObjectDestroyed()
    {
        if (!setMoveTargetObject) return false;
        return moveTargetObjectManager == null;
    }

    /// <summary>
    /// moved is cleared only once the target object is settled again. The turn baseline is taken
    /// here, and IsTurn compares against it.
    /// </summary>
    protected void ResetObjectMoved()
    {
        if (!_IsMoving())
        {
            moved = false;
        }

        if (moveTargetObjectManager != null)
        {
            turn = moveTargetObjectManager.TurnFlag;
        }
        _ResetMoveState();
    }

    private bool IsTurn()
    {
        if (moveTargetObjectManager == null) return false;
        return turn != moveTargetObjectManager.TurnFlag;
    }

    private bool _IsMoving()
    {
        if (moveTargetObjectManager == null) return false;
        // The object counts as moving while it is not fixed, or once it is fixed on a different
        // grid than recorded.
        return !moveTargetObjectManager.IsFixed() || moveTargetMapId != moveTargetObjectManager.m_MapId;
    }

    /// <summary>
    /// Registering installs the interrupt that pauses the pet while the object is being moved. Call
    /// UnregisterMoveTarget to remove it, or interrupts accumulate.
    /// </summary>
    protected void RegisterMoveTarget(ObjectManager obj)
    {
        moveTargetObjectManager = obj;
        // obj is dereferenced here, so it must not be null despite the later check.
        moveTargetMapId = obj.m_MapId;
        interruptHandle = RegisterInterrupt(_IsMoving, _WaitFixedObject);
        moved = false;
        if (obj != null)
        {
            setMoveTargetObject = true;
        }
    }

    protected void UnregisterMoveTarget()
    {
        if (interruptHandle != null)
        {
            UnregisterInterrupt(interruptHandle);
            interruptHandle = null;
        }
        moved = false;
        moveTargetObjectManager = null;
        setMoveTargetObject = false;
    }

    /// <summary>
    /// Sets moved, which aborts any follow or linear move. The pet then faces front and idles until
    /// the object is fixed, and the new grid becomes the baseline.
    /// </summary>
    private IEnumerator _WaitFixedObject()
    {
        if (moveTargetObjectManager == null)  yield break;
        moved = true;
        character.SetFront();
        animeManager.PlayLoop(CharaAnime.Wait);
        while (!moveTargetObjectManager.IsFixed())  yield return null;
        moveTargetMapId = moveTargetObjectManager.m_MapId;
    }

    /// <summary>
    /// Clamps to the 0..MapColumn-1 range on both axes.
    /// </summary>
    private static Vector2Int _Position2Corrdinate(Vector2 pos)
    {
        Vector2 p = MapController.WorldPosition2GridPosition(pos);
        int x = Mathf.FloorToInt(p.x);
        int y = Mathf.FloorToInt(p.y);
        int d = MapColumn;
        return new Vector2Int(Mathf.Clamp(x, 0, d - 1), Mathf.Clamp(y, 0, d - 1));
    }

    /// <summary>
    /// Pops the next grid, then skips ahead over following grids while a straight line to them is
    /// clear. This merges grid steps into one longer straight move. A jump grid is returned on its
    /// own, so the jump animation lands exactly on it.
    /// </summary>
    private PATH _GetNextMovePosition(out Vector3 outPosition)
    {
        var currentPosition = GetPosition();
        PATH path = PathPop();
        Vector3 nextPosition = GetPositionByMapId(path.grid);
        if (path.jump)
        {
            outPosition = nextPosition;
            return path;
        }
        while (!PathEmpty())
        {
            var nextPath = PathPeek();
            // path here is the already-popped entry. A non-jump entry never stops the loop at this
            // point, and a jump in nextPath is not checked before merging.
            if (path.jump) break;
            var linearPosition = GetPositionByMapId(nextPath.grid);
            if (!IsLinearMovable(currentPosition, linearPosition)) break;
            nextPosition = linearPosition;
            path = nextPath;
            PathPop();
        }
        outPosition = nextPosition;
        return path;
    }

    /// <summary>
    /// Checks that a straight segment stays walkable. It samples two parallel rails 0.1 apart on
    /// either side of the line, stepping 0.5 at a time. Both ends are pulled in by 0.1 so that the
    /// start and goal grids do not count as blocked.
    /// </summary>
    private static bool IsLinearMovable(Vector2 fromPosition, Vector2 toPosition)
    {
        Vector2 move = toPosition - fromPosition;
        float magnitude = move.magnitude;
        // A zero-length move only needs the point itself to be movable.
        if (magnitude < 0.0001f)
        {
            return IsMovable(fromPosition);
        }
        move /= magnitude;
        var providingPosition = move * 0.1f;
        fromPosition += providingPosition;
        toPosition -= providingPosition;

        var v = new Vector2(-move.y, move.x) * 0.1f;
        var gridA = MapController.GetGrid(toPosition + v);
        var gridB = MapController.GetGrid(toPosition - v);
        // The destination end is checked first, as a pair of rail points.
        if (!MapController.IsThroughObject(gridA, gridB)) return false;
        Vector2[] checker = new Vector2[]
        {
            fromPosition + v,
            fromPosition - v
        };
        MapGridController[] checkerGrid = new MapGridController[checker.Length];
        MapGridController[] prevCheckerGrid = new MapGridController[checker.Length];
        move *= 0.5f;
        while (magnitude > 0.5f)
        {
            magnitude -= 0.5f;
            bool up;
            int hit = 0;
            for (int i = 0; i < checker.Length; i++)
            {
                var grid = MapController.GetGrid(checker[i]);
                checkerGrid[i] = grid;
                checker[i] += move;
                // When both rails are still in the same grids as the previous sample,
                // IsThroughObject is skipped. Each grid pair is tested only once.
                if (checkerGrid[i] == prevCheckerGrid[i])
                {
                    hit++;
                }
                prevCheckerGrid[i] = checkerGrid[i];
            }
            if (hit == checker.Length)
            {
                continue;
            }
            // A crossing that needs to go up, meaning a jump, is treated as not linear-walkable.
            // Such steps must go through the path's jump flag.
            if (!MapController.IsThroughObject(checkerGrid[0], checkerGrid[1], out up) || up)
            {
                return false;
            }
        }
        return true;
    }

    private bool PathEmpty()
    {
        return paths.Count <= pathIndex;
    }

    private void PathClear()
    {
        paths.Clear();
        pathIndex = 0;
    }

    private PATH PathPeek()
    {
        return paths[pathIndex];
    }

    private void PathAdd(PATH path)
    {
        paths.Add(path);
    }

    private PATH PathPop()
    {
        return paths[pathIndex++];
    }

    /// <summary>
    /// True when b lies farther than lastPosition from a, in nearly the same direction. The cosine
    /// must be above 0.99, which is within about 8 degrees.
    /// </summary>
    private bool AvaiableShortCut(int a, Vector2 lastPosition, int b)
    {
        Vector2 aPosition = GetPositionByMapId(a);
        Vector2 bPosition = GetPositionByMapId(b);
        var gridToLast  = lastPosition - aPosition;
        var gridToTarget = bPosition - aPosition;
        var gridToLastMagnitude = gridToLast.magnitude;
        var gridToTargetMagnitude = gridToTarget.magnitude;
        return gridToTargetMagnitude > gridToLastMagnitude && Vector2.Dot(gridToLast, gridToTarget) > 0.99f * gridToLastMagnitude * gridToTargetMagnitude;
    }

    private static NODE _AcquireNode(int mapId, int cost, int corner, int fromDirection)
    {
        var node = nodePool.Acquire();
        node.mapId = mapId;
        node.cost = cost;
        node.corner = corner;
        node.fromDirection = fromDirection;
        node.next = null;
        return node;
    }

    private static void _ReleaseNode(NODE node)
    {
        nodePool.Release(node);
    }

    private static VISITED _AcquireVisited(int cost, int prevId, int corner, bool jump)
    {
        var node = visitedPool.Acquire();
        node.cost = cost;
        node.prevId = prevId;
        node.corner = corner;
        node.jump = jump;
        return node;
    }

    private static void _ReleaseVisited(VISITED visited)
    {
        visitedPool.Release(visited);
    }

    static SortedDictionary<int, NODE> nodes = new SortedDictionary<int, NODE>();
    static Dictionary<int, VISITED> visitedList = new Dictionary<int, VISITED>();
    static ObjectCacheManager<NODE> nodePool = new ObjectCacheManager<NODE>();
    static ObjectCacheManager<VISITED> visitedPool = new ObjectCacheManager<VISITED>();

    protected static readonly int MapColumn = MapController.m_MapColumn;
    protected static readonly int[] DirectionGridIdOffset4 = new int[]
    {
        -MapColumn,
        1,
        MapColumn,
        -1
    };

    /// <summary>
    /// The first four entries match DirectionGridIdOffset4. OppsiteDirectionIndex depends on this
    /// exact order: 0↔2, 1↔3, 4↔6, 5↔7.
    /// </summary>
    protected static readonly int[] DirectionGridIdOffset8 = new int[] {
        -MapColumn,
        1,
        MapColumn,
        -1,
        -MapColumn + 1,
        MapColumn + 1,
        MapColumn - 1,
        -MapColumn - 1
    };

    protected static readonly int[] OppsiteDirectionIndex = new int[] {
        2,
        3,
        0,
        1,
        6,
        7,
        4,
        5
    };

    /// <summary>
    /// Cost of one step per direction, as squared length. For -MapColumn (-30), y = -30/29 = -1 and
    /// x = -30 + 30 = 0, giving 1. For MapColumn+1 (31), y = 1 and x = 1, giving 2. Diagonals
    /// therefore cost 2 and straight steps cost 1.
    /// </summary>
    protected static readonly int[] MoveCostTable = System.Array.ConvertAll(DirectionGridIdOffset8, gridOffset => {
        // Dividing by MapColumn-1 instead of MapColumn makes offsets like MapColumn-1 (29) decode
        // as y = 1, x = -1. Plain division would give y = 0, x = 29.
        int y = gridOffset / (MapColumn - 1);
        int x = gridOffset - y * MapColumn;
        return x * x + y * y;
    });

    /// <summary>
    /// Removes the entry with the smallest key. SortedDictionary enumerates in ascending key order.
    /// Calling it on an empty dictionary would remove the default key.
    /// </summary>
    private static System.Collections.Generic.KeyValuePair<Key, Value> _Dequeue<Key, Value>(SortedDictionary<Key, Value> list)
    {
        var result = new KeyValuePair<Key, Value>();
        foreach (var iter in list)
        {
            result = iter;
            break;
        }
        list.Remove(result.Key);
        return result;
    }

    /// <summary>
    /// Squared Euclidean distance in grid cells. Example: mapIds 0 and 62 with MapColumn 30 are
    /// (0,0) and (2,2), so the cost is 8. Grid ids are assumed to be row-major, with width
    /// MapColumn.
    /// </summary>
    private static int _CalculateHCost(int srcMapId, int dstMapId)
    {
        //グリッドid から　MAP_GRID　用の　x y　に分解する
        int c = MapColumn;
        int x1 = srcMapId % c;
        int y1 = srcMapId / c;
        int x2 = dstMapId % c;
        int y2 = dstMapId / c;

        //コスト計算
        int cost_x = Mathf.Abs(x1 - x2);
        int cost_y = Mathf.Abs(y1 - y2);

        //到着地点に対して距離が近いほどコストが少なくなる
        return cost_x * cost_x + cost_y * cost_y;
    }

    /// <summary>
    /// A* over the 8-neighbour grid. Priority is g plus squared grid distance to the target. The
    /// finished path is reversed so PathPop yields grids from the start outward. It is never empty,
    /// because an unreachable target falls back to a single direct entry.
    /// </summary>
    private void CalculatePath(int currentMapId, int targetMapId)
    {
        int[] gridOffsets = DirectionGridIdOffset8;

        // nodes and visitedList are static and shared by every character. They are emptied at the
        // end of each call, so a second call while one is running would collide on these keys.
        visitedList.Add(currentMapId, _AcquireVisited(0, -1, 0, false));

        // The start is queued at priority 0 with fromDirection -1. The first step from it
        // therefore always counts as a corner.
        nodes.Add(0, _AcquireNode(currentMapId, 0, 0, -1));
        PathClear();

        bool found = false;
        while (!found && nodes.Count > 0)
        {
            // Nodes with equal priority are chained through next under one SortedDictionary key.
            // The do/while loop drains the whole chain before taking the next smallest key.
            NODE node = _Dequeue(nodes).Value;
            do
            {
                int mapId = node.mapId;
                if (mapId == targetMapId)
                {
                    // On reaching the target, the chain is walked back through prevId to the
                    // start. The start grid itself is not added, so the path holds only the grids
                    // still to enter.
                    _ReleaseNode(node);
                    while (mapId != currentMapId)
                    {
                        var visited = visitedList[mapId];
                        PathAdd(new PATH(mapId, visited.jump));
                        mapId = visited.prevId;
                    }
                    found = true;
                    break;
                }
                for (int direction = 0; direction < gridOffsets.Length; direction++)
                {
                    //行き先
                    int destinationGridId = mapId + gridOffsets[direction];
                    bool jump;
                    //移動可能な場所か否かを取得する（敵など移動不可能オブジェクトがあるか否かも取得する）

                    if (!MapController.IsMovable(mapId, destinationGridId, out jump))
                        continue;

                    //最短経路にある場合
                    int cost = node.cost + MoveCostTable[direction];
                    // Corners are counted as a tie-breaker. Between routes of equal cost, the one
                    // with fewer direction changes wins.
                    int corner = node.corner + (node.fromDirection == direction ? 0 : 1);
                    VISITED visited;
                    if (visitedList.TryGetValue(destinationGridId, out visited))
                    {
                        // Keep the existing record when it is cheaper, or equally cheap with fewer
                        // corners. Only strictly better routes overwrite prevId.
                        if (visited.cost < cost || visited.cost == cost && visited.corner < corner) continue;

                        visited.cost = cost;
                        visited.corner = corner;
                        visited.prevId = mapId;
                        visited.jump = jump;
                    }
                    else
                    {
                        visited = _AcquireVisited(cost, mapId, corner, jump);
                        visitedList.Add(destinationGridId, visited);
                    }

                    //優先度キュー登録
                    //fとgの合計値でpriorityの優先度をつける
                    NODE nextNode = _AcquireNode(destinationGridId, cost, corner, direction);
                    int priority = cost + _CalculateHCost(destinationGridId, targetMapId);
                    NODE listedNode;
                    // Duplicate priorities are spliced in right after the listed head rather than
                    // replacing it. The head keeps the dictionary slot.
                    if (nodes.TryGetValue(priority, out listedNode))
                    {
                        nextNode.next = listedNode.next;
                        listedNode.next = nextNode;
                    }
                    else
                    {
                        nodes.Add(priority, nextNode);
                    }
                }
                NODE removeNode = node;
                node = node.next;
                _ReleaseNode(removeNode);
            }
            while (node != null);
        }

        // Whatever is still queued, found or not, goes back to the pools along with every visited
        // record. Both static tables must be empty before the next call.
        foreach (var n in nodes.Values)
        {
            for (var i = n; i != null; )
            {
                var next = i.next;
                _ReleaseNode(i);
                i = next;
            }
        }

        foreach(var visited in visitedList.Values)
        {
            _ReleaseVisited(visited);
        }

        nodes.Clear();
        visitedList.Clear();
        // If no route is found, fall back to heading straight for the target grid. Callers rely on
        // at least one PATH being present.
        if (PathEmpty())
        {
            PathAdd(new PATH(targetMapId, false));
        }
        paths.Reverse();
    }

    private struct PATH
    {
        public int grid;
        public bool jump;
        public PATH(int grid_, bool jump_)
        {
            grid = grid_;
            jump = jump_;
        }
    }

    private class NODE
    {
        public int mapId;
        public int cost;
        public int corner;
        public int fromDirection;
        public NODE next;

        public NODE()
        {
            mapId = -1;
            cost = int.MaxValue;
            corner = int.MaxValue;
            fromDirection = -1;
            next = null;
        }

        public NODE(int mapId, int cost, int corner, int fromDirection)
        {
            this.mapId = mapId;
            this.cost = cost;
            this.corner = corner;
            this.fromDirection = fromDirection;
            next = null;
        }
    }

    private class VISITED
    {
        public int cost;
        public int prevId;
        public int corner;
        public bool jump;

        public VISITED()
        {
            // Half of int.MaxValue so that adding a step cost cannot overflow. Records come from
            // the pool and are overwritten by _AcquireVisited anyway.
            cost = int.MaxValue / 2;
            prevId = -1;
            corner = 0;
        }

        public VISITED(int cost, int prevId, int corner)
        {
            this.cost = cost;
            this.prevId = prevId;
            this.corner = corner;
        }
    }

    protected void PlayAnimeAsync(CharaAnime anime, bool force = false)
    {
        RunAsyncAndBlockedResume(_PlayAnimeAndWait(anime, 1, force));
    }

    protected void PlayAnimeAsync(CharaAnime anime, CharacterAnimeManager.CALLBACK_INFO[] callbacks, bool force = false)
    {
        RunAsyncAndBlockedResume(_PlayAnimeAndWait(anime, 1, callbacks, force));
    }

    protected void PlayAnimeAsync(CharaAnime anime, int callbackFrame, System.Action callback, bool force = false)
    {
        var callbacks = new CharacterAnimeManager.CALLBACK_INFO[] {
            new CharacterAnimeManager.CALLBACK_INFO(callbackFrame, callback),
        };
        RunAsyncAndBlockedResume(_PlayAnimeAndWait(anime, 1, callbacks, force));
    }

    protected void PlayAnimeAsync(CharaAnime anime, int repeat, bool force = false)
    {
        RunAsyncAndBlockedResume(_PlayAnimeAndWait(anime, repeat, force));
    }

    /// <summary>
    /// If Play refuses the animation, this returns at once instead of waiting.
    /// </summary>
    private IEnumerator _PlayAnimeAndWait(CharaAnime anime, int repeat, bool force)
    {
        bool completed = false;
        System.Action onCompleted =() => completed = true;
        if (animeManager.Play(anime, repeat, onCompleted, force))
        {
            while (!completed)  yield return null;
        }
    }

    private IEnumerator _PlayAnimeAndWait(CharaAnime anime, int repeat, CharacterAnimeManager.CALLBACK_INFO[] infos, bool force)
    {
        bool completed = false;
        System.Action onCompleted = () => completed = true;
        if (animeManager.PlayWithCallbacks(anime, onCompleted, infos, force))
        {
            while (!completed)  yield return null;
        }
    }

    public static Vector3 GetPositionByMapId(int mapId)
    {
        // Grid positions carry a fixed x offset of -2 before depth normalisation.
        Vector3 position = MapController.GetPositionByMapID(mapId) + new Vector3(-2, 0, 0);
        return NormalizePosition(position);
    }

    public static Vector3 NormalizePosition(Vector3 p)
    {
        // Depth follows y, so pets lower on screen draw in front. The small negative offset breaks
        // ties with objects at the same y.
        p.z = p.y + NORMALIZE_POSITION_REVISION;
        return p;
    }

    public void SetNormalizePosition()
    {
        SetPosition(NormalizePosition(GetPosition()));
    }

    public static Vector3 NormalizePosition(float x, float y)
    {
        return new Vector3(x, y, y + NORMALIZE_POSITION_REVISION);
    }

    /// <summary>
    /// A point is movable if any of its adjust grids passes on its own, or any pair of them passes
    /// together. -1 marks an off-map grid, which is passed as null in pairs.
    /// </summary>
    public static bool IsMovable(Vector3 p)
    {
        var adjustGrid = MapController.GetAdjustGrid(p);
        var gridMap = MapController.m_MapGrid;
        for (int i = 0;i < adjustGrid.Length; i++)
        {
            var gridId = adjustGrid[i];
            if (gridId == -1) continue;
            if (MapController.IsThroughObject(gridMap[gridId])) return true;
        }
        for (int i = 0; i < adjustGrid.Length - 1; i++)
        {
            for (int j = i + 1; j < adjustGrid.Length; j++)
            {
                var gridA = adjustGrid[i] != -1 ? gridMap[adjustGrid[i]] : null;
                var gridB = adjustGrid[j] != -1 ? gridMap[adjustGrid[j]] : null;
                if (MapController.IsThroughObject(gridA, gridB))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsMovable()
    {
        return IsMovable(GetPosition());
    }

    public bool IsNotMovable()
    {
        return !IsMovable();
    }

    protected IEnumerator GladOrFarmCare()
    {
        character.SetFront();
        // The pet rejoices when the roll exceeds WipeAfterDestroy, and does FarmCare otherwise.
        // Random.Range(2, 3) with ints always gives 2.
        if (Random.Range(0, 100) > Param.WipeAfterDestroy)
        {
            PlayAnimeAsync(CharaAnime.Wait, false);
            yield return null;
            PlayAnimeAsync(CharaAnime.Glad, Random.Range(2, 3));
            yield return null;
        }
        else
        {
            PlayAnimeAsync(CharaAnime.FarmCare, false);
            yield return null;
        }
    }

    protected void QuitCurrentState()
    {
        if (RequestingAbort())
        {
            Exit();
        }
        else
        {
            // Without an abort request, the pet returns to walking after exiting.
            Exit();
            character.ChangeState(CharacterState.Walk);
        }
    }

    protected void PlaySleepingAnimeWithRequestingAbort(float time, SleepAbortConditionDelegate abortCondition = null)
    {
        RunAsyncAndBlockedResume(_PlaySleepingAnimeWithRequestingAbort(time, abortCondition));
    }

    private IEnumerator _PlaySleepingAnimeWithRequestingAbort(float time, SleepAbortConditionDelegate abortCondition)
    {
        animeManager.PlayLoop(CharaAnime.Sleeping);
        while (time > 0 && !RequestingAbort() && (abortCondition == null || !abortCondition()))
        {
            time -= Time.deltaTime;
            yield return null;
        }
    }

    protected IEnumerator JumpToSpaceRoutine()
    {
        if (JumpToSpace())
        {
            yield return null;
        }
        else
        {
            // With no free spot nearby, the pet is placed at the shop position instead.
            SetPosition(CatController.GetShopPosition());
            yield return null;
        }

    }

    private static readonly Vector3[] sleepAreaOffset = new Vector3[]
    {
        new Vector3(0f, 0.5f),
        new Vector3(-0.5f,0f),
        new Vector3(0.5f, 0f)
    };

    /// <summary>
    /// Sleeping is refused if any grid under the sleep area holds a toy box or bed, or blocks
    /// passage. Off-map grids are ignored.
    /// </summary>
    public bool DoesPossiableSleep()
    {
        foreach(var gridId in MapController.GetUniqueGrid(GetPosition(), sleepAreaOffset))
        {
            if (gridId < 0) continue;
            var grid = MapController.m_MapGrid[gridId];
            if (grid.m_ObjectType == (int)ObjectType.ToyBox || (grid.m_ObjectType == (int)ObjectType.Bed)) return false;
            if (!MapController.IsThroughObject(grid)) return false;
        }
        return true;
    }

    protected void ResetUseDecoparsTime()
    {
        // Resetting to 0 makes the interval check in TryUseDecoparts pass at the next attempt,
        // given a current time at least UseDecopartsInterval.
        character.LastUseDecopartsTime = 0;
    }

    public bool IsAdjusted(Vector2 p)
    {
        // The pet counts as in place within 0.05 units in 2D.
        return ((Vector2)GetPosition() - p).sqrMagnitude < 0.05f * 0.05f;
    }
};
