// Stand-in for Futile's FNode: a node of the scene graph with its transform, alpha, container and stage.
using System;
using UnityEngine;

public class FNode
{
    protected float _x = 0.0f;
    protected float _y = 0.0f;
    protected float _scaleX = 1.0f;
    protected float _scaleY = 1.0f;
    protected float _rotation = 0.0f;
    protected float _alpha = 1.0f;
    protected bool _isVisible = true;

    protected FContainer _container = null;
    protected FStage _stage = null;
    protected bool _isOnStage = false;

    protected FMatrix _matrix = new FMatrix();
    protected FMatrix _concatenatedMatrix = new FMatrix();
    protected bool _isMatrixDirty = true;

    protected float _concatenatedAlpha = 1.0f;
    protected bool _isAlphaDirty = true;

    private Futile.FutileUpdateDelegate _updateDelegate = null;
    private bool _isSingleTouchEnabled = false;

    public FNode()
    {
    }

    // Called by the stage every frame, in drawing order.
    public virtual void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
    }

    /// <summary>
    /// shouldUpdateDepth is ignored in this stub. Futile's FNode instead takes a fresh depth from
    /// its stage's running counter when the flag is set, and that depth gives facets their drawing
    /// order.
    /// </summary>
    protected void UpdateDepthMatrixAlpha(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        if (shouldForceDirty || _isMatrixDirty)
        {
            _isMatrixDirty = false;
            _matrix.SetScaleThenRotate(_x, _y, _scaleX, _scaleY, _rotation);

            if (_container != null)
            {
                _concatenatedMatrix.ConcatAndCopyValues(_matrix, _container._concatenatedMatrix);
            }
            else
            {
                _concatenatedMatrix.CopyValues(_matrix);
            }
        }

        if (shouldForceDirty || _isAlphaDirty)
        {
            _isAlphaDirty = false;
            // An invisible node draws at alpha 0, and so does everything below it.
            float ownAlpha = _isVisible ? _alpha : 0.0f;

            if (_container != null)
            {
                _concatenatedAlpha = _container._concatenatedAlpha * ownAlpha;
            }
            else
            {
                _concatenatedAlpha = ownAlpha;
            }
        }
    }

    internal bool isOnStageInternal
    {
        get { return _isOnStage; }
    }

    // The node's own matrix (position, scale, rotation) in its container's space.
    internal FMatrix GetLocalMatrix()
    {
        FMatrix local = new FMatrix();
        local.SetScaleThenRotate(_x, _y, _scaleX, _scaleY, _rotation);
        return local;
    }

    // The node's matrix to global space, computed now from the chain of containers (not cached).
    internal FMatrix GetFreshConcatenatedMatrix()
    {
        FMatrix local = GetLocalMatrix();

        if (_container == null)
        {
            return local;
        }

        FMatrix result = new FMatrix();
        result.ConcatAndCopyValues(local, _container.GetFreshConcatenatedMatrix());
        return result;
    }

    public Vector2 LocalToGlobal(Vector2 localVector)
    {
        return GetFreshConcatenatedMatrix().Transform(localVector);
    }

    public Vector2 GlobalToLocal(Vector2 globalVector)
    {
        FMatrix inverse = GetFreshConcatenatedMatrix();
        inverse.Invert();
        return inverse.Transform(globalVector);
    }

    // True when this node and every container above it have isVisible set.
    internal bool IsVisibleUpTheTree()
    {
        FNode node = this;

        while (node != null)
        {
            if (!node._isVisible)
            {
                return false;
            }
            node = node._container;
        }

        return true;
    }

    // The node's own rectangle in its local space (before its scale), used by FSpacer's layout.
    internal virtual Rect GetLocalBounds()
    {
        return new Rect(0.0f, 0.0f, 0.0f, 0.0f);
    }

    internal void HandleAddedToContainer(FContainer container)
    {
        if (_container != container)
        {
            if (_container != null)
            {
                _container.RemoveChild(this);
            }
            _container = container;
            _isMatrixDirty = true;
            _isAlphaDirty = true;
        }
    }

    internal void HandleRemovedFromContainer()
    {
        _container = null;
        _isMatrixDirty = true;
        _isAlphaDirty = true;
    }

    internal void SetStage(FStage stage)
    {
        _stage = stage;
    }

    public virtual void HandleAddedToStage()
    {
        _isOnStage = true;
        _isMatrixDirty = true;
        _isAlphaDirty = true;

        if (_updateDelegate != null)
        {
            Futile.instance.SignalUpdate += _updateDelegate;
        }

        if (_isSingleTouchEnabled)
        {
            Futile.touchManager.AddSingleTouchTarget((FSingleTouchableInterface)this);
        }

        if (_stage != null)
        {
            _stage.HandleFacetsChanged();
        }
    }

    public virtual void HandleRemovedFromStage()
    {
        _isOnStage = false;

        if (_updateDelegate != null)
        {
            Futile.instance.SignalUpdate -= _updateDelegate;
        }

        if (_isSingleTouchEnabled)
        {
            Futile.touchManager.RemoveSingleTouchTarget((FSingleTouchableInterface)this);
        }

        if (_stage != null)
        {
            _stage.HandleFacetsChanged();
        }
    }

    // One handler per node; it is called on Futile's update signal only while the node is on a stage.
    public void ListenForUpdate(Futile.FutileUpdateDelegate handleUpdateCallback)
    {
        if (_updateDelegate != null && _isOnStage)
        {
            Futile.instance.SignalUpdate -= _updateDelegate;
        }

        _updateDelegate = handleUpdateCallback;

        if (_updateDelegate != null && _isOnStage)
        {
            Futile.instance.SignalUpdate += _updateDelegate;
        }
    }

    public void RemoveListenForUpdate()
    {
        if (_updateDelegate != null && _isOnStage)
        {
            Futile.instance.SignalUpdate -= _updateDelegate;
        }

        _updateDelegate = null;
    }

    // The node (which must be an FSingleTouchableInterface) is a touch target while it is on a stage.
    public void EnableSingleTouch()
    {
        if (!(this is FSingleTouchableInterface))
        {
            throw new FutileException("EnableSingleTouch needs a node that implements FSingleTouchableInterface");
        }

        if (_isSingleTouchEnabled)
        {
            return;
        }

        _isSingleTouchEnabled = true;

        if (_isOnStage)
        {
            Futile.touchManager.AddSingleTouchTarget((FSingleTouchableInterface)this);
        }
    }

    public void DisableSingleTouch()
    {
        if (!_isSingleTouchEnabled)
        {
            return;
        }

        _isSingleTouchEnabled = false;

        if (_isOnStage)
        {
            Futile.touchManager.RemoveSingleTouchTarget((FSingleTouchableInterface)this);
        }
    }

    public void RemoveFromContainer()
    {
        if (_container != null)
        {
            _container.RemoveChild(this);
        }
    }

    public void MoveToFront()
    {
        if (_container != null)
        {
            _container.MoveChildToIndex(this, _container.GetChildCount() - 1);
        }
    }

    public void MoveToBack()
    {
        if (_container != null)
        {
            _container.MoveChildToIndex(this, 0);
        }
    }

    public float x
    {
        get { return _x; }
        set { _x = value; _isMatrixDirty = true; }
    }

    public float y
    {
        get { return _y; }
        set { _y = value; _isMatrixDirty = true; }
    }

    public float scaleX
    {
        get { return _scaleX; }
        set { _scaleX = value; _isMatrixDirty = true; }
    }

    public float scaleY
    {
        get { return _scaleY; }
        set { _scaleY = value; _isMatrixDirty = true; }
    }

    // Reads scaleX; setting it sets both axes.
    public float scale
    {
        get { return _scaleX; }
        set { _scaleX = value; _scaleY = value; _isMatrixDirty = true; }
    }

    // In degrees, clockwise.
    public float rotation
    {
        get { return _rotation; }
        set { _rotation = value; _isMatrixDirty = true; }
    }

    public float alpha
    {
        get { return _alpha; }
        set
        {
            float newAlpha = Math.Max(0.0f, Math.Min(1.0f, value));
            if (_alpha != newAlpha)
            {
                _alpha = newAlpha;
                _isAlphaDirty = true;
            }
        }
    }

    public bool isVisible
    {
        get { return _isVisible; }
        set
        {
            if (_isVisible != value)
            {
                _isVisible = value;
                _isAlphaDirty = true;
            }
        }
    }

    public FContainer container
    {
        get { return _container; }
    }

    public FStage stage
    {
        get { return _stage; }
    }
}
