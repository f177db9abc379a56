/// <summary>
/// The life of a Floater.
/// </summary>
public enum FloaterStates
{
    Appearing,
    Floating,
    Disappearing,
    Done
}
