/// <summary>
/// One leaderboard entry.
/// </summary>
public class Score
{
    public string playerId;
    public int score;
    /// <summary>
    /// The place on the leaderboard, 1 for the top.
    /// </summary>
    public int rank;
}
