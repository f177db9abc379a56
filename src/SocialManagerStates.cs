/// <summary>
/// The steps of a share. Idle comes first, so a new manager is idle.
/// </summary>
public enum SocialManagerStates
{
    Idle,
    Delay,
    Waiting_For_Screenshot,
    Posting,
    Done
}
