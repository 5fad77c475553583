using UnityEngine;

/// <summary>
/// The component on every button. The touch handlers (a dialog's CheckTouch, TouchController and
/// BootController) report press, slide-off, drag and release through the OnTouch...CallBack
/// calls; each sends the named method, with this button, to CallBackClass when one is set, and
/// otherwise to the button, its parents (its dialog) and its children. Receivers tell buttons
/// apart by name.
/// </summary>
public class ButtonManager : MonoBehaviour
{
    public string MethodToInvoke = "ButtonPressed";
    public string MethodToMoved = "ButtonMoved";
    public string MethodToScrolled = "ButtonScrolled";
    public string MethodToEnded = "ButtonReleased";

    /// <summary>The object that receives this button's calls (set by code, e.g. for copied shop icons).</summary>
    public GameObject CallBackClass { get; set; }

    /// <summary>Scale of the pressed button relative to its default scale.</summary>
    public float m_PressScale = 0.9f;

    Vector3 m_DefaultScale;
    bool m_DefaultScaleSet;
    bool m_WaitAnimation;
    bool m_AnimationSeen;

    void Awake()
    {
        if (!m_DefaultScaleSet)
        {
            SetDefaultScale(transform.localScale);
        }
    }

    /// <summary>
    /// A collider disabled by SetDisableCollider comes back once the button's own animation has
    /// played to its end (at once when it has no clips).
    /// </summary>
    void Update()
    {
        if (!m_WaitAnimation)
        {
            return;
        }
        Animation anim = GetComponent<Animation>();
        bool hasClips = anim != null && anim.GetEnumerator().MoveNext();
        bool playing = hasClips && anim.isPlaying;
        m_AnimationSeen |= playing;
        if (!playing && (m_AnimationSeen || !hasClips))
        {
            m_WaitAnimation = false;
            SetColliderEnabled(true);
        }
    }

    public void OnTouchBeganCallBack()
    {
        Send(MethodToInvoke);
    }

    public void OnTouchMoveCallBack()
    {
        Send(MethodToMoved);
    }

    public void OnTouchScrollCallBack()
    {
        Send(MethodToScrolled);
    }

    public void OnTouchEndCallBack()
    {
        Send(MethodToEnded);
    }

    void Send(string method)
    {
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        if (CallBackClass != null)
        {
            CallBackClass.SendMessage(method, this, SendMessageOptions.DontRequireReceiver);
            return;
        }
        gameObject.SendMessageUpwards(method, this, SendMessageOptions.DontRequireReceiver);
        foreach (Transform child in transform)
        {
            child.gameObject.BroadcastMessage(method, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// "Press" or "Release": plays the button's clip of that name when it has one, otherwise
    /// shrinks it (Press) or restores its default scale (Release).
    /// </summary>
    public void StartAnimation(string type)
    {
        Animation anim = GetComponent<Animation>();
        if (anim != null && anim[type] != null)
        {
            anim.Play(type);
            return;
        }
        transform.localScale = type == "Press" ? m_DefaultScale * m_PressScale : m_DefaultScale;
    }

    public void SetDefaultScale(Vector3 scale)
    {
        m_DefaultScale = scale;
        m_DefaultScaleSet = true;
    }

    /// <summary>Stops taps on this button until its animation has played.</summary>
    public void SetDisableCollider()
    {
        SetColliderEnabled(false);
        m_WaitAnimation = true;
        m_AnimationSeen = false;
    }

    void SetColliderEnabled(bool value)
    {
        Collider col = GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = value;
        }
    }
}
