// Stand-in for Futile's FBicolorSprite: a sprite with a vertical gradient from bottomColor to topColor.
using System;
using UnityEngine;

public class FBicolorSprite : FSprite
{
    private Color _topColor = Color.white;
    private Color _bottomColor = Color.white;

    public FBicolorSprite(string elementName) : base(elementName)
    {
    }

    public override void PopulateRenderLayer()
    {
        if (_isOnStage && _firstFacetIndex != -1)
        {
            base.PopulateRenderLayer();

            // The top corners take the top colour, the bottom ones the bottom colour.
            int vertexIndex = _firstFacetIndex * 4;
            Color top = new Color(_topColor.r, _topColor.g, _topColor.b, _topColor.a * _alphaColor.a);
            Color bottom = new Color(_bottomColor.r, _bottomColor.g, _bottomColor.b, _bottomColor.a * _alphaColor.a);
            _renderLayer.colors[vertexIndex] = top;
            _renderLayer.colors[vertexIndex + 1] = top;
            _renderLayer.colors[vertexIndex + 2] = bottom;
            _renderLayer.colors[vertexIndex + 3] = bottom;
        }
    }

    public Color topColor
    {
        get { return _topColor; }
        set { _topColor = value; _isMeshDirty = true; }
    }

    public Color bottomColor
    {
        get { return _bottomColor; }
        set { _bottomColor = value; _isMeshDirty = true; }
    }
}
