/// <summary>
/// How a dialog comes in and goes out. None comes first, so it is the default.
/// </summary>
public enum DialogAnimations
{
    None,
    Instant,
    SlideLeft,
    SlideRight,
    SlideUp,
    SlideDown,
    GrowShrink,
    GrowShrinkAlpha
}
