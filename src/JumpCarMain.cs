using UnityEngine;

public class JumpCarMain : MonoBehaviour
{
    // Singleton instance.
    public static JumpCarMain instance;
    
    /// <summary>
    /// The smoothed frame delta for this frame. Pages, transitions and the graph read it in place
    /// of Time.deltaTime.
    /// </summary>
    public static float time;
    
    public static FStage stageBackground;
    public static FStage stagePages;       
    public static FStage stageMonster;
    public static FStage stageGui;
    public static FStage stageTransition;
    
    private PageTypes   _currentPageType;
    private Page        _currentPage;
    
    private Transition  _transition = null;
    
    public JumpCarMain()
    {
    }

    void Start()
    {
        instance = this;

        // Load the settings from save data (and save off the new settings)
        Settings.instance.Load();
        
        SoundPlayer.instance.Init();
        
        // Set the current sound/music volumes
        SoundPlayer.instance.SetSoundVolume(Defines.SOUND_VOLUME);
        SoundPlayer.instance.SetMusicVolume(Defines.MUSIC_VOLUME);
        
        FutileParams fparams = new FutileParams(false, false, true, true);
        fparams.shouldLerpToNearestResolutionLevel = true;
        
        // The FUTILE setup here essentially lets us tell the system that if there is no texture for the asset
        // we are trying to get that is at the Resolution Level it attempted to get, try getting the asset at the
        // next higher resolution, and then downscale the asset to our resolution from there.
        // This prevents loading all textures for all devices but introduces
        // a small performance penalty when having to downscale textures, however
        // (at least in my own on-device profiling) it's better than loading
        // all assets for all devices and using lots of memory for no reason.
        // You can of course tweak the scales (or add more levels), to better
        // fit your own game.
        fparams.AddResolutionLevel(480.0f   , 1.0f      ,0.5f      ,string.Empty);  //iphone      //480x320
        fparams.AddResolutionLevel(960.0f   , 2.0f    ,0.5f    ,string.Empty);  //retina      //960x640
        fparams.AddResolutionLevel(1136.0f  , 2.0f    ,0.5f    ,string.Empty);  //4&5         //1136x640
        fparams.AddResolutionLevel(1024.0f  , 2.0f    ,0.5f    ,string.Empty);  //ipad        //1024x768
        fparams.AddResolutionLevel(1704.0f  , 3.0f    ,0.5f    ,string.Empty);  //ipadretina  //2048x1536 - note iphone 6 plus is 1920x1080 - but it is the same ratio as iphone5 so...1704x960
        fparams.AddResolutionLevel(2048.0f  , 4.0f    ,0.5f    ,string.Empty);  //ipadretina  //2048x1536

        Debug.Log(SystemInfo.deviceModel);
        
        // This tells futile to check the highest (normally the longest dimension, width or height) side, whatever it
        // may be, and use that as the reference value when lerpToNearest is true.
        fparams.resolutionLevelPickMode = FResolutionLevelPickMode.Upwards;
        fparams.resolutionLevelPickDimension = FResolutionLevelPickDimension.Longest;   
        
        SetupQualityLevel(fparams);
        
        Debug.Log("TargetFrameRate: " + fparams.targetFrameRate);
        Debug.Log("QualityLevel: " + QualitySettings.GetQualityLevel());
        Debug.Log("AntiAliasing: " + QualitySettings.antiAliasing);
        
        // Start the Social stuff so we can get highscores ASAP
        ScoresAndAchievementsManager.instance.Start();
        
        AdsManager.instance.Init();
        
        Futile.instance.shouldTrackNodesInRXProfiler = false;
        
        // Futile must be set up before atlases load and before any stage is added.
        Futile.instance.Init(fparams);

        Futile.atlasManager.LoadAtlas("Atlases/Loading");
        
        // The stages are drawn in the order they are added, so the transition stage, which holds
        // the flash and fades, draws above everything else.
        Futile.AddStage(stageBackground = new FStage("background"));
        Futile.AddStage(stagePages = new FStage("pages"));    
        Futile.AddStage(stageMonster = new FStage("stageMonster"));    
        Futile.AddStage(stageGui = new FStage("gui"));    
        Futile.AddStage(stageTransition = new FStage("transition"));
        
        GoToPage(PageTypes.LoadingPage);
    }
    
    // The flash is just a white square that can be used for things like in-game flash down/up transitions, and
    // the white flash when starting a run.
    private FSprite _flash;
    private bool _flashing;
    private float _flashProgress;
    private float _flashSpeed = 2;
    
    private bool _flashBlink;
    private float _flashBlinkTimer;
    private bool _flashOn;
    
    // Transition alpha is lerped across a smooth curve based on progress if this is checked.
    private float _flashAlpha = 0.5f;
    private bool _flashDoCurve;
    
    /// <summary>
    /// The flash lives on the transition stage and stays hidden until Flash is called.
    /// </summary>
    public void CreateFlash()
    {
        _flash = new FSprite("Blank");
        _flash.alpha = 0.75f;
        _flash.width = Futile.screen.width;
        _flash.height = Futile.screen.height;
        _flash.isVisible = false;
        _flashing = false;
        
        stageTransition.AddChild(_flash);
    }
    
    public void Flash()
    {
        if(_flash == null) CreateFlash();
        
        // A call made during a flash is ignored, so the running flash is not restarted.
        if(!_flashing)
        {
            _flash.isVisible = true;
            _flashing = true;
            _flashProgress = 0;
            // At speed 10 the flash lasts about 0.1 s. Without the curve its alpha goes from 1
            // down to 0.1 as the cubic ease reaches 1 times 0.9.
            _flashSpeed = 10;
            
            _flashBlink = false;
            _flashBlinkTimer = 0;
            _flashOn = true;
            _flashAlpha = 0.9f;
            _flashDoCurve = false;
            
            _flash.color = Color.white;
        }
    }

    public void GoToPage(PageTypes pageType)
    {
        // Requests for the current page, or made while a transition is running, are dropped and
        // not queued.
        if(_currentPageType == pageType || _transition != null)
            return;
        
        Page toPage = null;
        
        switch(pageType)
        {
            case PageTypes.LoadingPage:
                toPage = new LoadingPage();
                break;
            case PageTypes.GamePage:
                toPage = new PageGame();
                break;
        }
        
        if(toPage != null)
        {
            // Every page change uses a black cross-fade. The pages go on the pages stage, while
            // the overlay goes on the transition stage.
            _transition = new TransitionCrossFade(_currentPage, toPage, Color.black);
            _transition.addToStage = stagePages;
            
            stageTransition.AddChild(_transition);
            
            // The new page becomes current at once, before it is added to a stage. The comment in
            // Update relies on this.
            _currentPageType = pageType;
            _currentPage = toPage;
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        time = Time.smoothDeltaTime;
            
        // Update the message bar notifications (not pages, as they are defined in physical space, not game space.)
        if(_currentPageType != PageTypes.LoadingPage)
            MessageBar.instance.Update(time);
        
        // Handle the transition before we update the current page.  This is because the current page as far as the system
        // is concerned will be the NEXT page, which we are going to transition to.  If we updated the current page first we'd
        // update the new page BEFORE we had transitioned to it, which is very undesirable.
        if(_transition != null)
        {            
            _transition.Update(time);
            
            if(_transition.done)
            {                
                _transition.RemoveFromContainer();
                _transition = null;
                
                // A garbage collection is asked for once the old page has been destroyed and the
                // transition removed.
                Futile.instance.ForceGarbageCollectionNextUpdate();
            }
        }

        // Do the flashing!
        if(_flashing)
        {
            // If the flash is set to blink, then it will quickly attempt to switch from white to black
            // at a fixed interval.
            if(_flashBlink)
            {
                _flashBlinkTimer -= time;
                
                if(_flashBlinkTimer <= 0)
                {
                    // While blinking, the flash colour switches between white and black every 0.05
                    // s.
                    _flashBlinkTimer = 0.05f;
                    _flashOn = !_flashOn;
                    
                    if(_flashOn)
                    {
                        _flash.color = Color.white;
                    }
                    else
                    {
                        _flash.color = Color.black;
                    }
                }
            }
            
            // Calculate our progress
            _flashProgress += time * _flashSpeed;
            
            // And never set it above 1
            _flashProgress = Mathf.Clamp01(_flashProgress);
            
            // The alpha can either happen on a smooth S-Curve type fade, or ease-in (fade over the whole time)
            if(_flashDoCurve)
            {
                _flash.alpha = NMMath.C_curve(_flashProgress) * _flashAlpha;
            }
            else
            {
                _flash.alpha = 1 - NMMath.EaseInCubic(_flashProgress) * _flashAlpha;
            }
            
            // When we finish off hide the sprite and set flashing to false
            if(_flashProgress >= 1)
            {
                _flashing = false;
                _flash.isVisible = false;
            }
        }
    }
    
    void OnEnable()
    {
        AdsManager.instance.OnEnable();
    }
    
    void OnDisable()
    {
        AdsManager.instance.OnDisable();
    }
    
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            // Data is saved only when leaving gameplay pages, not the loading or title pages.
            if(_currentPageType != PageTypes.LoadingPage && _currentPageType != PageTypes.TitlePage)
            {
                Stats.instance.ResetSessionRecord();
                Stats.instance.Save();
                Settings.instance.Save();
            }
        }
        
        AdsManager.instance.OnApplicationPause(pauseStatus);
    }

    private void SetupQualityLevel(FutileParams fparams)
    {
        fparams.targetFrameRate = 60;
        
        if(Settings.instance.qualityLevel == QualityLevel.Low)
        {
            // The low quality level halves the frame rate and turns off antialiasing. All other
            // levels keep 60 fps.
            fparams.targetFrameRate = 30;
            
            QualitySettings.antiAliasing = 0;
            QualitySettings.SetQualityLevel(0, true);
        }
    }
}
