// Stand-in for Futile's RXColor: colour helpers (HSL and hex).
using System;
using UnityEngine;

public static class RXColor
{
    // hue wraps around 0..1; saturation and luminance 0..1.
    public static Color ColorFromHSL(float hue, float saturation, float luminance)
    {
        float h = hue - (float)Math.Floor(hue);
        float s = Math.Max(0.0f, Math.Min(1.0f, saturation));
        float l = Math.Max(0.0f, Math.Min(1.0f, luminance));

        if (s == 0.0f)
        {
            return new Color(l, l, l, 1.0f);
        }

        float q = l < 0.5f ? l * (1.0f + s) : l + s - l * s;
        float p = 2.0f * l - q;

        return new Color(HueToChannel(p, q, h + 1.0f / 3.0f), HueToChannel(p, q, h), HueToChannel(p, q, h - 1.0f / 3.0f), 1.0f);
    }

    private static float HueToChannel(float p, float q, float t)
    {
        if (t < 0.0f)
        {
            t += 1.0f;
        }
        if (t > 1.0f)
        {
            t -= 1.0f;
        }

        if (t < 1.0f / 6.0f)
        {
            return p + (q - p) * 6.0f * t;
        }
        if (t < 0.5f)
        {
            return q;
        }
        if (t < 2.0f / 3.0f)
        {
            return p + (q - p) * (2.0f / 3.0f - t) * 6.0f;
        }
        return p;
    }

    // 0xRRGGBB, opaque.
    public static Color GetColorFromHex(uint hex)
    {
        float r = ((hex >> 16) & 0xFF) / 255.0f;
        float g = ((hex >> 8) & 0xFF) / 255.0f;
        float b = (hex & 0xFF) / 255.0f;
        return new Color(r, g, b, 1.0f);
    }
}
