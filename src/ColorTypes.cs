/// <summary>
/// How particle colours are made: RGBA eases from the start colour to the finish colour (the
/// default), HSL cycles the hue.
/// </summary>
public enum ColorTypes
{
    RGBA,
    HSL
}
