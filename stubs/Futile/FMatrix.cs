// Stand-in for Futile's FMatrix: the 2D affine matrix of a node (x' = a*x + c*y + tx, y' = b*x + d*y + ty).
using System;
using UnityEngine;

public class FMatrix
{
    public float a = 1.0f;
    public float b = 0.0f;
    public float c = 0.0f;
    public float d = 1.0f;
    public float tx = 0.0f;
    public float ty = 0.0f;

    // Futile turns clockwise for a positive rotation, so the angle is negated here.
    internal void SetScaleThenRotate(float x, float y, float scaleX, float scaleY, float rotationInDegrees)
    {
        double radians = -rotationInDegrees * Math.PI / 180.0;
        float sin = (float)Math.Sin(radians);
        float cos = (float)Math.Cos(radians);

        a = scaleX * cos;
        b = scaleX * sin;
        c = -scaleY * sin;
        d = scaleY * cos;
        tx = x;
        ty = y;
    }

    // this = parent * local: a point is first taken through local, then through parent.
    internal void ConcatAndCopyValues(FMatrix local, FMatrix parent)
    {
        float na = parent.a * local.a + parent.c * local.b;
        float nb = parent.b * local.a + parent.d * local.b;
        float nc = parent.a * local.c + parent.c * local.d;
        float nd = parent.b * local.c + parent.d * local.d;
        float ntx = parent.a * local.tx + parent.c * local.ty + parent.tx;
        float nty = parent.b * local.tx + parent.d * local.ty + parent.ty;

        a = na;
        b = nb;
        c = nc;
        d = nd;
        tx = ntx;
        ty = nty;
    }

    internal void CopyValues(FMatrix other)
    {
        a = other.a;
        b = other.b;
        c = other.c;
        d = other.d;
        tx = other.tx;
        ty = other.ty;
    }

    internal void Invert()
    {
        float det = a * d - b * c;

        if (det == 0.0f)
        {
            // A node scaled to zero has no inverse; every point maps to its origin.
            a = b = c = d = 0.0f;
            tx = ty = 0.0f;
            return;
        }

        float na = d / det;
        float nb = -b / det;
        float nc = -c / det;
        float nd = a / det;
        float ntx = (c * ty - d * tx) / det;
        float nty = (b * tx - a * ty) / det;

        a = na;
        b = nb;
        c = nc;
        d = nd;
        tx = ntx;
        ty = nty;
    }

    internal Vector2 Transform(Vector2 v)
    {
        return new Vector2(a * v.x + c * v.y + tx, b * v.x + d * v.y + ty);
    }

    public void ApplyVector3FromLocalVector2(ref Vector3 outVector, Vector2 localVector, float z)
    {
        outVector.x = a * localVector.x + c * localVector.y + tx;
        outVector.y = b * localVector.x + d * localVector.y + ty;
        outVector.z = z;
    }
}
