/// <summary>
/// A circle of a car's collision shape, in the car's local units.
/// </summary>
public class CollisionCircle
{
    public float x;
    public float y;
    public float radius;
}
