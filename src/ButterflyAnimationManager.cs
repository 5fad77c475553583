using UnityEngine;

/// <summary>
/// Moves a butterfly in random hops, tilting toward each hop and flapping its wings; RETURN and END
/// do nothing.
/// </summary>
public class ButterflyAnimationManager : MonoBehaviour
{
    // 移動の状態
    public enum AnimState
    {
        NONE = -1,
        MOVE,
        RETURN,
        END,
    }

    public Transform m_Batterfly;
    public exSprite m_WingRightSprite;
    public exSprite m_WingLeftSprite;
    private ButterflyAnimationManager.AnimState m_AnimState;
    private float m_DefaultAnimDeltaTime;
    private bool m_DefaultAnimSwitchFlag;
    private float m_MoveDeltaTime;
    private Vector3 m_MoveStartPos;
    private Vector3 m_MoveEndPos;
    private float m_MoveStartDeg;
    private float m_MoveEndDeg;
    private float m_WingSpeed = 0.25f;

	// Use this for initialization
	void Start () {
        // 蝶の羽根に色ランダム
        Color color = new Color(Random.value, Random.value, Random.value, 1F);
        m_WingRightSprite.color = color;
        m_WingLeftSprite.color = color;

        // 初期化
        m_AnimState = ButterflyAnimationManager.AnimState.MOVE;
        m_MoveStartPos = transform.localPosition;
        m_MoveEndPos = new Vector3(m_MoveStartPos.x + Random.Range(-5.0f, 5.0f),
                                 m_MoveStartPos.y + Random.Range(-5.0f, 5.0f),
                                 m_MoveStartPos.z);
        m_MoveStartDeg = 0;
        // Tilt is the hop angle divided by 10, so a hop straight up tilts 9 degrees.
        m_MoveEndDeg = Mathf.Atan2((m_MoveEndPos.y - m_MoveStartPos.y), (m_MoveEndPos.x - m_MoveStartPos.x)) * Mathf.Rad2Deg / 10;
    }
	
	// Update is called once per frame
	void Update () {
        switch (m_AnimState)
        {
            case ButterflyAnimationManager.AnimState.MOVE:
                MoveAnimation();
                break;
            case ButterflyAnimationManager.AnimState.RETURN:
                ReturnAnimation();
                break;
            case ButterflyAnimationManager.AnimState.END:
                EndAnimation();
                break;
            default:
                break;
        }

        DefaultAnimation();
	}

    private void DefaultAnimation()
    {
        // 蝶の羽アニメ
        m_DefaultAnimDeltaTime += (m_DefaultAnimSwitchFlag ? -m_WingSpeed : m_WingSpeed);
        // Tilt moves with the hop progress, so it reaches its new angle as the hop ends.
        m_Batterfly.transform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, m_MoveStartDeg)
                                                            , new Vector3(0, 0, m_MoveEndDeg)
                                                            , m_MoveDeltaTime);
        // Wing x scale swings between full and half width; the right wing is mirrored with a
        // negative x.
        m_WingRightSprite.scale = Vector2.Lerp(new Vector2(-0.005f, 0.005f), new Vector2(-0.0025f, 0.005f), m_DefaultAnimDeltaTime);
        m_WingLeftSprite.scale = Vector2.Lerp(new Vector2(0.005f, 0.005f), new Vector2(0.0025f, 0.005f), m_DefaultAnimDeltaTime);

        if (!m_DefaultAnimSwitchFlag && m_DefaultAnimDeltaTime >= 1)
        {
            m_DefaultAnimSwitchFlag = true;
        }
        else if (m_DefaultAnimSwitchFlag && m_DefaultAnimDeltaTime <= 0)
        {
            m_DefaultAnimSwitchFlag = false;
        }
    }

    private void MoveAnimation()
    {
        // 0.05 per frame, so each hop takes 20 frames.
        m_MoveDeltaTime += 0.05f;
        // Slerp treats positions as vectors from the origin, so the path arcs around it rather
        // than going straight.
        transform.localPosition = Vector3.Slerp(m_MoveStartPos, m_MoveEndPos, m_MoveDeltaTime);

        if (m_MoveDeltaTime >= 1f)
        {
            m_MoveDeltaTime = 0;
            m_MoveStartPos = m_MoveEndPos;
            // Later hops are smaller than the first: ±3 in x and ±1 in y against ±5 on both.
            m_MoveEndPos = new Vector3(m_MoveStartPos.x + Random.Range(-3.0f, 3.0f),
                                       m_MoveStartPos.y + Random.Range(-1.0f, 1.0f),
                                       m_MoveStartPos.z);
            m_MoveStartDeg = m_MoveEndDeg;
            m_MoveEndDeg = Mathf.Atan2((m_MoveEndPos.y - m_MoveStartPos.y), (m_MoveEndPos.x - m_MoveStartPos.x)) * Mathf.Rad2Deg / 10;
        }
    }

    private void ReturnAnimation()
    {

    }

    private void EndAnimation()
    {

    }

}
