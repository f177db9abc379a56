// Stand-in for Futile's FutileParams: the settings Futile.Init starts with (resolution levels, frame rate).
using System;
using System.Collections.Generic;

public class FutileParams
{
    internal class FResolutionLevel
    {
        public float maxLength;
        public float displayScale;
        public float resourceScale;
    }

    public bool shouldLerpToNearestResolutionLevel = true;
    public FResolutionLevelPickMode resolutionLevelPickMode = FResolutionLevelPickMode.Upwards;
    public FResolutionLevelPickDimension resolutionLevelPickDimension = FResolutionLevelPickDimension.Longest;
    public int targetFrameRate = 60;

    internal List<FResolutionLevel> resLevels = new List<FResolutionLevel>();

    public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
    {
    }

    /// <summary>
    /// resourceSuffix is dropped here; Futile keeps it in the level and appends it to the atlas
    /// file names it loads.
    /// </summary>
    public void AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
    {
        FResolutionLevel level = new FResolutionLevel();
        level.maxLength = maxLength;
        level.displayScale = displayScale;
        level.resourceScale = resourceScale;
        resLevels.Add(level);
    }
}
