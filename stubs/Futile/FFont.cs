// Stand-in for Futile's FFont: a bitmap font read from a BMFont text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class FFont
{
    private float _lineHeight;
    private FTextParams _textParams;
    private Dictionary<int, FCharInfo> _charInfosByID = new Dictionary<int, FCharInfo>();

    internal FFont(string name, FAtlasElement element, string configPath, float offsetX, float offsetY, FTextParams textParams)
    {
        _textParams = textParams != null ? textParams : new FTextParams();

        TextAsset config = Resources.Load(configPath, typeof(TextAsset)) as TextAsset;

        if (config == null)
        {
            throw new FutileException("Couldn't find the font config at " + configPath);
        }

        // The element, offsetX and offsetY arguments are ignored in this stub, and Parse keeps
        // only the line height and each glyph's id and advance. Futile's FFont also reads each
        // glyph's rectangle, its offsets and the kerning pairs to build its quads.
        Parse(config.text);
    }

    // Lines like "common lineHeight=8 ..." and "char id=65 x=0 y=0 width=5 height=8 xoffset=0 yoffset=0 xadvance=5";
    // pixel values become points through the resource scale.
    private void Parse(string text)
    {
        float pointsPerPixel = 1.0f / Futile.resourceScale;
        string[] lines = text.Split('\n');

        foreach (string rawLine in lines)
        {
            string line = rawLine.Trim();
            Dictionary<string, string> values = ParseValues(line);

            if (line.StartsWith("common ", StringComparison.Ordinal))
            {
                _lineHeight = GetFloat(values, "lineHeight") * pointsPerPixel;
            }
            else if (line.StartsWith("char ", StringComparison.Ordinal))
            {
                FCharInfo charInfo = new FCharInfo();
                charInfo.charID = (int)GetFloat(values, "id");
                charInfo.xadvance = GetFloat(values, "xadvance") * pointsPerPixel;
                _charInfosByID[charInfo.charID] = charInfo;
            }
        }
    }

    private static Dictionary<string, string> ParseValues(string line)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();

        foreach (string token in line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int equals = token.IndexOf('=');

            if (equals > 0)
            {
                values[token.Substring(0, equals)] = token.Substring(equals + 1).Trim('"');
            }
        }

        return values;
    }

    private static float GetFloat(Dictionary<string, string> values, string key)
    {
        string value;

        if (values.TryGetValue(key, out value))
        {
            float result;
            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
        }

        return 0.0f;
    }

    // The glyph for c, or null when the font has none.
    public FCharInfo GetElementForChar(char c)
    {
        FCharInfo charInfo;

        if (_charInfosByID.TryGetValue((int)c, out charInfo))
        {
            return charInfo;
        }

        return null;
    }

    internal float lineHeight
    {
        get { return _lineHeight; }
    }

    internal FTextParams textParams
    {
        get { return _textParams; }
    }
}
