/// <summary>
/// The states of a medal's entrance.
/// </summary>
public enum MedalStates
{
    Idle,
    Delay,
    Dropping,
    Shake,
    Done
}
