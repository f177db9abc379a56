// Stand-in for Futile's FResolutionLevelPickDimension: which side of the screen is compared with the levels.
public enum FResolutionLevelPickDimension
{
    Longest
}
