// Stand-in for Futile's FSliceButton: a button whose face is a slice sprite of any width and height,
// with an optional label (labelA); it takes a touch in its face and signals the release.
using System;
using UnityEngine;

public class FSliceButton : FContainer, FSingleTouchableInterface
{
    public delegate void FSliceButtonSignalDelegate(FSliceButton button);

    public event FSliceButtonSignalDelegate SignalRelease;

    public float expansionAmount = 10.0f;

    private FSliceSprite _sprite;
    private FAtlasElement _upElement;
    private FAtlasElement _downElement;
    private FLabel _labelA = null;

    public FSliceButton(float width, float height, string upElementName, string downElementName) : base()
    {
        _upElement = Futile.atlasManager.GetElementWithName(upElementName);
        _downElement = Futile.atlasManager.GetElementWithName(downElementName);

        _sprite = new FSliceSprite(_upElement, width, height, 10.0f, 10.0f, 10.0f, 10.0f);
        AddChild(_sprite);
    }

    // A label on the face, scaled by scale and moved up by offsetY.
    public FLabel AddLabelA(string fontName, string text, float scale, float offsetY, Color color)
    {
        if (_labelA != null)
        {
            _labelA.RemoveFromContainer();
        }

        _labelA = new FLabel(fontName, text);
        _labelA.scale = scale;
        _labelA.y = offsetY;
        _labelA.color = color;
        AddChild(_labelA);
        return _labelA;
    }

    public override void HandleAddedToStage()
    {
        base.HandleAddedToStage();
        Futile.touchManager.AddSingleTouchTarget(this);
    }

    public override void HandleRemovedFromStage()
    {
        base.HandleRemovedFromStage();
        Futile.touchManager.RemoveSingleTouchTarget(this);
        SetTouchDown(false);
    }

    private void SetTouchDown(bool isTouchDown)
    {
        FAtlasElement element = isTouchDown ? _downElement : _upElement;

        if (_sprite.element != element)
        {
            _sprite.element = element;
        }
    }

    private bool IsTouchInside(FTouch touch)
    {
        Vector2 touchPos = GlobalToLocal(touch.position);
        return _sprite.textureRect.CloneWithExpansion(expansionAmount).Contains(touchPos);
    }

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        if (!_isOnStage || !IsVisibleUpTheTree() || !IsTouchInside(touch))
        {
            return false;
        }

        SetTouchDown(true);
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
        SetTouchDown(IsTouchInside(touch));
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
        SetTouchDown(false);

        if (IsTouchInside(touch) && SignalRelease != null)
        {
            SignalRelease(this);
        }
    }

    public float width
    {
        get { return _sprite.width; }
        set { _sprite.width = value; }
    }

    public FLabel labelA
    {
        get { return _labelA; }
    }
}
