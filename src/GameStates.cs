/// <summary>
/// The states of a round in Game.
/// </summary>
public enum GameStates
{
    Idle,
    Waiting,
    Playing,
    Game_Over
}
