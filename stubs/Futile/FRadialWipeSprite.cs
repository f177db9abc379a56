// Stand-in for Futile's FRadialWipeSprite: a sprite showing only a pie slice (percentage) of its element.
// The slice is kept; the full quad is what reaches the render layer.
using System;

public class FRadialWipeSprite : FSprite
{
    private bool _isClockwise;
    private float _baseAngle;
    private float _percentage;

    public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage)
        : base(elementName)
    {
        _isClockwise = isClockwise;
        _baseAngle = baseAngle;
        _percentage = Math.Max(0.0f, Math.Min(1.0f, percentage));
    }
}
