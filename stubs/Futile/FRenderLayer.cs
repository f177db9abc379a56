// Stand-in for Futile's FRenderLayer: the vertex, uv and colour arrays a facet node writes into.
// Nothing is drawn; the arrays only hold what the nodes wrote.
using System;
using UnityEngine;

public class FRenderLayer
{
    public Vector3[] vertices;
    public Vector2[] uvs;
    public Color[] colors;

    internal FRenderLayer(int vertexCount)
    {
        vertices = new Vector3[vertexCount];
        uvs = new Vector2[vertexCount];
        colors = new Color[vertexCount];
    }

    // A renderer would rebuild its mesh here; the stand-in draws nothing.
    public void HandleVertsChange()
    {
    }
}
