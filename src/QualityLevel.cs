/// <summary>
/// The graphics quality setting.
/// </summary>
public enum QualityLevel
{
    Low,
    High
}
