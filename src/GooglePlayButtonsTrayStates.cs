/// <summary>
/// The states of the Play Games buttons tray. Closed comes first, so a new tray is closed.
/// </summary>
public enum GooglePlayButtonsTrayStates
{
    Closed,
    Appearing,
    Open,
    Disappearing
}
