// Stand-in for Futile's Rect extension (RXUtils): CloneWithExpansion.
using UnityEngine;

public static class RectExtensions
{
    // A copy grown by expansionAmount on every side.
    public static Rect CloneWithExpansion(this Rect rect, float expansionAmount)
    {
        return new Rect(rect.x - expansionAmount, rect.y - expansionAmount, rect.width + expansionAmount * 2.0f, rect.height + expansionAmount * 2.0f);
    }
}
