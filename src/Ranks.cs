/// <summary>
/// Integer constants naming the four medal ranks and the rank states, each count set one past its
/// highest value.
/// </summary>
public class Ranks
{
    public const int Bronze = 0;
    public const int Silver = 1;
    public const int Gold = 2;
    public const int Diamond = 3;
    
    public const int NrOfRanks = Diamond + 1;
}

public class Rank_States
{
    public const int None = -1;
    
    public const int Once = 0;
    public const int Cleared = 1;
    public const int Complete = 2;
    
    public const int NrOfRankStates = Complete + 1;
}
