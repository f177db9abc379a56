// Stand-in for Futile's FSliceSprite: an element stretched to a width and height. Only the outer quad
// is written to the render layer.
using System;
using UnityEngine;

public class FSliceSprite : FSprite
{
    private float _width;
    private float _height;

    public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
        : this(Futile.atlasManager.GetElementWithName(elementName), width, height, insetTop, insetRight, insetBottom, insetLeft)
    {
    }

    public FSliceSprite(FAtlasElement element, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
        : base()
    {
        _width = width;
        _height = height;

        Init(FFacetType.Quad, element, 1);
    }

    public override void UpdateLocalVertices()
    {
        _textureRect = new Rect(-_anchorX * _width, -_anchorY * _height, _width, _height);

        _localVertices[0] = new Vector2(_textureRect.xMin, _textureRect.yMax);
        _localVertices[1] = new Vector2(_textureRect.xMax, _textureRect.yMax);
        _localVertices[2] = new Vector2(_textureRect.xMax, _textureRect.yMin);
        _localVertices[3] = new Vector2(_textureRect.xMin, _textureRect.yMin);

        _isMeshDirty = true;
    }

    // The sliced size in local points (the node's scale is not included).
    public override float width
    {
        get { return _width; }
        set
        {
            _width = value;
            UpdateLocalVertices();
        }
    }

    public override float height
    {
        get { return _height; }
        set
        {
            _height = value;
            UpdateLocalVertices();
        }
    }
}
