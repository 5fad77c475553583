/*
 * GetEasingFunction maps an iTween.EaseType to a function that turns a linear t into an eased rate
 * and interpolates from start to end with Lerp. Types with no case fall back to linear. The
 * Vector3 variant applies the chosen float curve to each axis separately.
 */
using System;
using UnityEngine;

/// <summary>
/// Easing curves by iTween.EaseType: each maps start, end and t (0 to 1) to the value at t.
/// </summary>
public static class Tween
{
    public static Func<float, float, float, float> GetEasingFunction(iTween.EaseType type)
    {
        switch (type)
        {
            case iTween.EaseType.easeInQuad: return easeInQuad;
            case iTween.EaseType.easeOutQuad: return easeOutQuad;
            case iTween.EaseType.easeInOutQuad: return easeInOutQuad;
            // At t 0.5 the rate is 0.125, so most of the change comes late.
            case iTween.EaseType.easeInCubic: return (s, e, t) => Lerp(s, e, t * t * t);
            case iTween.EaseType.easeOutCubic: return (s, e, t) => Lerp(s, e, 1f - Mathf.Pow(1f - t, 3f));
            // Both halves give 0.5 at t 0.5 (4·0.125, and 1 - 1/2), so the curve has no jump.
            case iTween.EaseType.easeInOutCubic: return (s, e, t) => Lerp(s, e, t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f);
            case iTween.EaseType.easeInSine: return (s, e, t) => Lerp(s, e, 1f - Mathf.Cos(t * Mathf.PI / 2f));
            case iTween.EaseType.easeOutSine: return (s, e, t) => Lerp(s, e, Mathf.Sin(t * Mathf.PI / 2f));
            case iTween.EaseType.easeInOutSine: return (s, e, t) => Lerp(s, e, -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f);
            case iTween.EaseType.easeOutElastic: return easeOutElastic;
            // Any type without a case here is linear.
            default: return (s, e, t) => Lerp(s, e, t);
        }
    }

    public static Func<Vector3, Vector3, float, Vector3> GetEasingFunctionVector3(iTween.EaseType type)
    {
        Func<float, float, float, float> ease = GetEasingFunction(type);
        return (s, e, t) => new Vector3(ease(s.x, e.x, t), ease(s.y, e.y, t), ease(s.z, e.z, t));
    }

    /// <summary>
    /// Not clamped: a rate outside 0 to 1 lands before start or past end.
    /// </summary>
    static float Lerp(float start, float end, float rate)
    {
        return start + (end - start) * rate;
    }

    public static float easeInQuad(float start, float end, float t)
    {
        return Lerp(start, end, t * t);
    }

    public static float easeOutQuad(float start, float end, float t)
    {
        // At t 0.5 the rate is 0.75, a fast start and a slow finish.
        return Lerp(start, end, t * (2f - t));
    }

    public static float easeInOutQuad(float start, float end, float t)
    {
        // Both halves give rate 0.5 at t 0.5: 2·0.25, and -1 + 3·0.5.
        return Lerp(start, end, t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t);
    }

    public static Vector3 easeInOutQuad(Vector3 start, Vector3 end, float t)
    {
        return new Vector3(easeInOutQuad(start.x, end.x, t), easeInOutQuad(start.y, end.y, t), easeInOutQuad(start.z, end.z, t));
    }

    /// <summary>Overshoots the end and settles on it with a decaying wobble.</summary>
    public static float easeOutElastic(float start, float end, float t)
    {
        if (t <= 0f)
        {
            return start;
        }
        // Returns exactly end at t 1 and beyond, which the formula alone would only come close to.
        if (t >= 1f)
        {
            return end;
        }
        const float period = 0.3f;
        // Subtracting period/4 makes the sine -1 at t 0, so the rate starts at 0. The 2^(-10t)
        // factor shrinks the wobble, to about 0.03 of its first size by t 0.5.
        float rate = Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period) + 1f;
        return Lerp(start, end, rate);
    }
}
