using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every dialog. PlayOpenAnimation and PlayCloseAnimation start the sequence; Update then
/// calls StartOpen, Open (every frame while the open clip plays), FinishOpen, Opened (every frame
/// while shown), StartClose, Close (while the close clip plays) and FinishClose in turn.
/// Only m_CurrentPanel takes touches. A dialog opened over a shown one keeps that one, with its
/// state, in m_OldPanelList/m_OldStateList, and it becomes current again once the new one closes.
/// </summary>
public class PanelManager : MonoBehaviour
{
    /// <summary>The panel that ran the last touch check; m_LastTouchObj is read through it.</summary>
    public static PanelManager sInstance;
    public static PanelManager m_CurrentPanel;
    public static List<PanelManager> m_OldPanelList = new List<PanelManager>();
    public static List<PanelState> m_OldStateList = new List<PanelState>();

    static string sReservedClose;
    static bool sTouchableBeforeOpen = true;

    /// <summary>
    /// The object scrolled by touches and inertia. SetLimit gives its range: a positive limit
    /// scrolls y over [0, limit], a negative one scrolls x over [limit, 0].
    /// </summary>
    public GameObject m_ScrollObj;

    /// <summary>The object hit by the last press in CheckTouch (null when nothing was hit).</summary>
    public GameObject m_LastTouchObj { get; private set; }

    PanelState m_State = PanelState.NONE;
    string m_OpenAnimName;
    string m_CloseAnimName;
    Action m_CloseCallback;
    Vector3 m_DefaultScale = Vector3.one;
    bool m_DefaultScaleKnown;

    float m_ScrollLimit;
    bool m_Touching;
    Vector3 m_PrevTouchPos;
    Vector3 m_Reverb;
    ButtonManager m_PressedButton;

    const float ReverbDamping = 0.9f;
    const float OverLimitRate = 0.2f;

    // Sequence hooks, overridden by the dialogs.
    protected virtual void StartOpen() { }
    protected virtual void Open() { }
    protected virtual void FinishOpen() { }
    protected virtual void Opened() { CheckTouch(); }
    protected virtual void StartClose() { }
    protected virtual void Close() { }
    protected virtual void FinishClose() { }

    /// <summary>Called with the button released over this dialog; the dialogs switch on its name.</summary>
    public virtual void ButtonReleased(ButtonManager iButton) { }

    public static PanelState GetState()
    {
        return m_CurrentPanel != null ? m_CurrentPanel.m_State : PanelState.NONE;
    }

    /// <summary>True while any dialog is shown, opening or closing.</summary>
    public static bool IsVisible()
    {
        return m_CurrentPanel != null;
    }

    public static void ResetStaticValues()
    {
        sInstance = null;
        m_CurrentPanel = null;
        m_OldPanelList.Clear();
        m_OldStateList.Clear();
        sReservedClose = null;
        sTouchableBeforeOpen = true;
    }

    /// <summary>
    /// The shown dialog with this name closes as soon as it is current and fully open, e.g. once
    /// the dialog closing over it has finished. Ignored when no such dialog is shown.
    /// </summary>
    public static void ClosePanelReserve(string panelName)
    {
        if (GameObject.Find(panelName) != null)
        {
            sReservedClose = panelName;
        }
    }

    /// <summary>Shows this dialog and plays animName; panel becomes the current one.</summary>
    public void PlayOpenAnimation(string animName, PanelManager panel)
    {
        gameObject.SetActive(true);
        if (!m_DefaultScaleKnown && transform.localScale != Vector3.zero)
        {
            m_DefaultScale = transform.localScale;
            m_DefaultScaleKnown = true;
        }
        // A current panel hidden by hand (the order line, as it opens an order) counts as none: this one is the first shown.
        if (m_CurrentPanel == null || !m_CurrentPanel.gameObject.activeInHierarchy)
        {
            sTouchableBeforeOpen = TouchController.m_TouchableFlag;
            TouchController.m_TouchableFlag = false;
            if (BackGroundAnimation.sInstance != null)
            {
                BackGroundAnimation.sInstance.SetBg(true);
            }
        }
        else if (m_CurrentPanel != panel && m_CurrentPanel.gameObject.activeInHierarchy && m_CurrentPanel.m_State == PanelState.OPENED)
        {
            m_OldPanelList.Add(m_CurrentPanel);
            m_OldStateList.Add(m_CurrentPanel.m_State);
        }
        m_CurrentPanel = panel;
        m_OpenAnimName = animName;
        m_Touching = false;
        m_PressedButton = null;
        m_State = PanelState.START_OPEN;
    }

    /// <summary>Plays animName and closes; onClosed runs after FinishClose. Ignored when not open.</summary>
    public void PlayCloseAnimation(string animName, Action onClosed)
    {
        if (m_State == PanelState.NONE || m_State >= PanelState.START_CLOSE)
        {
            return;
        }
        m_CloseAnimName = animName;
        m_CloseCallback = onClosed;
        m_State = PanelState.START_CLOSE;
        if (!gameObject.activeInHierarchy)
        {
            // A hidden dialog runs no Update, so it finishes at once.
            EndClose();
        }
    }

    protected virtual void Update()
    {
        switch (m_State)
        {
            case PanelState.START_OPEN:
                m_State = PanelState.OPEN;
                StartOpen();
                if (!PlayClip(m_OpenAnimName))
                {
                    transform.localScale = m_DefaultScale;
                }
                break;
            case PanelState.OPEN:
                Open();
                if (m_State == PanelState.OPEN && !IsClipPlaying(m_OpenAnimName))
                {
                    m_State = PanelState.FINISH_OPEN;
                }
                break;
            case PanelState.FINISH_OPEN:
                m_State = PanelState.OPENED;
                FinishOpen();
                break;
            case PanelState.OPENED:
                if (sReservedClose == name && m_CurrentPanel == this)
                {
                    sReservedClose = null;
                    PlayCloseAnimation("CloseDialog", null);
                    break;
                }
                Opened();
                break;
            case PanelState.START_CLOSE:
                m_State = PanelState.CLOSE;
                StartClose();
                PlayClip(m_CloseAnimName);
                break;
            case PanelState.CLOSE:
                Close();
                if (m_State == PanelState.CLOSE && !IsClipPlaying(m_CloseAnimName))
                {
                    m_State = PanelState.FINISH_CLOSE;
                }
                break;
            case PanelState.FINISH_CLOSE:
                EndClose();
                break;
        }
    }

    /// <summary>
    /// Hands the touch back to the dialog below (or to the field when none is left), hides this
    /// one, then runs FinishClose and the close callback, which may open another dialog.
    /// </summary>
    void EndClose()
    {
        m_State = PanelState.NONE;
        m_Touching = false;
        m_PressedButton = null;
        HandTouchBack();
        Action callback = m_CloseCallback;
        m_CloseCallback = null;
        // The close hides what PlayOpenAnimation showed, so a closed dialog's colliders take no touch.
        gameObject.SetActive(false);
        FinishClose();
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>A dialog destroyed while current (its scene ending) hands the touch back as a closed one does.</summary>
    void OnDestroy()
    {
        HandTouchBack();
    }

    void HandTouchBack()
    {
        if (m_CurrentPanel == this)
        {
            m_CurrentPanel = null;
            int last = m_OldPanelList.Count - 1;
            if (last >= 0)
            {
                PanelManager old = m_OldPanelList[last];
                PanelState oldState = m_OldStateList[last];
                m_OldPanelList.RemoveAt(last);
                m_OldStateList.RemoveAt(last);
                if (old != null && old.gameObject.activeInHierarchy)
                {
                    old.m_State = oldState;
                    m_CurrentPanel = old;
                }
            }
            if (m_CurrentPanel == null)
            {
                TouchController.m_TouchableFlag = sTouchableBeforeOpen;
                if (BackGroundAnimation.sInstance != null)
                {
                    BackGroundAnimation.sInstance.SetBg(false);
                }
            }
        }
    }

    bool PlayClip(string clipName)
    {
        Animation anim = GetComponent<Animation>();
        if (anim == null || string.IsNullOrEmpty(clipName) || anim[clipName] == null)
        {
            return false;
        }
        anim.Play(clipName);
        return true;
    }

    bool IsClipPlaying(string clipName)
    {
        Animation anim = GetComponent<Animation>();
        return anim != null && !string.IsNullOrEmpty(clipName) && anim[clipName] != null && anim.IsPlaying(clipName);
    }

    /// <summary>
    /// Reads the first touch (or the mouse) over this dialog, when it is the current one or none
    /// is. A press goes to the nearest button inside the dialog; dragging scrolls m_ScrollObj and
    /// reports ButtonScrolled; sliding off the button or scrolling it away reports ButtonMoved and
    /// drops it; lifting over it reports ButtonReleased.
    /// </summary>
    protected void CheckTouch()
    {
        if (m_CurrentPanel != null && m_CurrentPanel != this)
        {
            return;
        }
        sInstance = this;
        Camera cam = GetTouchCamera();
        if (cam == null)
        {
            return;
        }

        Vector3 pos;
        bool down, held, up;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            pos = touch.position;
            down = touch.phase == TouchPhase.Began;
            up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
            held = !down && !up;
        }
        else
        {
            pos = Input.mousePosition;
            down = Input.GetMouseButtonDown(0);
            up = Input.GetMouseButtonUp(0);
            held = !down && Input.GetMouseButton(0);
        }

        if (down)
        {
            m_Touching = true;
            m_PrevTouchPos = pos;
            m_Reverb = Vector3.zero;
            Transform hit = HitInPanel(cam, pos);
            m_LastTouchObj = hit != null ? hit.gameObject : null;
            m_PressedButton = hit != null ? hit.GetComponent<ButtonManager>() : null;
            if (m_PressedButton != null)
            {
                m_PressedButton.OnTouchBeganCallBack();
                ButtonAnimation(m_PressedButton, "Press");
            }
        }
        else if (held && m_Touching)
        {
            if (pos == m_PrevTouchPos)
            {
                m_Reverb = Vector3.zero;
                return;
            }
            m_Reverb = cam.ScreenToWorldPoint(pos) - cam.ScreenToWorldPoint(m_PrevTouchPos);
            bool scrolled = Scroll(m_Reverb);
            m_PrevTouchPos = pos;
            if (m_PressedButton != null)
            {
                m_PressedButton.OnTouchScrollCallBack();
                if (scrolled || HitInPanel(cam, pos) != m_PressedButton.transform)
                {
                    ButtonManager slid = m_PressedButton;
                    m_PressedButton = null;
                    slid.OnTouchMoveCallBack();
                    ButtonAnimation(slid, "Release");
                }
            }
        }
        else if (up && m_Touching)
        {
            m_Touching = false;
            ButtonManager released = m_PressedButton;
            m_PressedButton = null;
            if (released != null)
            {
                ButtonAnimation(released, "Release");
                released.OnTouchEndCallBack();
            }
        }
    }

    static void ButtonAnimation(ButtonManager button, string type)
    {
        if (button.tag != "NonAnimButton")
        {
            button.StartAnimation(type);
        }
    }

    /// <summary>The camera that draws this dialog's layer, the frontmost one if several do.</summary>
    Camera GetTouchCamera()
    {
        Camera found = null;
        int layerBit = 1 << gameObject.layer;
        foreach (Camera cam in Camera.allCameras)
        {
            if ((cam.cullingMask & layerBit) != 0 && (found == null || cam.depth > found.depth))
            {
                found = cam;
            }
        }
        return found;
    }

    /// <summary>Nearest collider under the point that belongs to this dialog.</summary>
    Transform HitInPanel(Camera cam, Vector3 screenPos)
    {
        RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(screenPos));
        Transform nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (RaycastHit hit in hits)
        {
            if (hit.distance < nearestDistance && hit.transform.IsChildOf(transform))
            {
                nearest = hit.transform;
                nearestDistance = hit.distance;
            }
        }
        return nearest;
    }

    protected void SetLimit(float limit)
    {
        m_ScrollLimit = limit;
        m_Reverb = Vector3.zero;
    }

    /// <summary>Moves m_ScrollObj along its axis by a world-space offset; false when it did not move.</summary>
    bool Scroll(Vector3 worldDelta)
    {
        if (m_ScrollObj == null || m_ScrollLimit == 0)
        {
            return false;
        }
        Transform scroll = m_ScrollObj.transform;
        Vector3 scale = scroll.parent != null ? scroll.parent.lossyScale : Vector3.one;
        Vector3 local = scroll.localPosition;
        if (m_ScrollLimit > 0)
        {
            local.y += scale.y != 0 ? worldDelta.y / scale.y : 0;
        }
        else
        {
            local.x += scale.x != 0 ? worldDelta.x / scale.x : 0;
        }
        bool moved = local != scroll.localPosition;
        scroll.localPosition = local;
        return moved;
    }

    /// <summary>Keeps the scroll moving after release, slowing each frame.</summary>
    protected void UpdateReverb()
    {
        if (m_Touching || m_Reverb == Vector3.zero)
        {
            return;
        }
        Scroll(m_Reverb);
        m_Reverb *= ReverbDamping;
        if (m_Reverb.sqrMagnitude < 0.0001f)
        {
            m_Reverb = Vector3.zero;
        }
    }

    /// <summary>Eases the scroll back inside its range once the finger is up.</summary>
    protected void OverLimitCheck()
    {
        if (m_Touching || m_ScrollObj == null || m_ScrollLimit == 0)
        {
            return;
        }
        Transform scroll = m_ScrollObj.transform;
        Vector3 local = scroll.localPosition;
        bool vertical = m_ScrollLimit > 0;
        float value = vertical ? local.y : local.x;
        float target = Mathf.Clamp(value, Mathf.Min(0, m_ScrollLimit), Mathf.Max(0, m_ScrollLimit));
        if (value == target)
        {
            return;
        }
        m_Reverb = Vector3.zero;
        value = Mathf.Abs(target - value) < 0.1f ? target : Mathf.Lerp(value, target, OverLimitRate);
        if (vertical)
        {
            local.y = value;
        }
        else
        {
            local.x = value;
        }
        scroll.localPosition = local;
    }

    /// <summary>Releases the textures drawn by this dialog; they load again when next shown.</summary>
    protected void _UnloadTexture()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            if (r.sharedMaterial != null && r.sharedMaterial.mainTexture != null)
            {
                Resources.UnloadAsset(r.sharedMaterial.mainTexture);
            }
        }
    }
}
