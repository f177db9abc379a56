/// <summary>
/// The states of a dialog: resting, animating in, animating out.
/// </summary>
public enum DialogStates
{
    Idle,
    Opening,
    Closing
}
