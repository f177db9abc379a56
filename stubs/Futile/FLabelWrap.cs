// Stand-in for Futile's FLabelWrap: a label that breaks its text at spaces so no line is wider than
// maxLineWidth (in the label's unscaled points); a single word wider than that gets a line of its own.
using System;
using System.Collections.Generic;
using System.Text;

public class FLabelWrap : FLabel
{
    private float _maxLineWidth;

    public FLabelWrap(string fontName, string text, float maxLineWidth) : this(fontName, text, maxLineWidth, null)
    {
    }

    public FLabelWrap(string fontName, string text, float maxLineWidth, FTextParams textParams) : base(fontName, text, textParams)
    {
        _maxLineWidth = maxLineWidth;
        Measure();
    }

    internal override string[] SplitIntoLines(string text)
    {
        List<string> lines = new List<string>();

        foreach (string paragraph in text.Split('\n'))
        {
            string[] words = paragraph.Split(' ');
            StringBuilder line = new StringBuilder();

            foreach (string word in words)
            {
                if (line.Length == 0)
                {
                    line.Append(word);
                    continue;
                }

                string candidate = line.ToString() + " " + word;

                // Before the constructor sets the width (0), nothing is broken.
                if (_maxLineWidth > 0.0f && MeasureLineWidth(candidate) > _maxLineWidth)
                {
                    lines.Add(line.ToString());
                    line.Clear();
                    line.Append(word);
                }
                else
                {
                    line.Append(" ").Append(word);
                }
            }

            lines.Add(line.ToString());
        }

        return lines.ToArray();
    }

    public float maxLineWidth
    {
        get { return _maxLineWidth; }
        set
        {
            if (_maxLineWidth != value)
            {
                _maxLineWidth = value;
                Measure();
            }
        }
    }
}
