// Stand-in for the iTween plug-in: move, scale, rotate and shake tweens that run on the target object and send their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic,
        punch,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    private enum Kind
    {
        MoveTo,
        MoveBy,
        ScaleTo,
        RotateTo,
        Shake,
    }

    // The arguments of every tween, as iTween keeps them in a static list: a Hashtable is not serialized, so a copy
    // made by Instantiate finds its tween's arguments by the index it carries with the other settings.
    private static readonly List<Hashtable> s_Args = new List<Hashtable>();

    [SerializeField] private int m_ArgsIndex;
    [SerializeField] private Kind m_Kind;
    private Hashtable m_Args;
    [SerializeField] private float m_Time;
    [SerializeField] private float m_Delay;
    [SerializeField] private EaseType m_Ease;
    [SerializeField] private LoopType m_Loop;
    private bool m_Running;
    private bool m_Reverse;
    private float m_RunningTime;
    private Vector3 m_From;
    private Vector3 m_To;
    private Vector3 m_Applied;
    private Vector3[] m_Path;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveTo);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveBy);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ScaleTo);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.RotateTo);
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Shake);
    }

    // Stops and removes every tween on the object.
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Dispose();
        }
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_ArgsIndex = s_Args.Count;
        s_Args.Add(args);
        tween.m_Time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.m_Delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.m_Ease = kind == Kind.Shake ? EaseType.linear : ParseEnum(args["easetype"], EaseType.easeOutExpo);
        tween.m_Loop = ParseEnum(args["looptype"], LoopType.none);
    }

    private static T ParseEnum<T>(object value, T fallback) where T : struct
    {
        if (value is T)
        {
            return (T)value;
        }
        T parsed;
        return value is string && Enum.TryParse((string)value, true, out parsed) ? parsed : fallback;
    }

    void Update()
    {
        if (!m_Running)
        {
            m_Delay -= Time.deltaTime;
            if (m_Delay > 0f)
            {
                return;
            }
            Begin();
        }
        m_RunningTime += Time.deltaTime;
        float percentage = m_Time > 0f ? Mathf.Clamp01(m_RunningTime / m_Time) : 1f;
        Apply(m_Reverse ? 1f - percentage : percentage);
        CallBack("onupdate");
        if (percentage >= 1f)
        {
            Complete();
        }
    }

    // Start values are taken when the delay is over; a running tween of the same kind on the object gives way.
    private void Begin()
    {
        m_Running = true;
        m_Args = s_Args[m_ArgsIndex];
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.m_Running && other.m_Kind == m_Kind)
            {
                other.Dispose();
            }
        }
        Transform t = transform;
        switch (m_Kind)
        {
        case Kind.MoveTo:
            m_From = t.position;
            m_To = Target(m_From, "position");
            if (m_Args.Contains("path"))
            {
                MakePath((Vector3[])m_Args["path"]);
            }
            break;
        case Kind.MoveBy:
            m_From = Vector3.zero;
            m_To = Target(Vector3.zero, "amount");
            break;
        case Kind.ScaleTo:
            m_From = t.localScale;
            m_To = Target(m_From, "scale");
            break;
        case Kind.RotateTo:
            m_From = t.eulerAngles;
            m_To = Target(m_From, "rotation");
            m_To = new Vector3(m_From.x + Mathf.DeltaAngle(m_From.x, m_To.x), m_From.y + Mathf.DeltaAngle(m_From.y, m_To.y), m_From.z + Mathf.DeltaAngle(m_From.z, m_To.z));
            break;
        case Kind.Shake:
            m_From = t.position;
            m_To = Target(Vector3.zero, "amount");
            break;
        }
        m_Applied = Vector3.zero;
    }

    // The whole vector under key, or the start with x, y, z replaced where given (MoveBy: added).
    private Vector3 Target(Vector3 start, string key)
    {
        if (m_Args.Contains(key))
        {
            return (Vector3)m_Args[key];
        }
        Vector3 v = start;
        if (m_Args.Contains("x")) v.x = Convert.ToSingle(m_Args["x"]);
        if (m_Args.Contains("y")) v.y = Convert.ToSingle(m_Args["y"]);
        if (m_Args.Contains("z")) v.z = Convert.ToSingle(m_Args["z"]);
        return v;
    }

    // The path starts at the current position; an extra point at each end steers the curve.
    private void MakePath(Vector3[] points)
    {
        m_Path = new Vector3[points.Length + 3];
        m_Path[1] = m_From;
        Array.Copy(points, 0, m_Path, 2, points.Length);
        int last = m_Path.Length - 1;
        m_Path[0] = m_Path[1] + (m_Path[1] - m_Path[2]);
        m_Path[last] = m_Path[last - 1] + (m_Path[last - 1] - m_Path[last - 2]);
        m_To = m_Path[last - 1];
    }

    // Ends exactly on the target (some curves only come within 0.1%).
    private Vector3 Eased(float t)
    {
        if (t >= 1f)
        {
            return m_To;
        }
        return new Vector3(Ease(m_Ease, m_From.x, m_To.x, t), Ease(m_Ease, m_From.y, m_To.y, t), Ease(m_Ease, m_From.z, m_To.z, t));
    }

    private void Apply(float t)
    {
        Transform tr = transform;
        switch (m_Kind)
        {
        case Kind.MoveTo:
            tr.position = m_Path != null ? PathPoint(t >= 1f ? 1f : Ease(m_Ease, 0f, 1f, t)) : Eased(t);
            break;
        case Kind.MoveBy:
            // moves by the change since the last frame, along the object's own axes
            Vector3 now = Eased(t);
            tr.position += tr.rotation * (now - m_Applied);
            m_Applied = now;
            break;
        case Kind.ScaleTo:
            tr.localScale = Eased(t);
            break;
        case Kind.RotateTo:
            tr.eulerAngles = Eased(t);
            break;
        case Kind.Shake:
            float left = 1f - t;
            tr.position = m_From + new Vector3(UnityEngine.Random.Range(-m_To.x, m_To.x) * left, UnityEngine.Random.Range(-m_To.y, m_To.y) * left, UnityEngine.Random.Range(-m_To.z, m_To.z) * left);
            break;
        }
    }

    // Catmull-Rom through the path points.
    private Vector3 PathPoint(float t)
    {
        int sections = m_Path.Length - 3;
        int i = Mathf.Clamp((int)(t * sections), 0, sections - 1);
        float u = t * sections - i;
        Vector3 a = m_Path[i], b = m_Path[i + 1], c = m_Path[i + 2], d = m_Path[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    private void Complete()
    {
        if (m_Loop == LoopType.none)
        {
            Dispose();
        }
        else
        {
            m_RunningTime = 0f;
            if (m_Loop == LoopType.pingPong)
            {
                m_Reverse = !m_Reverse;
            }
            else if (m_Kind == Kind.MoveBy)
            {
                m_Applied = Vector3.zero;
            }
            else
            {
                Apply(0f);
            }
        }
        CallBack("oncomplete");
    }

    private void Dispose()
    {
        m_Running = false;
        enabled = false;
        Destroy(this);
    }

    // Sends the named message to its target (the tweened object unless given), with its params if any.
    private void CallBack(string key)
    {
        string method = m_Args[key] as string;
        if (method == null)
        {
            return;
        }
        GameObject target = m_Args[key + "target"] as GameObject ?? gameObject;
        target.SendMessage(method, m_Args[key + "params"], SendMessageOptions.DontRequireReceiver);
    }

    // iTween's easing curves: value 0..1 runs from start to end.
    public static float Ease(EaseType type, float start, float end, float value)
    {
        float d = end - start;
        const float s = 1.70158f;
        switch (type)
        {
        case EaseType.easeInQuad: return d * value * value + start;
        case EaseType.easeOutQuad: return -d * value * (value - 2) + start;
        case EaseType.easeInOutQuad:
            value *= 2;
            if (value < 1) return d / 2 * value * value + start;
            value--;
            return -d / 2 * (value * (value - 2) - 1) + start;
        case EaseType.easeInCubic: return d * value * value * value + start;
        case EaseType.easeOutCubic: value--; return d * (value * value * value + 1) + start;
        case EaseType.easeInOutCubic:
            value *= 2;
            if (value < 1) return d / 2 * value * value * value + start;
            value -= 2;
            return d / 2 * (value * value * value + 2) + start;
        case EaseType.easeInQuart: return d * value * value * value * value + start;
        case EaseType.easeOutQuart: value--; return -d * (value * value * value * value - 1) + start;
        case EaseType.easeInOutQuart:
            value *= 2;
            if (value < 1) return d / 2 * value * value * value * value + start;
            value -= 2;
            return -d / 2 * (value * value * value * value - 2) + start;
        case EaseType.easeInQuint: return d * value * value * value * value * value + start;
        case EaseType.easeOutQuint: value--; return d * (value * value * value * value * value + 1) + start;
        case EaseType.easeInOutQuint:
            value *= 2;
            if (value < 1) return d / 2 * value * value * value * value * value + start;
            value -= 2;
            return d / 2 * (value * value * value * value * value + 2) + start;
        case EaseType.easeInSine: return -d * Mathf.Cos(value * (Mathf.PI / 2)) + d + start;
        case EaseType.easeOutSine: return d * Mathf.Sin(value * (Mathf.PI / 2)) + start;
        case EaseType.easeInOutSine: return -d / 2 * (Mathf.Cos(Mathf.PI * value) - 1) + start;
        case EaseType.easeInExpo: return d * Mathf.Pow(2, 10 * (value - 1)) + start;
        case EaseType.easeOutExpo: return d * (-Mathf.Pow(2, -10 * value) + 1) + start;
        case EaseType.easeInOutExpo:
            value *= 2;
            if (value < 1) return d / 2 * Mathf.Pow(2, 10 * (value - 1)) + start;
            value--;
            return d / 2 * (-Mathf.Pow(2, -10 * value) + 2) + start;
        case EaseType.easeInCirc: return -d * (Mathf.Sqrt(1 - value * value) - 1) + start;
        case EaseType.easeOutCirc: value--; return d * Mathf.Sqrt(1 - value * value) + start;
        case EaseType.easeInOutCirc:
            value *= 2;
            if (value < 1) return -d / 2 * (Mathf.Sqrt(1 - value * value) - 1) + start;
            value -= 2;
            return d / 2 * (Mathf.Sqrt(1 - value * value) + 1) + start;
        case EaseType.spring:
            value = Mathf.Clamp01(value);
            value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
            return start + d * value;
        case EaseType.easeInBounce: return d - Ease(EaseType.easeOutBounce, 0, d, 1f - value) + start;
        case EaseType.easeOutBounce:
            if (value < 1 / 2.75f) return d * (7.5625f * value * value) + start;
            if (value < 2 / 2.75f) { value -= 1.5f / 2.75f; return d * (7.5625f * value * value + .75f) + start; }
            if (value < 2.5 / 2.75) { value -= 2.25f / 2.75f; return d * (7.5625f * value * value + .9375f) + start; }
            value -= 2.625f / 2.75f;
            return d * (7.5625f * value * value + .984375f) + start;
        case EaseType.easeInOutBounce:
            if (value < 0.5f) return Ease(EaseType.easeInBounce, 0, d, value * 2) * 0.5f + start;
            return Ease(EaseType.easeOutBounce, 0, d, value * 2 - 1f) * 0.5f + d * 0.5f + start;
        case EaseType.easeInBack: return d * value * value * ((s + 1) * value - s) + start;
        case EaseType.easeOutBack: value--; return d * (value * value * ((s + 1) * value + s) + 1) + start;
        case EaseType.easeInOutBack:
            float s2 = s * 1.525f;
            value *= 2;
            if (value < 1) return d / 2 * (value * value * ((s2 + 1) * value - s2)) + start;
            value -= 2;
            return d / 2 * (value * value * ((s2 + 1) * value + s2) + 2) + start;
        case EaseType.easeInElastic:
        case EaseType.easeOutElastic:
        case EaseType.easeInOutElastic:
            return Elastic(type, start, d, value);
        case EaseType.punch:
            if (value == 0 || value == 1) return start;
            return start + d * Mathf.Pow(2, -10 * value) * Mathf.Sin(value * (2 * Mathf.PI) / 0.3f);
        default: return Mathf.Lerp(start, end, value);
        }
    }

    private static float Elastic(EaseType type, float start, float d, float value)
    {
        if (value == 0) return start;
        float p = type == EaseType.easeInOutElastic ? 0.3f * 1.5f : 0.3f;
        float a = d;
        float s = p / 4;
        if (type == EaseType.easeInOutElastic)
        {
            value *= 2;
            if (value == 2) return start + d;
            if (value < 1) return -0.5f * (a * Mathf.Pow(2, 10 * (value - 1)) * Mathf.Sin(((value - 1) - s) * (2 * Mathf.PI) / p)) + start;
            return a * Mathf.Pow(2, -10 * (value - 1)) * Mathf.Sin(((value - 1) - s) * (2 * Mathf.PI) / p) * 0.5f + d + start;
        }
        if (value == 1) return start + d;
        if (type == EaseType.easeInElastic)
        {
            return -(a * Mathf.Pow(2, 10 * (value - 1)) * Mathf.Sin(((value - 1) - s) * (2 * Mathf.PI) / p)) + start;
        }
        return a * Mathf.Pow(2, -10 * value) * Mathf.Sin((value - s) * (2 * Mathf.PI) / p) + d + start;
    }
}
