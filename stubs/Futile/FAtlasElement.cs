// Stand-in for Futile's FAtlasElement: one named image of an atlas, sized in points, with its uv corners.
using System;
using UnityEngine;

public class FAtlasElement
{
    public string name;
    public FAtlas atlas;

    // The untrimmed size of the image, in points.
    public Vector2 sourceSize;

    // Where the stored (possibly trimmed) pixels sit inside the source size, in points.
    public Rect sourceRect;

    // The element's part of the atlas texture, 0..1, origin bottom-left.
    public Vector2 uvTopLeft;
    public Vector2 uvTopRight;
    public Vector2 uvBottomRight;
    public Vector2 uvBottomLeft;

    internal FAtlasElement(string name, FAtlas atlas, Vector2 sourceSize, Rect sourceRect, Rect uvRect)
    {
        this.name = name;
        this.atlas = atlas;
        this.sourceSize = sourceSize;
        this.sourceRect = sourceRect;
        uvTopLeft = new Vector2(uvRect.xMin, uvRect.yMax);
        uvTopRight = new Vector2(uvRect.xMax, uvRect.yMax);
        uvBottomRight = new Vector2(uvRect.xMax, uvRect.yMin);
        uvBottomLeft = new Vector2(uvRect.xMin, uvRect.yMin);
    }
}
