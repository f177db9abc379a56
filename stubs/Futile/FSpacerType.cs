// Stand-in for the FSpacer direction used with Futile in this game.
public enum FSpacerType
{
    Vertical,
    Horizontal
}
