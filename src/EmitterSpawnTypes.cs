/// <summary>
/// Where an emitter spawns its particles: around its source position.
/// </summary>
public enum EmitterSpawnTypes
{
    Point
}
