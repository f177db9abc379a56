using System;
using UnityEngine;

/// <summary>
/// Interpolation, the Penner easing curves, and small geometry and colour helpers. The easings take
/// a progress t that is 0 at the start and 1 at the end; none of them clamps t.
/// </summary>
public static class NMMath
{
    private const float BACK_OVERSHOOT = 1.70158f;

    /// <summary>
    /// a at t = 0, b at t = 1, and beyond them outside 0..1 (no clamp).
    /// </summary>
    public static float Lerp(float a, float b, float t)
    {
        return a + (b - a) * t;
    }

    /// <summary>
    /// Lerp with t passed through the ease first; t is not clamped.
    /// </summary>
    public static float Lerp_ease(float a, float b, float t, EaseMethod ease)
    {
        return Lerp(a, b, ease(t));
    }

    /// <summary>
    /// Lerp_ease with t clamped to 0..1 first, so the result stops at the end value (an
    /// overshooting ease such as OutBack still overshoots between the ends).
    /// </summary>
    public static float Lerp_clamp_ease(float a, float b, float t, EaseMethod ease)
    {
        return Lerp(a, b, ease(Mathf.Clamp01(t)));
    }

    /// <summary>
    /// A bump over t in 0..1: 0 at 0, a smooth rise to 1 at 0.5, a smooth fall back to 0 at 1, and 0
    /// outside 0..1. It is 0.5 - 0.5 cos(2 pi t), flat at both ends and at the top.
    /// </summary>
    public static float C_curve(float t)
    {
        if (t <= 0.0f || t >= 1.0f)
        {
            return 0.0f;
        }

        return 0.5f - 0.5f * (float)Math.Cos(2.0 * Math.PI * t);
    }

    /// <summary>
    /// Moves from toward to by the fraction f of the distance, f clamped to 0..1. Called each frame
    /// with f = speed x time it closes in on the target without passing it.
    /// </summary>
    public static float Merge(float from, float to, float f)
    {
        return from + (to - from) * Mathf.Clamp01(f);
    }

    public static float EaseInSine(float t)
    {
        return 1.0f - (float)Math.Cos(t * Math.PI * 0.5);
    }

    public static float EaseOutSine(float t)
    {
        return (float)Math.Sin(t * Math.PI * 0.5);
    }

    public static float EaseInOutSine(float t)
    {
        return 0.5f - 0.5f * (float)Math.Cos(t * Math.PI);
    }

    public static float EaseInCubic(float t)
    {
        return t * t * t;
    }

    public static float EaseOutCubic(float t)
    {
        float u = t - 1.0f;
        return u * u * u + 1.0f;
    }

    public static float EaseInOutQuart(float t)
    {
        if (t < 0.5f)
        {
            return 8.0f * t * t * t * t;
        }

        float u = t - 1.0f;
        return 1.0f - 8.0f * u * u * u * u;
    }

    public static float EaseOutQuint(float t)
    {
        float u = t - 1.0f;
        return u * u * u * u * u + 1.0f;
    }

    /// <summary>
    /// A quarter circle: slow at first, steep at the end. t is taken within 0..1, as the square root
    /// has no value outside.
    /// </summary>
    public static float EaseInCirc(float t)
    {
        t = Mathf.Clamp01(t);
        return 1.0f - (float)Math.Sqrt(1.0f - t * t);
    }

    /// <summary>
    /// Overshoots the end by about 10% before settling on it.
    /// </summary>
    public static float EaseOutBack(float t)
    {
        float u = t - 1.0f;
        return u * u * ((BACK_OVERSHOOT + 1.0f) * u + BACK_OVERSHOOT) + 1.0f;
    }

    /// <summary>
    /// Dips below 0 at the start and overshoots past 1 near the end, about 10% each way.
    /// </summary>
    public static float EaseInOutBack(float t)
    {
        float s = BACK_OVERSHOOT * 1.525f;

        if (t < 0.5f)
        {
            float u = t * 2.0f;
            return 0.5f * (u * u * ((s + 1.0f) * u - s));
        }
        else
        {
            float u = t * 2.0f - 2.0f;
            return 0.5f * (u * u * ((s + 1.0f) * u + s) + 2.0f);
        }
    }

    /// <summary>
    /// Springs past 1 and wobbles back and forth around it, settling by t = 1.
    /// </summary>
    public static float EaseOutElastic(float t)
    {
        if (t <= 0.0f)
        {
            return 0.0f;
        }

        if (t >= 1.0f)
        {
            return 1.0f;
        }

        float period = 0.3f;
        return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin((t - period / 4.0f) * (2.0 * Math.PI) / period)) + 1.0f;
    }

    /// <summary>
    /// True when the circles overlap: the centres are closer than the sum of the radii (circles that
    /// only touch do not intersect).
    /// </summary>
    public static bool CirclesIntersect(float x1, float y1, float r1, float x2, float y2, float r2)
    {
        float dx = x2 - x1;
        float dy = y2 - y1;
        float r = r1 + r2;

        return dx * dx + dy * dy < r * r;
    }

    /// <summary>
    /// An opaque colour from 0xRRGGBB.
    /// </summary>
    public static Color GetColorFromHex(int hex)
    {
        return RXColor.GetColorFromHex((uint)hex);
    }
}
