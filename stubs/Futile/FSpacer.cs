// Stand-in for FSpacer, the layout container used with Futile in this game. UpdatePositions lays the
// children out: Vertical stacks them top to bottom, Horizontal left to right, each centred across,
// separated by spacing, inside the margins, the whole centred on the spacer's origin. width and height
// are the result (and can be set). Children added with AddStaticChild are not laid out.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FSpacer : FContainer
{
    public float spacing = 0.0f;
    public float marginTop = 0.0f;
    public float marginBottom = 0.0f;
    public float marginLeft = 0.0f;
    public float marginRight = 0.0f;
    public bool autoUpdate;

    private FSpacerType _type;
    private List<FNode> _layoutChildren = new List<FNode>();
    private float _width = 0.0f;
    private float _height = 0.0f;

    public FSpacer(FSpacerType type, bool autoUpdate = true) : base()
    {
        _type = type;
        this.autoUpdate = autoUpdate;
    }

    // Adds the child to the layout (on top); with autoUpdate the layout is done again at once.
    public override void AddChild(FNode node)
    {
        base.AddChild(node);

        _layoutChildren.Remove(node);
        _layoutChildren.Add(node);

        if (autoUpdate)
        {
            UpdatePositions();
        }
    }

    // Adds the child without making it part of the layout; it keeps the position it is given.
    public void AddStaticChild(FNode node)
    {
        base.AddChild(node);
        _layoutChildren.Remove(node);
    }

    public override void RemoveChild(FNode node)
    {
        base.RemoveChild(node);
        _layoutChildren.Remove(node);
    }

    // The size a child takes in the layout: its rectangle times its scale.
    private static Vector2 GetLayoutSize(FNode node)
    {
        Rect bounds = node.GetLocalBounds();
        return new Vector2(Math.Abs(bounds.width * node.scaleX), Math.Abs(bounds.height * node.scaleY));
    }

    public void UpdatePositions()
    {
        int count = _layoutChildren.Count;
        Vector2[] sizes = new Vector2[count];
        float along = 0.0f;
        float across = 0.0f;

        for (int i = 0; i < count; i++)
        {
            sizes[i] = GetLayoutSize(_layoutChildren[i]);

            if (_type == FSpacerType.Vertical)
            {
                along += sizes[i].y;
                across = Math.Max(across, sizes[i].x);
            }
            else
            {
                along += sizes[i].x;
                across = Math.Max(across, sizes[i].y);
            }
        }

        if (count > 1)
        {
            along += spacing * (count - 1);
        }

        if (_type == FSpacerType.Vertical)
        {
            _width = across + marginLeft + marginRight;
            _height = along + marginTop + marginBottom;

            float centreX = (marginLeft - marginRight) * 0.5f;
            float cursorY = _height * 0.5f - marginTop;

            for (int i = 0; i < count; i++)
            {
                FNode child = _layoutChildren[i];
                child.x = centreX;
                child.y = cursorY - sizes[i].y * 0.5f;
                cursorY -= sizes[i].y + spacing;
            }
        }
        else
        {
            _width = along + marginLeft + marginRight;
            _height = across + marginTop + marginBottom;

            float centreY = (marginBottom - marginTop) * 0.5f;
            float cursorX = -_width * 0.5f + marginLeft;

            for (int i = 0; i < count; i++)
            {
                FNode child = _layoutChildren[i];
                child.x = cursorX + sizes[i].x * 0.5f;
                child.y = centreY;
                cursorX += sizes[i].x + spacing;
            }
        }
    }

    internal override Rect GetLocalBounds()
    {
        return new Rect(-_width * 0.5f, -_height * 0.5f, _width, _height);
    }

    public float width
    {
        get { return _width; }
        set { _width = value; }
    }

    public float height
    {
        get { return _height; }
        set { _height = value; }
    }

    public float halfHeight
    {
        get { return _height * 0.5f; }
    }

    // The laid-out area measured from its bottom-left corner (ScoresGraph shifts touches into
    // that space before testing them against it).
    public Rect bounds
    {
        get { return new Rect(0.0f, 0.0f, _width, _height); }
    }
}
