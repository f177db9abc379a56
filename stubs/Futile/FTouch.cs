// Stand-in for Futile's FTouch: a touch (here the mouse) at a position in points, origin at the screen centre.
using UnityEngine;

public class FTouch
{
    public Vector2 position;

    internal FTouch(Vector2 position)
    {
        this.position = position;
    }
}
