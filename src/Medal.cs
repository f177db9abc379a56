/*
 * Draws one rank's medal. The constructor picks the sprite by rank and shows a black silhouette
 * when the medal was never earned; partial progress toward the Cleared count adds a radial wipe
 * and a percentage. Show starts an entrance that Update drives with JumpCarMain.time: it waits out
 * the delay, drops in from three times the size while fading in, then fires ray and star bursts
 * and shakes briefly. Sparkle adds a sparkle emitter above the medal, and AddBanner attaches a
 * ribbon with the collected count. Update only runs after Show or Sparkle register it.
 */
using System;
using UnityEngine;

public class Medal : FSpacer
{
    public static int[] scoreForRank = new int[] { 10, 20, 30, 40 };
    /// <summary>
    /// Counts indexed by rank state; the Cleared entry, 100, is the denominator of the medal
    /// progress.
    /// </summary>
    public static int[] rankStatesValues = new int[] { 1, 100, 250 };
    
    private ParticleSystems _particleSystem;
    private FContainer      _particleLayerBottom;
    private FContainer      _particleLayerTop;
    
    private FSprite            _medal;
    private FRadialWipeSprite  _medalProgress;
    private int                _rank;
    
    private MedalStates _state;
    private float       _progress;
    private float       _scaleSource;
    private float       _scaleDest;
    private float       _delayTime;
    
    private float _orgX;
    private float _orgY;
    private float _shakeTime;
    
    public Medal(int rank, int rankState) : base (FSpacerType.Vertical, false)
    {
        _rank = rank;
        
        string medalName = "Medal_";
        
        switch (rank)
        {
            case Ranks.Bronze: medalName += "Bronze"; break;
            case Ranks.Silver: medalName += "Silver"; break;
            case Ranks.Gold: medalName += "Gold"; break;
            case Ranks.Diamond: medalName += "Diamond"; break;
        }
        
        _particleLayerBottom = new FContainer();
        AddStaticChild(_particleLayerBottom);
        
        _medal = new FSprite(medalName);
        AddChild(_medal);
        
        // Rank state None (-1) gives a solid black silhouette.
        if (rankState < Rank_States.Once)
        {
            _medal.color = Color.black;
            _medal.shader = FShader.SolidColored;
        }
        
        _particleLayerTop = new FContainer();
        AddChild(_particleLayerTop);
        
        UpdatePositions();
        
        //
        // Get amount of medals or progress
        //
        
        if (rankState < Rank_States.Cleared)
        {
            uint amount = Stats.instance.medalsCollected[rank];
            float progress = (float)amount / rankStatesValues[Rank_States.Cleared];
            
            _medal.color = Color.black;
            _medal.alpha = 0.5f;
            
            if (amount > 0 && progress <= 1.0f)
            {
                _medalProgress = new FRadialWipeSprite(medalName, true, 0.0f, progress);
                _medalProgress.x = _medal.x;
                _medalProgress.y = _medal.y;
                _medalProgress.alpha = 0.6f;
                AddStaticChild(_medalProgress);
                
                _medal.color = RXColor.GetColorFromHex(0x473B80);
                _medal.alpha = 1.0f;
                
                FLabel label = new FLabel("Font", string.Format("{0}%", (int)Mathf.Round(progress * 100.0f)));
                label.x = _medal.x;
                label.y = _medal.y;
                label.alpha = 1.0f;
                label.scale = 0.7f;
                AddStaticChild(label);
            }
        }
        
        _state = MedalStates.Idle;
        _progress = 0;
    }
    
    /// <summary>
    /// Cleared and Complete states get their own banner sprites; every other state uses the plain
    /// one.
    /// </summary>
    public void AddBanner (uint collected, int rankState)
    {
        string bannerName = "Medal_Banner";
        
        switch (rankState)
        {
            case Rank_States.None:
            default:
                break;
            
            case Rank_States.Cleared: bannerName = "Medal_Banner_Cleared"; break;
            case Rank_States.Complete: bannerName = "Medal_Banner_Complete"; break;
        }
        
        FSprite banner = new FSprite(bannerName);
        banner.x = banner.width * 0.25f;
        banner.y = -banner.height * 0.5f;
        AddStaticChild(banner);
        
        // The count is capped at 999 so it stays three digits; below 1000 the format adds no
        // separator.
        collected = collected > 999 ? 999 : collected;
        
        FLabel label = new FLabel("Font", collected.ToString("#,##0"));
        label.alpha = 0.8f;
        label.scale = 0.7f;
        label.x = banner.x - 2.0f;
        label.y = banner.y - 7.0f;
        label.rotation = 73;
        AddStaticChild(label);
        
        // Moving the label back first and the banner second leaves the banner rearmost, with the
        // label just above it, behind the rest of the medal.
        label.MoveToBack();
        banner.MoveToBack();
    }
    
    /// <summary>
    /// The medal's current scale becomes the landing size; it starts invisible at three times that
    /// size. The particle system is created once and reused.
    /// </summary>
    public void Show (float delay)
    {
        _delayTime = delay;
        _state = MedalStates.Delay;
        _progress = 0;
        _scaleSource = 3.0f;
        _scaleDest = this.scale;
        this.alpha = 0.0f;
        this.scale = _scaleSource;
        
        ListenForUpdate(Update);
        
        if (_particleSystem == null)
        {
            _particleSystem = new ParticleSystems(32, 8);
        }
    }
    
    public void Sparkle ()
    {
        if (_particleSystem == null)
        {
            _particleSystem = new ParticleSystems(32, 8);
        }
        
        ParticleEmitter emitterLayerTop = _particleSystem.AddParticleEmitter("Sparkle", _particleLayerTop);
        // The sparkle area is half the medal width, and the rank is passed one-based, so Gold (2)
        // gives 3.
        Effects.InitEmitter_Medal_Sparkle(emitterLayerTop, Vector2.zero, _medal.width * 0.5f, _rank + 1);
        
        ListenForUpdate(Update);
    }
    
    public void Update ()
    {
        switch (_state)
        {
            case MedalStates.Idle: break;
            
            // The delay is measured in seconds.
            case MedalStates.Delay:
                _progress += JumpCarMain.time;
                
                if (_progress >= _delayTime)
                {
                    _state = MedalStates.Dropping;
                    _progress = 0;
                }
                
                break;
            
            case MedalStates.Dropping:
                // The drop lasts 1/3 s, fading in with an out-cubic ease and shrinking with an
                // in-cubic one.
                _progress += JumpCarMain.time * 3.0f;
                
                alpha = NMMath.Lerp_ease(0.0f, 1.0f, _progress, EaseMethods.easeMethodOutCubic);
                scale = NMMath.Lerp_ease(_scaleSource, _scaleDest, _progress, EaseMethods.easeMethodInCubic);
                
                if (_progress >= 1.0f)
                {
                    _state = MedalStates.Shake;
                    _progress = 0;
                    SoundPlayer.instance.PlaySoundDelayed("Shine", 0.1f);

                    // Exact final values are set because _progress can pass 1 on the last frame.
                    scale = _scaleDest;
                    alpha = 1.0f;
                    
                    ParticleEmitter emitter;
                    
                    emitter = _particleSystem.AddParticleEmitter("Rays", _particleLayerBottom);
                    emitter.shader = FShader.Additive;
                    Effects.InitEmitter_Medal_Halo_Blast(emitter, Vector2.zero, 1.75f);
                    
                    emitter = _particleSystem.AddParticleEmitter("Particle", _particleLayerBottom);
                    emitter.shader = FShader.Additive;
                    Effects.InitEmitter_Medal_Star_Blast(emitter, Vector2.zero, _medal.width * 0.75f);
                    
                    // The rest position is saved so the shake can jitter around it and restore it.
                    _orgX = x;
                    _orgY = y;
                    
                    _shakeTime = 0.25f;
                }
                
                break;
            
            case MedalStates.Shake:
                _progress += JumpCarMain.time;
                
                if (_progress < _shakeTime)
                {
                    // The medal jitters ±2 units for 0.25 s, then returns to rest.
                    x = _orgX + NMRandom.Range(-2.0f, 2.0f);
                    y = _orgY + NMRandom.Range(-2.0f, 2.0f);
                }
                else
                {
                    x = _orgX;
                    y = _orgY;
                    
                    _state = MedalStates.Done;
                    _progress = 0.0f;
                }
                
                break;
            
            case MedalStates.Done: break;
        }
        
        // Particles advance in every state, so bursts and sparkles keep animating after Done.
        if (_particleSystem != null)
        {
            _particleSystem.Update(JumpCarMain.time, 0.0f, 0.0f);
        }
    }
    
    public MedalStates state {
        get
        {
            return _state;
        }
    }
    
    public float progress {
        get
        {
            return _progress;
        }
    }
}
