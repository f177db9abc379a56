// Stand-in for Futile's FSprite: one atlas element drawn as a quad, with colour, anchor and size.
using System;
using UnityEngine;

public class FSprite : FFacetNode
{
    protected FAtlasElement _element;
    protected Color _color = Color.white;
    protected Color _alphaColor = Color.white;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;
    protected Rect _textureRect;
    protected Vector2[] _localVertices = new Vector2[4];
    protected bool _isMeshDirty = false;

    // For subclasses that call Init themselves.
    protected FSprite() : base()
    {
    }

    public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName))
    {
    }

    public FSprite(FAtlasElement element) : base()
    {
        Init(FFacetType.Quad, element, 1);
    }

    protected void Init(FFacetType facetType, FAtlasElement element, int numberOfFacetsNeeded)
    {
        _element = element;
        base.Init(facetType, element.atlas, numberOfFacetsNeeded);
        _isAlphaDirty = true;
        UpdateLocalVertices();
    }

    public void SetElementByName(string elementName)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }

    // The element's rectangle around the anchor, in local (unscaled) points; the quad's corners.
    public virtual void UpdateLocalVertices()
    {
        // The quad spans the element's whole sourceSize, so a trimmed element is stretched over
        // its untrimmed size; Futile's FSprite instead places the corners by the element's
        // sourceRect and leaves the trimmed margins empty.
        float width = _element.sourceSize.x;
        float height = _element.sourceSize.y;
        _textureRect = new Rect(-_anchorX * width, -_anchorY * height, width, height);

        _localVertices[0] = new Vector2(_textureRect.xMin, _textureRect.yMax);
        _localVertices[1] = new Vector2(_textureRect.xMax, _textureRect.yMax);
        _localVertices[2] = new Vector2(_textureRect.xMax, _textureRect.yMin);
        _localVertices[3] = new Vector2(_textureRect.xMin, _textureRect.yMin);

        _isMeshDirty = true;
    }

    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        bool wasMatrixDirty = _isMatrixDirty;
        bool wasAlphaDirty = _isAlphaDirty;

        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);

        if (shouldUpdateDepth)
        {
            UpdateFacets();
        }

        if (wasMatrixDirty || shouldForceDirty || shouldUpdateDepth)
        {
            _isMeshDirty = true;
        }

        if (wasAlphaDirty || shouldForceDirty)
        {
            _alphaColor = new Color(_color.r, _color.g, _color.b, _color.a * _concatenatedAlpha);
            _isMeshDirty = true;
        }

        if (_isMeshDirty)
        {
            PopulateRenderLayer();
        }
    }

    public override void PopulateRenderLayer()
    {
        if (_isOnStage && _firstFacetIndex != -1)
        {
            _isMeshDirty = false;

            int vertexIndex = _firstFacetIndex * 4;
            Vector3[] vertices = _renderLayer.vertices;
            Vector2[] uvs = _renderLayer.uvs;
            Color[] colors = _renderLayer.colors;

            for (int i = 0; i < 4; i++)
            {
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex + i], _localVertices[i], _meshZ);
                colors[vertexIndex + i] = _alphaColor;
            }

            uvs[vertexIndex] = _element.uvTopLeft;
            uvs[vertexIndex + 1] = _element.uvTopRight;
            uvs[vertexIndex + 2] = _element.uvBottomRight;
            uvs[vertexIndex + 3] = _element.uvBottomLeft;

            _renderLayer.HandleVertsChange();
        }
    }

    internal override Rect GetLocalBounds()
    {
        return _textureRect;
    }

    public FAtlasElement element
    {
        get { return _element; }
        set
        {
            if (_element != value)
            {
                bool isAtlasDifferent = value.atlas != _atlas;
                _element = value;

                if (isAtlasDifferent)
                {
                    _atlas = value.atlas;
                    if (_stage != null)
                    {
                        _stage.HandleFacetsChanged();
                    }
                }

                UpdateLocalVertices();
            }
        }
    }

    public Color color
    {
        get { return _color; }
        set
        {
            if (_color != value)
            {
                _color = value;
                _isAlphaDirty = true;
            }
        }
    }

    public virtual float width
    {
        get { return _scaleX * _textureRect.width; }
        set { scaleX = value / _textureRect.width; }
    }

    public virtual float height
    {
        get { return _scaleY * _textureRect.height; }
        set { scaleY = value / _textureRect.height; }
    }

    /// <summary>
    /// Only anchorY can be set in this stub; Futile's FSprite also has anchorX and SetAnchor, so
    /// here _anchorX stays 0.5 unless a subclass changes it.
    /// </summary>
    public float anchorY
    {
        get { return _anchorY; }
        set
        {
            if (_anchorY != value)
            {
                _anchorY = value;
                UpdateLocalVertices();
            }
        }
    }

    // The quad in local points, before the sprite's scale.
    public Rect textureRect
    {
        get { return _textureRect; }
    }
}
