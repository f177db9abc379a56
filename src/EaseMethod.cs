/// <summary>
/// An easing curve: maps a progress t (0..1) to an eased progress (0 at t = 0, 1 at t = 1 for
/// every curve but the fixed one, which stays at 0).
/// </summary>
public delegate float EaseMethod(float t);
