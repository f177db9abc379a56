// Stand-in for Futile's FShader: a named shader a facet node draws with (kept, never used to draw).
using System;
using UnityEngine;

public class FShader
{
    public static FShader Basic = new FShader("Basic", Shader.Find("Futile/Basic"));
    public static FShader Additive = new FShader("Additive", Shader.Find("Futile/Additive"));
    public static FShader SolidColored = new FShader("SolidColored", Shader.Find("Futile/SolidColored"));

    public FShader(string name, Shader shader)
    {
    }
}
