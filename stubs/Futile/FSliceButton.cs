// Stand-in for Futile's FSliceButton: a button whose face is a slice sprite of any width and height,
// with an optional label (labelA); it takes a touch in its face and signals the release.
using System;
using UnityEngine;

public class FSliceButton : FButton
{
    public delegate void FSliceButtonSignalDelegate(FSliceButton button);

    public new event FSliceButtonSignalDelegate SignalRelease;

    public FSliceButton(float width, float height, string upElementName, string downElementName)
        : base(new FSliceSprite(upElementName, width, height, 10.0f, 10.0f, 10.0f, 10.0f), Futile.atlasManager.GetElementWithName(downElementName))
    {
    }

    // A label on the face, scaled by scale and moved up by offsetY.
    public FLabel AddLabelA(string fontName, string text, float scale, float offsetY, Color color)
    {
        AddLabel(fontName, text, color);
        _label.scale = scale;
        _label.y = offsetY;
        return _label;
    }

    protected override void SendRelease()
    {
        if (SignalRelease != null)
        {
            SignalRelease(this);
        }
    }

    public float width
    {
        get { return _sprite.width; }
        set { _sprite.width = value; }
    }

    public FLabel labelA
    {
        get { return _label; }
    }
}
