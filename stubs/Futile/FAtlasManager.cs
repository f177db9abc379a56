// Stand-in for Futile's FAtlasManager: the loaded atlases, their elements by name, and the fonts.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FAtlasManager
{
    private List<FAtlas> _atlases = new List<FAtlas>();
    private Dictionary<string, FAtlasElement> _elementsByName = new Dictionary<string, FAtlasElement>();
    private Dictionary<string, FFont> _fontsByName = new Dictionary<string, FFont>();

    internal FAtlasManager()
    {
    }

    internal void AddAtlas(FAtlas atlas)
    {
        _atlases.Add(atlas);

        foreach (FAtlasElement element in atlas.elements)
        {
            // A repeated element name silently replaces the earlier element here, whereas Futile
            // throws a FutileException for duplicate element names.
            _elementsByName[element.name] = element;
        }
    }

    // Loads Resources/<atlasPath>.txt (TexturePacker JSON hash) and its image; the atlas is named by its path.
    public void LoadAtlas(string atlasPath)
    {
        if (GetAtlasWithName(atlasPath) != null)
        {
            return;
        }

        // The path is loaded as given, whereas Futile appends Futile.resourceSuffix to it first.
        FAtlas atlas = FAtlas.LoadFromResources(atlasPath, Futile.resourceScale);
        AddAtlas(atlas);
        Debug.Log("Futile: loaded atlas " + atlasPath + " (" + atlas.elements.Count + " elements)");
    }

    public void UnloadAtlas(string atlasPath)
    {
        FAtlas atlas = GetAtlasWithName(atlasPath);

        if (atlas == null)
        {
            return;
        }

        _atlases.Remove(atlas);

        foreach (FAtlasElement element in atlas.elements)
        {
            FAtlasElement current;
            if (_elementsByName.TryGetValue(element.name, out current) && current == element)
            {
                _elementsByName.Remove(element.name);
            }
        }
    }

    public FAtlas GetAtlasWithName(string name)
    {
        foreach (FAtlas atlas in _atlases)
        {
            if (atlas.name == name)
            {
                return atlas;
            }
        }

        return null;
    }

    public bool DoesContainElementWithName(string elementName)
    {
        return _elementsByName.ContainsKey(elementName);
    }

    public FAtlasElement GetElementWithName(string elementName)
    {
        FAtlasElement element;

        if (elementName != null && _elementsByName.TryGetValue(elementName, out element))
        {
            return element;
        }

        throw new FutileException("Couldn't find element named '" + elementName + "'");
    }

    // The font's image is the element elementName; configPath is a BMFont text file in Resources.
    public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY, FTextParams textParams)
    {
        FAtlasElement element = GetElementWithName(elementName);
        _fontsByName[name] = new FFont(name, element, configPath, offsetX, offsetY, textParams);
        Debug.Log("Futile: loaded font " + name + " from " + configPath);
    }

    public FFont GetFontWithName(string fontName)
    {
        FFont font;

        if (fontName != null && _fontsByName.TryGetValue(fontName, out font))
        {
            return font;
        }

        throw new FutileException("Couldn't find font named '" + fontName + "'");
    }
}
