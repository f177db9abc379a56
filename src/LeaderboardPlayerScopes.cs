/// <summary>
/// Whose scores a leaderboard query looks at: everybody, or the friends mixed with the player.
/// </summary>
public enum LeaderboardPlayerScopes
{
    Global,
    Mixed
}
