/// <summary>
/// How a particle emitter moves its particles: Linear along their angle with an ease, Gravity with
/// velocity and accelerations.
/// </summary>
public enum ParticleTypes
{
    Linear,
    Gravity
}
