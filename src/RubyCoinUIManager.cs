using UnityEngine;

/// <summary>
/// Slides the ruby and coin counters 270 units along x. The inspector position counts as "closed",
/// and the panel starts shifted left.
/// </summary>
public class RubyCoinUIManager : MonoBehaviour
{
    public Transform m_RubyObj;
    public Transform m_CoinObj;
    private enum UIParam
    {
        NONE = -1,
        OPEN,
        WAIT,
        CLOSE,
    }
    /// <summary>
    /// The cycle is WAIT, then CLOSE to NONE, then OPEN to WAIT. Lerp clamps t, so a negative t
    /// holds a counter at its start point.
    /// </summary>
    private UIParam m_UIParam = UIParam.NONE;
    private Vector3 m_ClosedRubyObjPos;
    private Vector3 m_ClosedCoinObjPos;

    private float m_OpenDeltatime = 0.0f;
    private float m_CloseDeltaTime = 0.0f;

    private void Start()
    {
        m_ClosedRubyObjPos = m_RubyObj.localPosition;
        m_ClosedCoinObjPos = m_CoinObj.localPosition;

        // Starts in the shifted, open position, which matches the WAIT state set below.
        m_RubyObj.localPosition = new Vector3(m_ClosedRubyObjPos.x - 270.0f, m_ClosedRubyObjPos.y, m_ClosedRubyObjPos.z);
        m_CoinObj.localPosition = new Vector3(m_ClosedCoinObjPos.x - 270.0f, m_ClosedCoinObjPos.y, m_ClosedCoinObjPos.z);

        m_UIParam = UIParam.WAIT;
    }

    private void Update()
    {
        switch (m_UIParam)
        {
            case UIParam.OPEN:
                OpenAnimation();
                break;
            case UIParam.WAIT:
                break;
            case UIParam.CLOSE:
                CloseAnimation();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each call toggles the panel: from OPEN or WAIT it closes, and from NONE or CLOSE it opens.
    /// Interrupting a motion does not reset its timer.
    /// </summary>
    public void SwitchParam()
    {
        switch (m_UIParam)
        {
            case UIParam.OPEN:
            case UIParam.WAIT:
                m_UIParam = UIParam.CLOSE;
                break;
            default:
                m_UIParam = UIParam.OPEN;
                break;
        }
    }

    /// <summary>
    /// 開くモーション(仮置き)
    /// </summary>
    private void OpenAnimation()
    {
        // The step is per frame, not per second, so the motion's length depends on frame rate: 8
        // frames to reach 1.5. The coin counter lags half the span behind the ruby, so it moves
        // only once t passes 0.5.
        m_OpenDeltatime += 0.2f;
        m_RubyObj.localPosition = Vector3.Lerp(m_ClosedRubyObjPos, new Vector3(m_ClosedRubyObjPos.x - 270.0f, m_ClosedRubyObjPos.y, m_ClosedRubyObjPos.z), m_OpenDeltatime);
        m_CoinObj.localPosition = Vector3.Lerp(m_ClosedCoinObjPos, new Vector3(m_ClosedCoinObjPos.x - 270.0f, m_ClosedCoinObjPos.y, m_ClosedCoinObjPos.z), m_OpenDeltatime - 0.5f);

        if (m_OpenDeltatime >= 1.5f)
        {
            m_UIParam = UIParam.WAIT;
            m_OpenDeltatime = 0.0f;
        }
    }

    /// <summary>
    /// 閉じるモーション(仮置き)
    /// </summary>
    private void CloseAnimation()
    {
        // This mirrors OpenAnimation, moving back to the inspector position with the same
        // half-span lag for the coin counter.
        m_CloseDeltaTime += 0.2f;
        m_RubyObj.localPosition = Vector3.Lerp(new Vector3(m_ClosedRubyObjPos.x - 270.0f, m_ClosedRubyObjPos.y, m_ClosedRubyObjPos.z), m_ClosedRubyObjPos, m_CloseDeltaTime);
        m_CoinObj.localPosition = Vector3.Lerp(new Vector3(m_ClosedCoinObjPos.x - 270.0f, m_ClosedCoinObjPos.y, m_ClosedCoinObjPos.z), m_ClosedCoinObjPos, m_CloseDeltaTime - 0.5f);

        if (m_CloseDeltaTime >= 1.5f)
        {
            m_UIParam = UIParam.NONE;
            m_CloseDeltaTime = 0.0f;
        }
    }

}
