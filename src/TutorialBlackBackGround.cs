using UnityEngine;

/// <summary>
/// The dark screen behind the tutorial dialog. It fades in with its open clip, then tells the
/// running steps (TutorialController.OnFinishBGOpen); it fades out with its close clip and hides.
/// </summary>
public class TutorialBlackBackGround : MonoBehaviour
{
    public string m_OpenAnimation = "OpenDialog";
    public string m_CloseAnimation = "CloseDialog";

    string m_Playing;

    public void SetOpenAnima()
    {
        gameObject.SetActive(true);
        Play(m_OpenAnimation);
    }

    public void SetCloseAnima()
    {
        Play(m_CloseAnimation);
    }

    void Play(string clipName)
    {
        m_Playing = clipName;
        Animation anim = GetComponent<Animation>();
        if (anim != null && anim[clipName] != null)
        {
            anim.Play(clipName);
        }
    }

    void Update()
    {
        if (m_Playing == null) return;
        Animation anim = GetComponent<Animation>();
        if (anim != null && anim.IsPlaying(m_Playing)) return;
        bool opened = m_Playing == m_OpenAnimation;
        m_Playing = null;
        if (opened)
        {
            TutorialController.OnFinishBGOpen();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
