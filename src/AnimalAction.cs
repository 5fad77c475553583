using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base behaviour for farm animals: a hungry state that loops an animation, a walk state that
/// alternates waiting and moving between points, and a one-shot jump that overrides both.
/// </summary>
public class AnimalAction : MonoBehaviour
{
	/// <summary>
	/// スプライト
	/// </summary>
	protected exSprite sprite;

	/// <summary>
	/// スプライトアニメーション
	/// </summary>
	protected exSpriteAnimation spriteAnimation;

	/// <summary>
	/// アニマルマネージャー
	/// </summary>
	protected AnimalManager animalManager;

	/// <summary>
	/// スプライト名小文字
	/// </summary>
	protected string lowerName;

	/// <summary>
	/// ドメスティックアニマルマネージャー
	/// </summary>
	protected DomesticAnimalManager domesticAnimalManage;

    /// <summary>
    /// 情報
    /// </summary>
	[SerializeField]
	private float walkSpeed = 2f;
    [SerializeField]
    private float waitActionFreq = 2f;
    /// <summary>
    /// Full jump length in seconds, a third by default; half goes up and half comes down.
    /// </summary>
    [SerializeField]
    private float JumpTime = (1f / 3f) * 1f;


    /// <summary>
    /// 行動の状態
    /// </summary>
    private enum State
    {
        None,
        Hungry,
        Walk,
    }

    //行動の状態
    private State beforeState;

    /// <summary>
    /// 移動情報
    /// </summary>
    private float jumpTimeCount = -1;
    private Vector3 jumpStartPosition = Vector3.zero;
    private Vector3 jumpTopPosition = Vector3.zero;
    private int movePointIndex = -1;
    /// <summary>
    /// Starts at MaxValue so no wait countdown fires before StartWalk sets a real value.
    /// </summary>
    private float waitTimeCountdown = float.MaxValue;
    /// <summary>
    /// -1 means no wait cycle is running; UpdateWalk then rolls a new count.
    /// </summary>
    private int waitCount = -1;
    private Vector3 fromPosition;
    private Vector3 toPosition;
    private float moveTime;
    private float moveTimeCount;


    protected virtual void Awake()
    {
        sprite = GetComponent<exSprite>();
        spriteAnimation = GetComponent<exSpriteAnimation>();
        animalManager = GetComponent<AnimalManager>();

        // Animation clips are looked up as the lower-case object name plus a suffix such as
        // "_walk", so object and clip names must match.
        lowerName = gameObject.transform.name.ToLower();

        //動物達の親を設定
        domesticAnimalManage = animalManager.m_Parent.GetComponent<DomesticAnimalManager>();

        //位置を正規化
        transform.localPosition = NormalizePosition(transform.localPosition);
    }

    //animalManagerのGetの状態を、このスクリプトの状態に変換
    private static State ConvertState(AnimalManager.AnimalState state)
    {
        switch (state)
        {
            case AnimalManager.AnimalState.NONE:
                // NONE and FINISH both show the hungry animation, GROWING walks, and any other
                // state does nothing.
                return State.Hungry;

            case AnimalManager.AnimalState.FINISH:
                return State.Hungry;

            case AnimalManager.AnimalState.GROWING:
                return State.Walk;

            default:
                return State.None;
        }
    }

    public void Jump()
    {
        // Jump peak: 1 unit up, with z moved by -y/√3 (1 × -0.577).
        Vector3 jump = new Vector3(0f, 1f, -0.57735056f);

        if (spriteAnimation != null)
        {
            spriteAnimation.Play(lowerName + "_walk");
        }

        jumpTimeCount = 0f;
        jumpStartPosition = transform.localPosition;
        jumpTopPosition = jumpStartPosition + jump;
    }

    private void UpdateJump()
    {
        jumpTimeCount += Time.deltaTime;

        // With JumpTime 1/3, at 0.1s value is 0.3, doubled to 0.6 of the way up; at 0.25s value is
        // 0.75, giving 0.5 of the way down.
        float value = Mathf.Clamp01(jumpTimeCount / JumpTime);

        if (value < 0.5f)
        {
            value = value + value;
            transform.localPosition = Vector3.Lerp(jumpStartPosition, jumpTopPosition, value);
        }
        else
        {
            value = value + value - 1f;
            transform.localPosition = Vector3.Lerp(jumpTopPosition, jumpStartPosition, value);
        }

        if (jumpTimeCount >= JumpTime)
        {
            // Snaps back to the exact start so float drift from the last frame does not build up
            // over many jumps.
            transform.localPosition = jumpStartPosition;
            jumpTimeCount = -1;
        }
    }

    private void _Start(State state)
    {
        switch (state)
        {
            case State.Hungry:
                StartHungry();
                break;
            case State.Walk:
                StartWalk();
                break;
        }
    }

    private void _Update(State state)
    {
        switch (state)
        {
            case State.Hungry:
                UpdateHungry();
                break;
            case State.Walk:
                UpdateWalk();
                break;
        }
    }

    private void _End(State state)
    {
        switch (state)
        {
            case State.Hungry:
                EndHungry();
                break;
            case State.Walk:
                EndWalk();
                break;
        }
    }

    private void Update()
    {
        // While jumping, state changes are put off; they are picked up on the first frame after
        // the jump ends.
        if (jumpTimeCount >= 0)
        {
            UpdateJump();
            return;
        }

        State state = ConvertState(animalManager.m_State);

        if (beforeState != state)
        {
            // End runs before Start, so EndWalk frees the old move point before a new state claims
            // anything.
            _End(beforeState);

            _Start(state);

            beforeState = state;
        }

        _Update(state);
    }

    /// <summary>
    /// Runs the start step for the current state without updating beforeState, so Update may run
    /// Start again on the next state change.
    /// </summary>
    public void SetStart()
    {
        _Start(ConvertState(animalManager.m_State));
    }

    /// <summary>
    /// おなかすいたら開始
    /// </summary>
    protected virtual void StartHungry()
    {
        if (spriteAnimation != null)
        {
            spriteAnimation.Play(lowerName + "_hungry");
        }
    }

    /// <summary>
    /// おなかすいたら終了
    /// </summary>
    protected virtual void EndHungry()
    {

    }

    /// <summary>
    /// おなかすいたら更新
    /// </summary>
    protected virtual void UpdateHungry()
    {
        if (spriteAnimation == null)
        {
            return;
        }

        string animaName = lowerName + "_hungry";

        if (!spriteAnimation.IsPlaying(animaName))
        {
            spriteAnimation.Play(animaName);
        }
    }


    /// <summary>
    /// 歩き開始
    /// </summary>
    protected virtual void StartWalk()
    {
        //最初の移動時間を開始
        waitTimeCountdown = UnityEngine.Random.value * waitActionFreq;

        waitCount = -1;


        //移動先地点を設定
        _SetNextMovePoint();
    }

    /// <summary>
    /// 歩き終了
    /// </summary>
    protected virtual void EndWalk()
    {
        //移動地点の解除
        domesticAnimalManage.ResetMovePoint(movePointIndex);
    }

    /// <summary>
    /// 次の移動地点を設定する
    /// </summary>
    protected void _SetNextMovePoint()
    {
        //アニメ再生
        string animaName = lowerName + "_walk";

        if (!spriteAnimation.IsPlaying(animaName))
        {
            spriteAnimation.Play(animaName);
        }

        //目標地点を受け取る
        KeyValuePair<Vector3, int> res = domesticAnimalManage.GetMovePoint(movePointIndex);


        //移動する位置を設定
        fromPosition = NormalizePosition(transform.localPosition);
        toPosition = NormalizePosition(res.Key);
        movePointIndex = res.Value;

        //移動開始時間を取得
        moveTime = (toPosition - fromPosition).magnitude / ((UnityEngine.Random.Range(0.9f, 1.1f) * walkSpeed));
        moveTimeCount = 0f;
    }

    /// <summary>
    /// 歩き更新
    /// </summary>
    protected virtual void UpdateWalk()
    {
        //残り歩く時間を更新
        var deltaTime = Time.deltaTime;

        //歩く時間を開始
        waitTimeCountdown -= deltaTime;


        //歩くか待つか
        if (waitTimeCountdown <= 0)
        {
            if (waitCount < 0)
            {
                // Random.Range with ints leaves out the top value, so this gives 2 to 4 wait
                // loops.
                waitCount = UnityEngine.Random.Range(2, 5);
            }

            if (waitCount > 0)
            {
                //待機期間

                string anim = lowerName + "_wait";
                // Returns while a wait clip plays, so waitCount drops once per whole loop, not
                // once per frame.
                if (spriteAnimation.IsPlaying(anim))
                    return;

                waitCount--;

                spriteAnimation.Play(anim);
                return;
            }
            else
            {

                //移動

                //次の移動時間を設定
                waitTimeCountdown = UnityEngine.Random.Range(0.8f, 1.2f) * waitActionFreq;
                // Moves waitCount from 0 to -1 so the next wait period rolls a fresh count.
                waitCount--;

                //歩きアニメ
                spriteAnimation.Play(lowerName + "_walk");
            }

        }


        //歩く地点は決定したか
        {
            //指定時間歩く
            moveTimeCount += deltaTime;

            //今の時間から現在地を求める
            float value = Mathf.Clamp01(moveTimeCount / moveTime);

            //移動
            transform.localPosition = Vector3.Lerp(fromPosition, toPosition, value);

            //移動方向で向きを変更
            _SetSpriteDirection(fromPosition.x < toPosition.x);


            // Hurries the next wait on arrival; the remaining value may still be positive.
            if (moveTimeCount >= moveTime)
            {
                //歩く時間がなくなったら即待機できるように設定
                waitTimeCountdown -= 2f;

                //目的地に到着

                //現在地から目標地点を取得
                _SetNextMovePoint();

            }
        }
    }

    /// <summary>
    /// スプライトの向きを変更
    /// </summary>
    /// <param name="right"></param>
    private void _SetSpriteDirection(bool right)
    {
        Vector2 scale = sprite.scale;

        // Positive x scale when heading right and negative when heading left, keeping the size
        // unchanged.
        scale.x = right ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);

        sprite.scale = scale;
    }

    /// <summary>
    /// 座標を正規化
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    private static Vector3 NormalizePosition(Vector3 p)
    {
        //カメラの高さで割ると2D画面の座標になる
        p.z = p.y / 750f;


        return p;
    }
}
