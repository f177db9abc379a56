// Stand-in for Futile's FScreen: the screen size in points (pixels divided by the display scale).
using System;

public class FScreen
{
    public float width;
    public float height;
    public float halfWidth;
    public float halfHeight;

    internal FScreen(int pixelWidth, int pixelHeight, float displayScale)
    {
        width = pixelWidth / displayScale;
        height = pixelHeight / displayScale;
        halfWidth = width * 0.5f;
        halfHeight = height * 0.5f;
    }
}
