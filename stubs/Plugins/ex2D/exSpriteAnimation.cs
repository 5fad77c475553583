// Stand-in for ex2D's exSpriteAnimation, exSpriteAnimClip and exSpriteAnimState: sprite clips played frame by frame over their length.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ex2D.Detail
{
    public static class exAnimHelper
    {
        // Maps a play time onto the clip's own time, as its wrap mode says.
        public static float WrapSeconds(float time, float length, WrapMode wrapMode)
        {
            if (length <= 0f)
            {
                return 0f;
            }
            if (wrapMode == WrapMode.Loop)
            {
                return Mathf.Repeat(time, length);
            }
            if (wrapMode == WrapMode.PingPong)
            {
                return Mathf.PingPong(time, length);
            }
            return Mathf.Clamp(time, 0f, length);
        }
    }
}

public class exSpriteAnimClip : ScriptableObject
{
    public enum StopAction
    {
        DoNothing,
        DefaultSprite,
        Hide,
        Destroy,
    }

    [Serializable]
    public class FrameInfo
    {
        public exAtlas atlas;
        public int index;
        public float length;    // relative to the other frames; all 0 shares the clip evenly
    }

    // A message sent to the animated object when the clip passes its time.
    [Serializable]
    public class EventInfo
    {
        public float time;
        public string methodName;
        public int intParam;
    }

    public WrapMode wrapMode = WrapMode.Once;
    public StopAction stopAction = StopAction.DoNothing;
    public float speed = 1f;
    public float frameTime = 1f / 12f;
    [SerializeField] private float m_Length;    // 0: frames × frameTime, or the frames' own lengths
    public List<FrameInfo> frameInfos = new List<FrameInfo>();
    public List<EventInfo> eventInfos = new List<EventInfo>();

    public float length
    {
        get
        {
            if (m_Length > 0f)
            {
                return m_Length;
            }
            float sum = FrameSum();
            return sum > 0f ? sum : frameInfos.Count * frameTime;
        }
        set { m_Length = value; }
    }

    private float FrameSum()
    {
        float sum = 0f;
        foreach (FrameInfo info in frameInfos)
        {
            sum += info.length;
        }
        return sum;
    }

    public int FrameIndexAt(float clipTime)
    {
        int count = frameInfos.Count;
        float total = length;
        if (count == 0 || total <= 0f)
        {
            return count == 0 ? -1 : 0;
        }
        float sum = FrameSum();
        if (sum <= 0f)
        {
            return Mathf.Min((int)(clipTime / total * count), count - 1);
        }
        float t = clipTime * sum / total;
        for (int i = 0; i < count; ++i)
        {
            t -= frameInfos[i].length;
            if (t < 0f)
            {
                return i;
            }
        }
        return count - 1;
    }
}

public class exSpriteAnimState
{
    public readonly string name;
    public readonly exSpriteAnimClip clip;
    public WrapMode wrapMode;
    public float length;
    public float speed;
    public float time;

    public exSpriteAnimState(exSpriteAnimClip _clip)
    {
        clip = _clip;
        name = _clip.name;
        wrapMode = _clip.wrapMode;
        length = _clip.length;
        speed = _clip.speed;
    }
}

public class exSpriteAnimation : MonoBehaviour
{
    public exSpriteAnimClip defaultAnimation;
    public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
    public bool playAutomatically;

    private Dictionary<string, exSpriteAnimState> m_States = new Dictionary<string, exSpriteAnimState>();
    private exSpriteAnimState m_Current;
    private bool m_DefaultKept;
    private exAtlas m_DefaultAtlas;
    private int m_DefaultIndex;

    private exSprite sprite
    {
        get { return GetComponent<exSprite>(); }
    }

    void Start()
    {
        if (playAutomatically && m_Current == null)
        {
            PlayDefault();
        }
    }

    // States are made on first use, one per clip name.
    public exSpriteAnimState GetAnimation(string name)
    {
        exSpriteAnimState state;
        if (name == null)
        {
            return null;
        }
        if (!m_States.TryGetValue(name, out state))
        {
            exSpriteAnimClip clip = animations.Find(c => c != null && c.name == name);
            if (clip == null && defaultAnimation != null && defaultAnimation.name == name)
            {
                clip = defaultAnimation;
            }
            if (clip == null)
            {
                return null;
            }
            state = new exSpriteAnimState(clip);
            m_States[name] = state;
        }
        return state;
    }

    public void Play(string name)
    {
        m_Current = GetAnimation(name);
        if (m_Current == null)
        {
            Debug.LogWarning("exSpriteAnimation: no clip " + name + " on " + gameObject.name);
            return;
        }
        m_Current.time = 0f;
        Sample();
    }

    public void PlayDefault()
    {
        if (defaultAnimation != null)
        {
            Play(defaultAnimation.name);
        }
    }

    public void Stop()
    {
        if (m_Current == null)
        {
            return;
        }
        exSpriteAnimClip.StopAction action = m_Current.clip.stopAction;
        m_Current.time = 0f;
        m_Current = null;
        switch (action)
        {
        case exSpriteAnimClip.StopAction.DefaultSprite:
            SetDefaultSprite();
            break;
        case exSpriteAnimClip.StopAction.Hide:
            if (sprite != null)
            {
                sprite.enabled = false;
            }
            break;
        case exSpriteAnimClip.StopAction.Destroy:
            Destroy(gameObject);
            break;
        }
    }

    // An empty name asks whether any clip plays.
    public bool IsPlaying(string name = "")
    {
        return m_Current != null && (string.IsNullOrEmpty(name) || m_Current.name == name);
    }

    public int GetCurFrameIndex()
    {
        return m_Current == null ? -1 : m_Current.clip.FrameIndexAt(ClipTime());
    }

    public void SetDefaultSprite()
    {
        if (m_DefaultKept && sprite != null)
        {
            sprite.SetSprite(m_DefaultAtlas, m_DefaultIndex, false);
        }
    }

    void Update()
    {
        if (m_Current == null)
        {
            return;
        }
        float before = ClipTime();
        m_Current.time += Time.deltaTime * m_Current.speed;
        WrapMode mode = m_Current.wrapMode;
        if (mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever && m_Current.time >= m_Current.length)
        {
            m_Current.time = m_Current.length;
            Sample();
            SendEvents(before, m_Current.length);
            Stop();
            return;
        }
        Sample();
        float after = ClipTime();
        if (after < before)
        {
            SendEvents(before, m_Current.length);
            before = -1f;
        }
        SendEvents(before, after);
    }

    // The clip's events after from, up to and at to.
    private void SendEvents(float from, float to)
    {
        exSpriteAnimState state = m_Current;
        foreach (exSpriteAnimClip.EventInfo e in state.clip.eventInfos)
        {
            if (e.time > from && e.time <= to && m_Current == state)
            {
                SendMessage(e.methodName, e.intParam, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private float ClipTime()
    {
        return ex2D.Detail.exAnimHelper.WrapSeconds(m_Current.time, m_Current.length, m_Current.wrapMode);
    }

    // Shows the current frame's sprite; the sprite it had before the first clip is the default.
    private void Sample()
    {
        exSprite target = sprite;
        int frame = GetCurFrameIndex();
        if (target == null || frame < 0)
        {
            return;
        }
        if (!m_DefaultKept)
        {
            m_DefaultAtlas = target.atlas;
            m_DefaultIndex = target.index;
            m_DefaultKept = true;
        }
        exSpriteAnimClip.FrameInfo info = m_Current.clip.frameInfos[frame];
        if (info.atlas != target.atlas || info.index != target.index)
        {
            target.SetSprite(info.atlas, info.index, false);
        }
    }
}
