// Stand-in for Futile's FLabelShadow: a label drawn with a drop shadow (the shadow settings are kept).
using System;
using UnityEngine;

public class FLabelShadow : FLabel
{
    private float _shadowOffsetX = 1.0f;
    private float _shadowOffsetY = -1.0f;
    private float _shadowAlpha = 0.5f;

    public FLabelShadow(string fontName, string text) : base(fontName, text)
    {
    }

    public float shadowOffsetX
    {
        get { return _shadowOffsetX; }
        set { _shadowOffsetX = value; }
    }

    public float shadowOffsetY
    {
        get { return _shadowOffsetY; }
        set { _shadowOffsetY = value; }
    }

    public float shadowAlpha
    {
        get { return _shadowAlpha; }
        set { _shadowAlpha = Math.Max(0.0f, Math.Min(1.0f, value)); }
    }

    // The colour of the text itself (the same as color).
    public Color textColor
    {
        get { return color; }
        set { color = value; }
    }
}
