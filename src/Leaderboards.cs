/// <summary>
/// The game's leaderboards.
/// </summary>
public enum Leaderboards
{
    Best_Score
}
