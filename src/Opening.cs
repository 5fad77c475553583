using System.Collections;
using UnityEngine;

/// <summary>
/// The boot scene's opening. On a first play a picture story is shown page by page (a tap turns
/// the page early); then, on every launch, the island falls into place (m_FallAnimation), which
/// BootController follows through IsFalling and FallingProgress to start the camera move.
/// </summary>
public class Opening : MonoBehaviour
{
    public GameObject[] m_StoryPages = new GameObject[0];
    public float m_PageTime = 4f;
    public Animation m_FallAnimation;
    public string m_FirstFallClip = "FirstFall";
    public string m_FallClip = "Fall";

    public bool IsPictureStoryPlaying { get; private set; }

    string m_PlayingFall;

    public bool IsFalling
    {
        get { return m_PlayingFall != null && m_FallAnimation.IsPlaying(m_PlayingFall); }
    }

    /// <summary>Share of the fall played, 0 to 1 (1 when none is playing).</summary>
    public float FallingProgress
    {
        get
        {
            if (!IsFalling)
            {
                return 1f;
            }
            AnimationState state = m_FallAnimation[m_PlayingFall];
            return state.length > 0 ? Mathf.Clamp01(state.time / state.length) : 1f;
        }
    }

    public void SetupPictureStory()
    {
        foreach (GameObject page in m_StoryPages)
        {
            page.SetActive(false);
        }
        m_FallAnimation.gameObject.SetActive(false);
    }

    public void PlayPictureStory()
    {
        IsPictureStoryPlaying = true;
        StartCoroutine(PictureStory());
    }

    IEnumerator PictureStory()
    {
        foreach (GameObject page in m_StoryPages)
        {
            page.SetActive(true);
            float t = 0f;
            // The tap that may have opened this page is not counted: input is read from the next frame.
            yield return null;
            while (t < m_PageTime && !Input.GetMouseButtonDown(0))
            {
                t += Time.deltaTime;
                yield return null;
            }
            page.SetActive(false);
        }
        IsPictureStoryPlaying = false;
    }

    public void SetupFall()
    {
        m_FallAnimation.gameObject.SetActive(true);
    }

    public void PlayFall(bool firstPlay)
    {
        m_FallAnimation.gameObject.SetActive(true);
        string clip = firstPlay ? m_FirstFallClip : m_FallClip;
        m_PlayingFall = m_FallAnimation[clip] != null ? clip : null;
        if (m_PlayingFall != null)
        {
            m_FallAnimation.Play(m_PlayingFall);
        }
    }

    /// <summary>Starts bgm silent and raises it to full volume over time seconds, on owner.</summary>
    public static void FadeinBGM(MonoBehaviour owner, float time, SoundManager.BGM bgm)
    {
        SoundManager sound = EL_Singleton<SoundManager>.GetInstance();
        if (sound == null)
        {
            return;
        }
        sound.Play(bgm);
        owner.StartCoroutine(FadeIn(sound, time));
    }

    static IEnumerator FadeIn(SoundManager sound, float time)
    {
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            sound.SetBGMVolume(t / time);
            yield return null;
        }
        sound.SetBGMVolume(1f);
    }
}
