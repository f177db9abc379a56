/// <summary>
/// What a car is doing.
/// </summary>
public enum CarStates
{
    Driving,
    Jumping,
    Crashed
}
