/// <summary>
/// Where the posting of a score stands.
/// </summary>
public enum ScorePostStates
{
    None,
    Done,
    Error
}
