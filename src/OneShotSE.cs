using System;
using UnityEngine;

/// <summary>
/// A sound object: plays SE once on its AudioSource (for ever when the source loops), then runs the
/// completion delegate and destroys itself.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class OneShotSE : MonoBehaviour
{
    public AudioClip SE;

    Action m_OnComplete;
    bool m_Started;

    public void SetCompleteDelegate(Action onComplete)
    {
        m_OnComplete = onComplete;
    }

    void Start()
    {
        audio.clip = SE;
        audio.Play();
        m_Started = true;
    }

    void Update()
    {
        if (!m_Started || audio.isPlaying)
        {
            return;
        }
        m_Started = false;
        if (m_OnComplete != null)
        {
            m_OnComplete();
        }
        Destroy(gameObject);
    }
}
