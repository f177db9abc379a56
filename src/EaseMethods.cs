/// <summary>
/// The named easing curves, as values that can be stored in fields and handed to
/// NMMath.Lerp_ease and the particle emitters.
/// </summary>
public static class EaseMethods
{
    /// <summary>
    /// Always 0: whatever is eased with it stays at its start.
    /// </summary>
    public static readonly EaseMethod easeMethodFixed = t => 0.0f;
    public static readonly EaseMethod easeMethodLinear = t => t;
    public static readonly EaseMethod easeMethodInOutSine = NMMath.EaseInOutSine;
    public static readonly EaseMethod easeMethodInCubic = NMMath.EaseInCubic;
    public static readonly EaseMethod easeMethodOutCubic = NMMath.EaseOutCubic;
    public static readonly EaseMethod easeMethodOutQuint = NMMath.EaseOutQuint;
    public static readonly EaseMethod easeMethodInCirc = NMMath.EaseInCirc;
    public static readonly EaseMethod easeMethodOutBack = NMMath.EaseOutBack;
    public static readonly EaseMethod easeMethodInOutBack = NMMath.EaseInOutBack;
}
