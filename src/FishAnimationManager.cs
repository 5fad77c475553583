using System.Collections;
using UnityEngine;

/// <summary>
/// A fish swimming along a path from FishAnimalController, fading in at the start and out at the
/// end. A tap makes it leap and gives experience; a small fish then leaves, a big one takes taps
/// for m_BigFishLimit seconds.
/// </summary>
public class FishAnimationManager : MonoBehaviour
{
    public exSprite m_FishSprite;
    public bool m_IsBigAnimal;
    public TextMeshHelper m_Counter;
    public float m_Speed = 1.5f;
    public float m_MoveLength = 20f;
    public float m_BigFishLimit = 5f;

    Vector3[] m_Path;
    int m_PathIndex;
    float m_Alpha;
    float m_JumpTime = -1f;
    float m_BigFishTimer;
    int m_TouchCount;
    bool m_IsTouched;
    bool m_IsLeaving;
    bool m_IsEnded;
    Vector3 m_RestPosition;

    public void Setup(FishAnimalController controller)
    {
        m_Path = controller.GetPath(m_MoveLength);
    }

    void Start()
    {
        m_RestPosition = m_FishSprite.transform.localPosition;
        m_FishSprite.color = Color.clear;
        if (m_Counter != null)
        {
            m_Counter.gameObject.SetActive(false);
        }
        transform.position = _PathPoint(0);
    }

    Vector3 _PathPoint(int i)
    {
        return m_Path[i] + new Vector3(0f, 0f, FishAnimalController.anchorOffsetZ);
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (m_IsBigAnimal && m_IsTouched)
        {
            m_BigFishTimer += dt;
        }
        // Swims point to point, facing the way it goes; the path's end is the way out.
        if (m_PathIndex < m_Path.Length)
        {
            Vector3 move = _PathPoint(m_PathIndex) - transform.position;
            if (move.x != 0f && (move.x < 0f) != (m_FishSprite.scale.x < 0f))
            {
                m_FishSprite.HFlip();
            }
            float step = m_Speed * dt;
            if (move.magnitude <= step)
            {
                transform.position += move;
                m_PathIndex++;
            }
            else
            {
                transform.position += move.normalized * step;
            }
        }
        else
        {
            m_IsLeaving = true;
        }
        m_Alpha = Mathf.Clamp01(m_Alpha + (m_IsLeaving ? -dt : dt));
        m_FishSprite.color = new Color(1f, 1f, 1f, m_Alpha);

        if (m_JumpTime >= 0f)
        {
            // Leaps 2 units in 0.15 s and drops back by 0.45 s.
            m_JumpTime += dt;
            float h = m_JumpTime <= 0.15f ? m_JumpTime / 0.15f : Mathf.Clamp01(1f - (m_JumpTime - 0.15f) / 0.3f);
            m_FishSprite.transform.localPosition = m_RestPosition + new Vector3(0f, h * 2f, 0f);
            if (m_JumpTime >= 0.45f)
            {
                m_JumpTime = -1f;
                m_IsLeaving |= !m_IsBigAnimal || m_BigFishTimer > m_BigFishLimit;
            }
        }

        if (m_IsLeaving && m_Alpha <= 0f && !m_IsEnded)
        {
            m_IsEnded = true;
            if (m_IsBigAnimal)
            {
                AnimalController.sInstance.DecrementFishCount();
            }
            StartCoroutine(_WaitDestroy());
        }
    }

    public void TouchAnimal()
    {
        if (m_IsLeaving)
        {
            return;
        }
        if (m_IsBigAnimal)
        {
            if (m_BigFishTimer > m_BigFishLimit)
            {
                return;
            }
            m_TouchCount++;
            m_Counter.SetText(m_TouchCount.ToString());
            m_Counter.gameObject.SetActive(true);
        }
        else
        {
            if (m_IsTouched)
            {
                return;
            }
            AnimalController.sInstance.DecrementFishCount();
        }
        m_IsTouched = true;
        GameController.CreateExpStar(gameObject, ItemList.WHEAT);
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.BarnEnter2, -1);
        m_JumpTime = 0f;
    }

    /// <summary>
    /// Waits for the experience stars to finish, at most 5 s, then goes.
    /// </summary>
    IEnumerator _WaitDestroy()
    {
        for (float t = 0f; t < 5f && transform.FindChild("ExpStar(Clone)") != null; t += Time.deltaTime)
        {
            yield return null;
        }
        Destroy(gameObject);
    }
}
