/// <summary>
/// How particles turn: StartToEnd eases from the start rotation to the end one over the particle's
/// life (the default), PerSecond spins at a fixed rate.
/// </summary>
public enum RotationTypes
{
    StartToEnd,
    PerSecond
}
