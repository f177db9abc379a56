/*
 * Represents one platform: a sprite hung from its top edge, a right-aligned number label and an
 * optional left-aligned record label. Layers pools these objects, so Reset returns one to red, its
 * fitted width and no record before reuse. Clear starts a quick fade to green and SetRecord marks
 * the layer orange with a name. Update plays out the colour fade and a short bounce, which Layers
 * adds to the layer's y through bounceHeight.
 */
using UnityEngine;

public class Layer : FSpacer
{   
    public float gameY;
    
    private int    _layerNr;
    public Layer   nextLayer;
    
    private float        _baseWidth;
    private FSprite      _element;
    private FLabelShadow _labelNr;
    private FLabelShadow _labelRecord;
    private Color        _colorSource;
    private Color        _colorDest;
    private float        _colorProgress;
    public bool          isRecord;
    
    private bool  _bouncing;
    private float _bounceProgress;
    private float _bounceHeight;
    
    public Layer() : base (FSpacerType.Horizontal, false)
    {
        autoUpdate = false;
        
        FAtlasElement platformElement = Futile.atlasManager.GetElementWithName("Platform");
        
        _element = new FSprite(platformElement);
        // Anchoring at the top makes the layer's y the platform's top surface, with the sprite
        // hanging below it.
        _element.anchorY = 1.0f;
        AddChild(_element);
        
        // The sprite is fitted to the screen: wider art shrinks to the screen width, and art over
        // 93% of it stretches to fill. At a screen width of 320, 300 becomes 320 (0.9375) while
        // 290 stays 290 (0.906).
        if (platformElement.sourceSize.x > Futile.screen.width)
        {
            _element.width = Futile.screen.width;
        }
        else if (platformElement.sourceSize.x < Futile.screen.width &&
                 platformElement.sourceSize.x / Futile.screen.width > 0.93f)
        {
            _element.width = Futile.screen.width;
        }
        
        // This fitted width is what Reset restores.
        _baseWidth = _element.width;
        
        _labelNr = new FLabelShadow("Font", "Test");
        _labelNr.anchorX = 1.0f;
        _labelNr.x = _element.width * 0.5f - Defines.GUI_SPACING;
        _labelNr.y = -platformElement.sourceRect.height * 0.5f + 3.0f;
        _labelNr.alpha = 0.75f;
        AddStaticChild(_labelNr);
        
        // The record label is built here but only added to the layer by SetRecord.
        _labelRecord = new FLabelShadow("Font", ".");
        _labelRecord.anchorX = 0.0f;
        _labelRecord.x = -_element.width * 0.5f + Defines.GUI_SPACING;
        _labelRecord.y = -platformElement.sourceRect.height * 0.5f + 3.0f;
        _labelRecord.alpha = 0.75f;
        
        UpdatePositions();
    }
    
    private void SetColor (Color newColor)
    {
        _element.color = newColor;
    }
    
    public void Reset ()
    {
        isRecord = false;
        
        _element.width = _baseWidth;
        
        // Setting source and destination to the same colour stops any fade in Update.
        _colorSource = RXColor.GetColorFromHex(0xF4514A); // Red
        _colorDest = _colorSource;
        SetColor(_colorSource);
        
        _bouncing = false;
        _bounceProgress = 0.0f;
        _bounceHeight = 0.0f;
        
        _labelNr.alpha = 0.75f;
        _labelRecord.alpha = 0.75f;
        // Taking the record label off stage also makes HideLabels and ShowLabels skip it.
        _labelRecord.RemoveFromContainer();
    }
    
    /// <summary>
    /// Fades from the current colour to green over 0.1 s in Update. Clearing isRecord means
    /// confetti for a record layer fires only on the first landing.
    /// </summary>
    public void Clear ()
    {
        _colorProgress = 0.0f;
        _colorSource = _element.color;
        _colorDest = RXColor.GetColorFromHex(0x4AF47E); // Green
        
        isRecord = false;
    }
    
    public void HideLabels ()
    {
        _labelNr.alpha = 0.0f;
        
        if (_labelRecord.stage != null)
        {
            _labelRecord.alpha = 0.0f;
        }
    }
    
    public void ShowLabels ()
    {
        // Both labels fade to 0.75 alpha over 0.3 s.
        Go.to(_labelNr, 0.3f, new TweenConfig().floatProp("alpha", 0.75f));
        
        if (_labelRecord.stage != null)
        {
            Go.to(_labelRecord, 0.3f, new TweenConfig().floatProp("alpha", 0.75f));
        }
    }
    
    /// <summary>
    /// Drops one more character per pass and appends "..." until the rendered width fits; for
    /// example "ABCDEFG" tries "ABCDEF..." and then "ABCDE...".
    /// </summary>
    private void TruncateLabelToWidth (FLabelShadow label, float width)
    {
        if (label.textRect.width <= width)
        {
            return;
        }
        
        string text = label.text;
        int ii = 1;
        
        while (label.textRect.width > width)
        {
            label.text = text.Substring(0, text.Length - ii) + "...";
            ii++;
        }
    }
    
    /// <summary>
    /// The name may use the platform width minus the number label and four GUI spacings. With
    /// changeColor false the current colour is kept.
    /// </summary>
    public void SetRecord (string name, bool changeColor = true)
    {
        _labelRecord.text = name;
        
        if (_labelRecord.stage == null)
        {
            AddStaticChild(_labelRecord);
        }
        
        float maxWidth = width - _labelNr.width - (Defines.GUI_SPACING * 4);
        TruncateLabelToWidth(_labelRecord, maxWidth);
        
        if (changeColor)
        {
            _colorSource = RXColor.GetColorFromHex(0xF4964A); // Orange
            _colorDest = _colorSource;
            SetColor(_colorSource);
        }
        
        isRecord = true;
    }
    
    /// <summary>
    /// Ignored while a bounce is running, so repeated landings don't restart it.
    /// </summary>
    public void Bounce ()
    {
        if (_bouncing == false)
        {
            _bouncing = true;
            _bounceProgress = 0;
            _bounceHeight = 0.0f;
        }
    }
    
    public void Update (float time)
    {
        if (_colorSource != _colorDest)
        {
            // The fade runs over 0.1 s; the final assignment removes any overshoot past 1.
            _colorProgress += time * 10.0f;
            SetColor(Color.Lerp(_colorSource, _colorDest, _colorProgress));
            
            if (_colorProgress >= 1.0f)
            {
                _colorSource = _colorDest;
                SetColor(_colorDest);
            }
        }
        
        if (_bouncing)
        {
            // A bounce lasts 1/7 s; the curve is scaled by 8 and negated so the platform dips.
            _bounceProgress += time * 7.0f;
            _bounceHeight = -NMMath.C_curve(_bounceProgress) * 8;
            
            if (_bounceProgress >= 1.0f)
            {
                _bouncing = false;
                _bounceProgress = 0.0f;
                _bounceHeight = 0.0f;
            }
        }
    }
    
    public float width {
        get
        {
            return _element.width;
        }
        set
        {
            _element.width = value;
        }
    }
    
    public float height {
        get
        {
            return _element.height;
        }
    }
    
    public int layerNr {
        get
        {
            return _layerNr;
        }
        set
        {
            _layerNr = value;
            // The number label always shows the current layer number.
            _labelNr.text = "" + _layerNr;
        }
    }
    
    public float bounceHeight
    {
        get
        {
            return _bounceHeight;
        }
    }
}
