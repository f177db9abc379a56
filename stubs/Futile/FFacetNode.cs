// Stand-in for Futile's FFacetNode: a node that draws quads from one atlas into a render layer.
// Nothing is rendered here: each facet node gets its own FRenderLayer sized to its facets, so the
// vertex code of the nodes (FSprite and the game's particle nodes) runs as it would.
using System;

public class FFacetNode : FNode
{
    protected FAtlas _atlas = null;
    protected int _numberOfFacetsNeeded = 0;
    protected FShader _shader = null;

    protected FRenderLayer _renderLayer = null;
    protected int _firstFacetIndex = -1;
    protected float _meshZ = 0.0f;

    private bool _hasInited = false;

    public FFacetNode() : base()
    {
    }

    protected void Init(FFacetType facetType, FAtlas atlas, int numberOfFacetsNeeded)
    {
        _atlas = atlas;
        _numberOfFacetsNeeded = numberOfFacetsNeeded;

        if (_shader == null)
        {
            _shader = FShader.Basic;
        }

        _hasInited = true;
    }

    // Hands the node a render layer with room for its facets; called when the stage updates depth.
    public virtual void UpdateFacets()
    {
        if (!_hasInited || _numberOfFacetsNeeded <= 0)
        {
            _firstFacetIndex = -1;
            return;
        }

        int vertexCount = _numberOfFacetsNeeded * 4;

        if (_renderLayer == null || _renderLayer.vertices.Length != vertexCount)
        {
            _renderLayer = new FRenderLayer(vertexCount);
        }

        _firstFacetIndex = 0;
    }

    public virtual void PopulateRenderLayer()
    {
    }

    public FShader shader
    {
        get { return _shader; }
        set
        {
            if (_shader != value)
            {
                _shader = value;
                if (_stage != null)
                {
                    _stage.HandleFacetsChanged();
                }
            }
        }
    }
}
