/// <summary>
/// The player's car and the kinds of enemy cars.
/// </summary>
public enum CarTypes
{
    Player,
    Enemy_Normal,
    Enemy_Speed,
    Enemy_Slow,
    Enemy_Turn,
    Enemy_Loop,
    Enemy_Jump
}
