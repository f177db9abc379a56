// Stand-in for Futile's FAtlas: a texture and the elements packed in it, read from a TexturePacker
// JSON (hash) file in Resources.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class FAtlas
{
    public string name;
    public Texture texture;
    public List<FAtlasElement> elements = new List<FAtlasElement>();

    internal FAtlas(string name, Texture texture)
    {
        this.name = name;
        this.texture = texture;
    }

    // Reads Resources/<atlasPath>.txt and the image its "meta" names, next to it.
    internal static FAtlas LoadFromResources(string atlasPath, float resourceScale)
    {
        TextAsset dataAsset = Resources.Load(atlasPath, typeof(TextAsset)) as TextAsset;

        if (dataAsset == null)
        {
            throw new FutileException("Couldn't find the atlas data at " + atlasPath);
        }

        JObject root = JObject.Parse(dataAsset.text);
        JObject frames = root["frames"] as JObject;
        JObject meta = root["meta"] as JObject;

        if (frames == null || meta == null)
        {
            throw new FutileException("The atlas data at " + atlasPath + " has no frames or no meta");
        }

        string imageName = (string)meta["image"];
        string folder = atlasPath.Contains("/") ? atlasPath.Substring(0, atlasPath.LastIndexOf('/') + 1) : string.Empty;
        string texturePath = folder + StripExtension(imageName);
        Texture texture = Resources.Load(texturePath, typeof(Texture)) as Texture;

        if (texture == null)
        {
            throw new FutileException("Couldn't find the atlas texture at " + texturePath);
        }

        float textureWidth = texture.width;
        float textureHeight = texture.height;
        JObject metaSize = meta["size"] as JObject;

        if (metaSize != null)
        {
            textureWidth = (float)metaSize["w"];
            textureHeight = (float)metaSize["h"];
        }

        FAtlas atlas = new FAtlas(atlasPath, texture);
        float pointsPerPixel = 1.0f / resourceScale;

        foreach (KeyValuePair<string, JToken> pair in frames)
        {
            // A frame's rotated flag is not read here, so a rotated frame is mapped as if it were
            // upright. Futile throws a FutileException for rotated frames and asks for the flag to
            // be turned off.
            JObject frameData = (JObject)pair.Value;
            JObject frame = (JObject)frameData["frame"];
            float fx = (float)frame["x"];
            float fy = (float)frame["y"];
            float fw = (float)frame["w"];
            float fh = (float)frame["h"];

            float sourceWidth = fw;
            float sourceHeight = fh;
            JObject sourceSize = frameData["sourceSize"] as JObject;

            if (sourceSize != null)
            {
                sourceWidth = (float)sourceSize["w"];
                sourceHeight = (float)sourceSize["h"];
            }

            float trimX = 0.0f;
            float trimY = 0.0f;
            JObject spriteSourceSize = frameData["spriteSourceSize"] as JObject;

            if (spriteSourceSize != null)
            {
                trimX = (float)spriteSourceSize["x"];
                trimY = (float)spriteSourceSize["y"];
            }

            Rect uvRect = new Rect(fx / textureWidth, 1.0f - (fy + fh) / textureHeight, fw / textureWidth, fh / textureHeight);

            FAtlasElement element = new FAtlasElement(
                StripExtension(pair.Key),
                atlas,
                new Vector2(sourceWidth * pointsPerPixel, sourceHeight * pointsPerPixel),
                new Rect(trimX * pointsPerPixel, trimY * pointsPerPixel, fw * pointsPerPixel, fh * pointsPerPixel),
                uvRect);

            atlas.elements.Add(element);
        }

        return atlas;
    }

    private static string StripExtension(string fileName)
    {
        int dot = fileName.LastIndexOf('.');
        int slash = fileName.LastIndexOf('/');

        if (dot > slash)
        {
            return fileName.Substring(0, dot);
        }

        return fileName;
    }
}
