using UnityEngine;

/// <summary>
/// One particle of a facet particle node (Confetti, Smoke): where it is, how it moves, how long it
/// lives, its size, colour and turn, and its quad's corners and uvs. A particle is active while
/// timeRemaining is above 0.
/// </summary>
public class Snippet
{
    public Vector2 velocity;
    public float x;
    public float y;
    public float baseX;
    /// <summary>
    /// The height in world space; y is gameY plus the node's scroll offset.
    /// </summary>
    public float gameY;
    public float waggle;
    public float delay;
    public float timeRemaining;
    /// <summary>
    /// The whole life given at the start (Smoke measures its progress with it).
    /// </summary>
    public float lifetime;

    public float scaleOffset;
    public float scaleX;
    public float scaleY;
    public float scaleStart;
    public float scaleEnd;

    public Color color;
    public Color colorStart;
    public float colorProgress;
    public float alpha;

    public float elementHalfWidth;
    public float elementHalfHeight;

    public Vector2 uvTopLeft;
    public Vector2 uvTopRight;
    public Vector2 uvBottomRight;
    public Vector2 uvBottomLeft;

    public Vector2 initialTopLeft;
    public Vector2 initialTopRight;
    public Vector2 initialBottomRight;
    public Vector2 initialBottomLeft;

    /// <summary>
    /// In radians, like the rotation speed.
    /// </summary>
    public float rotation;
    public float rotationDeltaPerSecond;
    public bool doesNeedRotationUpdates;

    public float resultTopLeftX;
    public float resultTopLeftY;
    public float resultTopRightX;
    public float resultTopRightY;
    public float resultBottomRightX;
    public float resultBottomRightY;
    public float resultBottomLeftX;
    public float resultBottomLeftY;
}
