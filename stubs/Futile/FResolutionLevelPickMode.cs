// Stand-in for Futile's FResolutionLevelPickMode: how the resolution level is chosen.
public enum FResolutionLevelPickMode
{
    // The smallest level whose maxLength is at least the screen's length.
    Upwards
}
