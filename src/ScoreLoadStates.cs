/// <summary>
/// Where the loading of leaderboard scores stands.
/// </summary>
public enum ScoreLoadStates
{
    None,
    Done
}
