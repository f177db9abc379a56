// Stand-in for Futile's FButton: a sprite (and optional label) that takes a single touch landing in
// its hit rectangle and signals its release.
using System;
using UnityEngine;

public class FButton : FContainer, FSingleTouchableInterface
{
    public delegate void FButtonSignalDelegate(FButton button);

    public event FButtonSignalDelegate SignalRelease;

    public object data = null;
    public float expansionAmount = 10.0f;

    protected FSprite _sprite;
    protected FLabel _label = null;
    protected bool _isTouchDown = false;

    private FAtlasElement _upElement;
    private FAtlasElement _downElement;
    private Color _upColor = Color.white;
    private Color _downColor = Color.white;
    private bool _hasColors = false;
    private bool _hasHitRect = false;
    private Rect _hitRect;

    public FButton(string upElementName) : this(upElementName, null)
    {
    }

    public FButton(string upElementName, string downElementName) : base()
    {
        _upElement = Futile.atlasManager.GetElementWithName(upElementName);
        _downElement = downElementName != null ? Futile.atlasManager.GetElementWithName(downElementName) : _upElement;

        _sprite = new FSprite(_upElement);
        AddChild(_sprite);
    }

    // For buttons with another kind of face: the sprite shows its element when up, downElement when held.
    protected FButton(FSprite sprite, FAtlasElement downElement) : base()
    {
        _upElement = sprite.element;
        _downElement = downElement;

        _sprite = sprite;
        AddChild(_sprite);
    }

    public virtual FLabel AddLabel(string fontName, string text, Color color)
    {
        if (_label != null)
        {
            _label.RemoveFromContainer();
        }

        _label = new FLabel(fontName, text);
        _label.color = color;
        AddChild(_label);
        return _label;
    }

    // The sprite takes upColor, and downColor while the button is held.
    public void SetColors(Color upColor, Color downColor)
    {
        _upColor = upColor;
        _downColor = downColor;
        _hasColors = true;
        _sprite.color = _isTouchDown ? _downColor : _upColor;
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
        _isTouchDown = isTouchDown;

        if (_sprite.element != (isTouchDown ? _downElement : _upElement))
        {
            _sprite.element = isTouchDown ? _downElement : _upElement;
        }

        if (_hasColors)
        {
            _sprite.color = isTouchDown ? _downColor : _upColor;
        }
    }

    private bool IsTouchInside(FTouch touch)
    {
        Vector2 touchPos = GlobalToLocal(touch.position);
        Rect expandedRect = hitRect.CloneWithExpansion(expansionAmount);
        return expandedRect.Contains(touchPos);
    }

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // A hidden button (or one under a hidden container) takes no touch; alpha does not matter.
        if (!_isOnStage || !IsVisibleUpTheTree())
        {
            return false;
        }

        if (!IsTouchInside(touch))
        {
            return false;
        }

        // No signal is sent for the press in this stub, unlike Futile's FButton, which raises
        // SignalPress when a touch lands on it.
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

        // A release outside the expanded rectangle sends nothing here, whereas Futile's FButton
        // raises SignalReleaseOutside in that case.
        if (IsTouchInside(touch))
        {
            SendRelease();
        }
    }

    protected virtual void SendRelease()
    {
        if (SignalRelease != null)
        {
            SignalRelease(this);
        }
    }

    // In the button's space: the sprite's rectangle (with its position and scale) unless set.
    public Rect hitRect
    {
        get
        {
            if (_hasHitRect)
            {
                return _hitRect;
            }

            Rect spriteRect = _sprite.textureRect;
            float sx = _sprite.scaleX;
            float sy = _sprite.scaleY;
            float xMin = Math.Min(spriteRect.xMin * sx, spriteRect.xMax * sx);
            float yMin = Math.Min(spriteRect.yMin * sy, spriteRect.yMax * sy);
            return new Rect(_sprite.x + xMin, _sprite.y + yMin, Math.Abs(spriteRect.width * sx), Math.Abs(spriteRect.height * sy));
        }
        set
        {
            _hitRect = value;
            _hasHitRect = true;
        }
    }

    public FSprite sprite
    {
        get { return _sprite; }
    }

    public FLabel label
    {
        get { return _label; }
    }
}
