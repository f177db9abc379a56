// Stand-in for Futile's FLabel: a line (or lines) of text in a bitmap font, measured from the glyphs.
// The glyphs are not drawn; textRect is what the callers lay out with.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FLabel : FNode
{
    protected FFont _font;
    protected string _text;
    protected FTextParams _textParams;
    protected Color _color = Color.white;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;
    protected Rect _textRect;

    private float _textWidth;
    private float _textHeight;

    public FLabel(string fontName, string text) : this(fontName, text, null)
    {
    }

    public FLabel(string fontName, string text, FTextParams textParams) : base()
    {
        _font = Futile.atlasManager.GetFontWithName(fontName);
        _textParams = textParams;
        _text = text != null ? text : string.Empty;
        Measure();
    }

    // Splits the text into the lines it is drawn as: one per '\n' (FLabelWrap also breaks long lines).
    internal virtual string[] SplitIntoLines(string text)
    {
        return text.Split('\n');
    }

    internal float MeasureLineWidth(string line)
    {
        float lineWidth = 0.0f;

        foreach (char c in line)
        {
            FCharInfo charInfo = _font.GetElementForChar(c);

            if (charInfo != null)
            {
                lineWidth += charInfo.xadvance;
            }
        }

        return lineWidth;
    }

    internal void Measure()
    {
        string[] lines = SplitIntoLines(_text);
        FTextParams textParams = _textParams != null ? _textParams : _font.textParams;
        float lineHeight = _font.lineHeight + textParams.lineHeightOffset;

        _textWidth = 0.0f;

        foreach (string line in lines)
        {
            _textWidth = Math.Max(_textWidth, MeasureLineWidth(line));
        }

        _textHeight = lines.Length * lineHeight;
        UpdateTextRect();
    }

    private void UpdateTextRect()
    {
        _textRect = new Rect(-_anchorX * _textWidth, -_anchorY * _textHeight, _textWidth, _textHeight);
    }

    internal override Rect GetLocalBounds()
    {
        return _textRect;
    }

    public string text
    {
        get { return _text; }
        set
        {
            string newText = value != null ? value : string.Empty;
            if (_text != newText)
            {
                _text = newText;
                Measure();
            }
        }
    }

    // The text's rectangle in local points around the anchor, before the label's scale.
    public Rect textRect
    {
        get { return _textRect; }
    }

    // The text's size with the label's scale.
    public float width
    {
        get { return _textRect.width * _scaleX; }
    }

    public float height
    {
        get { return _textRect.height * _scaleY; }
    }

    public float anchorX
    {
        get { return _anchorX; }
        set { _anchorX = value; UpdateTextRect(); }
    }

    public float anchorY
    {
        get { return _anchorY; }
        set { _anchorY = value; UpdateTextRect(); }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; _isAlphaDirty = true; }
    }
}
