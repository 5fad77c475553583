/*
 * Update moves one mole through four states, advancing m_DeltaTime, the clock that _SetState
 * resets on every change. START fades the sprite in and raises it, WAIT counts toward m_StayTime,
 * TOUCH plays the jump that TouchAnimal starts, and END fades and lowers it and then starts the
 * destroy coroutine. A small mole lowers AnimalController's mole count only on its first tap; a
 * big one lowers it when its fade-out ends. OnDestroy frees the map cell.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A mole peeking out of an empty cell (m_MapId). A tap makes it jump and gives experience; a
/// small mole then goes back down, a big one takes taps for m_BigMoleLimit seconds. Untouched, it
/// goes down after m_StayTime.
/// </summary>
public class MoleAnimationManager : MonoBehaviour
{
    enum AnimState
    {
        START,
        WAIT,
        TOUCH,
        END,
    }

    public int m_MapId;
    public exSprite m_MoleSprite;
    public bool m_IsBigAnimal;
    public TextMeshHelper m_Counter;
    public float m_StayTime = 10f;
    public float m_BigMoleLimit = 5f;

    AnimState m_AnimState = AnimState.START;
    /// <summary>
    /// Seconds since the last state change; each state's animation is timed from it.
    /// </summary>
    float m_DeltaTime;
    /// <summary>
    /// Never reset, so time in WAIT adds up across visits while time in TOUCH does not count.
    /// </summary>
    float m_WaitTime;
    /// <summary>
    /// Counts only after the first tap and stops in END. Once it passes m_BigMoleLimit, further
    /// taps are ignored.
    /// </summary>
    float m_BigMoleTimer;
    int m_TouchCount;
    bool m_IsTouched;
    bool m_IsEnded;
    /// <summary>
    /// Sprite position taken at Start; every state places the sprite relative to it.
    /// </summary>
    Vector3 m_RestPosition;

    void Start()
    {
        m_RestPosition = m_MoleSprite.transform.localPosition;
        m_MoleSprite.color = Color.clear;
        if (m_Counter != null)
        {
            m_Counter.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (m_IsBigAnimal && m_IsTouched && m_AnimState != AnimState.END)
        {
            m_BigMoleTimer += Time.deltaTime;
        }
        m_DeltaTime += Time.deltaTime;
        switch (m_AnimState)
        {
            case AnimState.START:
                // Rises out of the hole over half a second while fading in.
                float a = Mathf.Clamp01(m_DeltaTime * 2f);
                m_MoleSprite.color = Color.Lerp(Color.clear, Color.white, a);
                // a runs from 0 to 1, so the drop goes from 0.5 to 0. At 0.25 s, a is 0.5 and the
                // sprite is 0.25 below rest.
                m_MoleSprite.transform.localPosition = m_RestPosition + new Vector3(0f, a - 1f, 0f) * 0.5f;
                if (a >= 1f)
                {
                    _SetState(AnimState.WAIT);
                }
                break;
            case AnimState.WAIT:
                m_WaitTime += Time.deltaTime;
                if (m_WaitTime >= m_StayTime)
                {
                    _SetState(AnimState.END);
                }
                break;
            case AnimState.TOUCH:
                // Up 1.5 units in 0.1 s, back down by 0.3 s.
                float h = m_DeltaTime <= 0.1f ? m_DeltaTime * 10f : Mathf.Clamp01(1f - (m_DeltaTime - 0.1f) * 5f);
                m_MoleSprite.transform.localPosition = m_RestPosition + new Vector3(0f, h * 1.5f, 0f);
                // The mole rests from 0.3 s to 1 s before the next state is chosen.
                if (m_DeltaTime >= 1f)
                {
                    // With a limit of 5, a first tap at 0 s leaves the timer near 1 when the jump
                    // ends, so the mole stays up for more taps.
                    bool stay = m_IsBigAnimal && m_BigMoleTimer <= m_BigMoleLimit;
                    _SetState(stay ? AnimState.WAIT : AnimState.END);
                }
                break;
            case AnimState.END:
                float b = Mathf.Clamp01(m_DeltaTime * 2f);
                m_MoleSprite.color = Color.Lerp(Color.white, Color.clear, b);
                m_MoleSprite.transform.localPosition = m_RestPosition - new Vector3(0f, b, 0f) * 0.5f;
                // b stays 1 on every later frame, so m_IsEnded keeps the count change and the
                // coroutine to a single run.
                if (b >= 1f && !m_IsEnded)
                {
                    m_IsEnded = true;
                    if (m_IsBigAnimal)
                    {
                        AnimalController.sInstance.DecrementMoleCount();
                    }
                    StartCoroutine(_WaitDestroy());
                }
                break;
        }
    }

    void _SetState(AnimState state)
    {
        m_AnimState = state;
        m_DeltaTime = 0f;
    }

    public void TouchAnimal()
    {
        // Taps while rising or fading out are ignored. A tap during TOUCH restarts the jump.
        if (m_AnimState == AnimState.END || m_AnimState == AnimState.START)
        {
            return;
        }
        if (m_IsBigAnimal)
        {
            if (m_BigMoleTimer > m_BigMoleLimit)
            {
                return;
            }
            m_TouchCount++;
            // m_Counter is null-checked only in Start, so a big mole must have one set.
            m_Counter.SetText(m_TouchCount.ToString());
            m_Counter.gameObject.SetActive(true);
        }
        else
        {
            // A small mole rewards only its first touch.
            if (m_IsTouched)
            {
                return;
            }
            AnimalController.sInstance.DecrementMoleCount();
        }
        m_IsTouched = true;
        // Every accepted tap, big or small, gives a star and plays the sound.
        GameController.CreateExpStar(gameObject, ItemList.WHEAT);
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.BarnEnter2, -1);
        _SetState(AnimState.TOUCH);
    }

    /// <summary>
    /// Waits for the experience stars to finish, at most 5 s, then goes.
    /// </summary>
    IEnumerator _WaitDestroy()
    {
        // Polls once a frame and stops after 5 s, or as soon as no child named ExpStar(Clone) is
        // left.
        for (float t = 0f; t < 5f && transform.FindChild("ExpStar(Clone)") != null; t += Time.deltaTime)
        {
            yield return null;
        }
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Skipped when no AnimalController instance exists.
        if (AnimalController.sInstance != null)
        {
            AnimalController.sInstance.DeleteMoleMapId(m_MapId);
        }
    }
}
