// Stand-in for Futile's Futile component: sets up the screen, atlases, touches and stages, and runs the
// frame: the update signal, then the touches, then every stage redraws its nodes in drawing order.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Futile : MonoBehaviour
{
    public delegate void FutileUpdateDelegate();

    public static Futile instance = null;

    public static FScreen screen;
    public static FAtlasManager atlasManager;
    public static FTouchManager touchManager;
    public static FStage stage;
    public static FAtlasElement whiteElement;

    // Pixels per point, and the scale the atlas images are made at (points = pixels / resourceScale).
    public static float displayScale = 1.0f;
    public static float resourceScale = 1.0f;

    private static List<FStage> _stages = new List<FStage>();

    public event FutileUpdateDelegate SignalUpdate;

    public bool shouldTrackNodesInRXProfiler = false;

    private bool _isInited = false;
    private bool _shouldRunGCNextUpdate = false;

    private void Awake()
    {
        instance = this;
    }

    public void Init(FutileParams futileParams)
    {
        FutileParams.FResolutionLevel level = PickResolutionLevel(futileParams);
        int screenLength = Math.Max(Screen.width, Screen.height);

        displayScale = level.displayScale;
        if (futileParams.shouldLerpToNearestResolutionLevel)
        {
            displayScale *= screenLength / level.maxLength;
        }
        resourceScale = level.resourceScale;

        Application.targetFrameRate = futileParams.targetFrameRate;

        screen = new FScreen(Screen.width, Screen.height, displayScale);
        atlasManager = new FAtlasManager();
        touchManager = new FTouchManager();

        CreateWhiteElement();

        _stages = new List<FStage>();
        stage = new FStage("Futile.stage");
        _stages.Add(stage);

        _isInited = true;
    }

    // Upwards on the longest side: the smallest level at least as long as the screen (else the largest).
    private static FutileParams.FResolutionLevel PickResolutionLevel(FutileParams futileParams)
    {
        if (futileParams.resLevels.Count == 0)
        {
            throw new FutileException("FutileParams needs at least one resolution level");
        }

        int screenLength = Math.Max(Screen.width, Screen.height);
        List<FutileParams.FResolutionLevel> levels = new List<FutileParams.FResolutionLevel>(futileParams.resLevels);
        levels.Sort((first, second) => first.maxLength.CompareTo(second.maxLength));

        foreach (FutileParams.FResolutionLevel level in levels)
        {
            if (level.maxLength >= screenLength)
            {
                return level;
            }
        }

        return levels[levels.Count - 1];
    }

    // A white element of 16 x 16 points, named "Futile_White", in an atlas of its own.
    private static void CreateWhiteElement()
    {
        Texture2D texture = new Texture2D(16, 16);
        texture.name = "Futile_White";
        FAtlas atlas = new FAtlas("Futile_White", texture);
        whiteElement = new FAtlasElement("Futile_White", atlas, new Vector2(16.0f, 16.0f), new Rect(0.0f, 0.0f, 16.0f, 16.0f), new Rect(0.0f, 0.0f, 1.0f, 1.0f));
        atlas.elements.Add(whiteElement);
        atlasManager.AddAtlas(atlas);
    }

    // Stages draw in the order added, after Futile.stage.
    public static void AddStage(FStage stageToAdd)
    {
        if (!_stages.Contains(stageToAdd))
        {
            _stages.Add(stageToAdd);
        }
    }

    // Stand-in only, for the host: the stages in drawing order, Futile.stage first.
    public static IList<FStage> stages
    {
        get { return _stages.AsReadOnly(); }
    }

    public void ForceGarbageCollectionNextUpdate()
    {
        _shouldRunGCNextUpdate = true;
    }

    private void Update()
    {
        if (!_isInited)
        {
            return;
        }

        if (_shouldRunGCNextUpdate)
        {
            _shouldRunGCNextUpdate = false;
            GC.Collect();
        }

        if (SignalUpdate != null)
        {
            SignalUpdate();
        }

        touchManager.Update();

        foreach (FStage stageToDraw in _stages.ToArray())
        {
            stageToDraw.Draw();
        }
    }
}
