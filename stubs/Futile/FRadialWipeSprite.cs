// Stand-in for Futile's FRadialWipeSprite: a sprite showing a pie slice of its element.
// Nothing is drawn, so the full quad is what reaches the render layer.
using System;

public class FRadialWipeSprite : FSprite
{
    public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage)
        : base(elementName)
    {
    }
}
