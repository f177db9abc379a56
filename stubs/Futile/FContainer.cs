// Stand-in for Futile's FContainer: a node holding child nodes, drawn in order (the last child on top).
using System;
using System.Collections.Generic;
using UnityEngine;

public class FContainer : FNode
{
    protected List<FNode> _childNodes = new List<FNode>();

    public FContainer() : base()
    {
    }

    // Adds the node on top of the other children, taking it from its old container if it had one.
    public virtual void AddChild(FNode node)
    {
        int index = _childNodes.IndexOf(node);

        if (index >= 0)
        {
            MoveChildToIndex(node, _childNodes.Count - 1);
            return;
        }

        node.HandleAddedToContainer(this);
        _childNodes.Add(node);

        if (_isOnStage)
        {
            node.SetStage(_stage);
            node.HandleAddedToStage();
        }
    }

    public virtual void RemoveChild(FNode node)
    {
        if (node.container != this)
        {
            return;
        }

        node.HandleRemovedFromContainer();
        _childNodes.Remove(node);

        if (node.isOnStageInternal)
        {
            node.HandleRemovedFromStage();
            node.SetStage(null);
        }
    }

    internal void MoveChildToIndex(FNode node, int newIndex)
    {
        int oldIndex = _childNodes.IndexOf(node);

        if (oldIndex < 0 || oldIndex == newIndex)
        {
            return;
        }

        _childNodes.RemoveAt(oldIndex);
        _childNodes.Insert(newIndex, node);

        if (_stage != null)
        {
            _stage.HandleFacetsChanged();
        }
    }

    public int GetChildCount()
    {
        return _childNodes.Count;
    }

    public FNode GetChildAt(int childIndex)
    {
        return _childNodes[childIndex];
    }

    public override void HandleAddedToStage()
    {
        base.HandleAddedToStage();

        foreach (FNode child in _childNodes.ToArray())
        {
            child.SetStage(_stage);
            child.HandleAddedToStage();
        }
    }

    public override void HandleRemovedFromStage()
    {
        base.HandleRemovedFromStage();

        foreach (FNode child in _childNodes.ToArray())
        {
            child.HandleRemovedFromStage();
            child.SetStage(null);
        }
    }

    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        bool wasMatrixDirty = _isMatrixDirty;
        bool wasAlphaDirty = _isAlphaDirty;

        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);

        bool shouldForceChildrenDirty = shouldForceDirty || wasMatrixDirty || wasAlphaDirty;

        foreach (FNode child in _childNodes.ToArray())
        {
            child.Redraw(shouldForceChildrenDirty, shouldUpdateDepth);
        }
    }

    // The union of the children's rectangles, each taken through the child's position, scale and rotation.
    internal override Rect GetLocalBounds()
    {
        bool hasAny = false;
        float minX = 0.0f;
        float maxX = 0.0f;
        float minY = 0.0f;
        float maxY = 0.0f;

        foreach (FNode child in _childNodes)
        {
            Rect childRect = child.GetLocalBounds();

            if (childRect.width == 0.0f && childRect.height == 0.0f)
            {
                continue;
            }

            FMatrix matrix = child.GetLocalMatrix();
            Vector2[] corners = new Vector2[]
            {
                new Vector2(childRect.xMin, childRect.yMin),
                new Vector2(childRect.xMax, childRect.yMin),
                new Vector2(childRect.xMax, childRect.yMax),
                new Vector2(childRect.xMin, childRect.yMax)
            };

            foreach (Vector2 corner in corners)
            {
                Vector2 p = matrix.Transform(corner);

                if (!hasAny)
                {
                    minX = maxX = p.x;
                    minY = maxY = p.y;
                    hasAny = true;
                }
                else
                {
                    minX = Math.Min(minX, p.x);
                    maxX = Math.Max(maxX, p.x);
                    minY = Math.Min(minY, p.y);
                    maxY = Math.Max(maxY, p.y);
                }
            }
        }

        return new Rect(minX, minY, maxX - minX, maxY - minY);
    }
}
