/*
 * Runs one round of the jumping game. The constructor builds the background, the smoke and
 * confetti particles, the platform stack and the player car. Each Update moves the car, then
 * scrolls everything through a shared _offsetY so the car drifts back to its starting screen
 * height. It then resolves passes and collisions, shakes the view after a crash and emits exhaust
 * smoke. StartNewGame sets up a run in the Idle state and Go switches to Playing. Input arrives
 * through the public touched and touchedReleased flags, and confetti is spawned whenever Layers
 * raises RecordCleared.
 */
using System;
using UnityEngine;

public class Game : FContainer
{
    private Background _background;
    private Smoke      _smoke;
    private Confetti   _confetti;
    
    private Layers     _layers;
    private Car        _car;
    
    private Tutorial _tutorial;
    private bool     _showTutorial;
    private float    _tutorialDelay;
    private float    _tutorialProgress;
    
    private FAtlasElement _smokeElement;
    private FAtlasElement _confettiElement;
    
    private float _offsetY;
    private float _baseY;
    private float _visibleHeight;
    
    public GameStates state;
    
    private float _shakeTime;
    private float _shakeAmount = 5.0f;
    
    public bool touched;
    public bool touchedReleased;
    
	public Game()
    {
        // Screen height in this container's units, used by StartNewGame to place the layer stack;
        // a 960-high screen at scale 2 gives 480.
        _visibleHeight = Futile.screen.height * (1.0f / scale);
        
        _background = new Background();
        AddChild(_background);
        
        // Smoke and confetti are added before _layers and _car, so they sit beneath both in the
        // display order.
        _smoke = new Smoke(100);
        _smoke.shouldNewParticlesOverwriteExistingParticles = false;
        _smoke.color = Color.white;
        AddChild(_smoke);
        _smokeElement = Futile.atlasManager.GetElementWithName("Smoke");
        
        _confetti = new Confetti(100);
        _confetti.shouldNewParticlesOverwriteExistingParticles = false;
        _confetti.color = Color.white;
        AddChild(_confetti);
        _confettiElement = Futile.atlasManager.GetElementWithName("Blank");
        
        _layers = new Layers();
        // Landing the player on a record layer calls back here with that layer, which triggers the
        // confetti burst.
        _layers.RecordCleared += HandleRecordCleared;
        AddChild(_layers);
        
        _car = new Car();
        AddChild(_car);
	}
    
    public void HandleRecordCleared (Layer layer)
    {
        // The burst grows with the layer number: layer 10 gives 5 + 70 * (10 / 50) = 19 pieces,
        // and layer 25 gives 40.
        int amount = (int)NMMath.Lerp(5, 75, layer.layerNr / 50.0f);
        
        for (int ii=0; ii<amount; ii++)
        {
            // The hue is taken in steps of one sixth, so confetti colours come from a small fixed
            // set around the colour wheel.
            float h = NMRandom.Int(6) * (1.0f / 6.0f);
            
            // Pieces are spread across the full layer width and start just over half a layer
            // height below its gameY.
            _confetti.AddConfetti(NMRandom.Range(-layer.width * 0.5f, layer.width * 0.5f),
                                  layer.gameY - layer.height * 0.55f,
                                  _confettiElement,
                                  RXColor.ColorFromHSL(h, 0.7f, 0.6f));
        }
    }
    
    public void StartNewGame ()
    {
        Stats.instance.ResetForNewGame();
        
        _car.Reset(CarTypes.Player, _layers.layerWidth, _layers.layerScale);
        
        // Every later scroll starts from this offset; with a visible height of 480 and a layer
        // height of 20 it is -240 + 120 = -120.
        _offsetY = -_visibleHeight * 0.5f + _layers.layerHeight * 6.0f;
        _layers.offsetY = _offsetY;
        _car.offsetY = _offsetY;
        
        _background.offsetY = _offsetY * 0.75f;
        
        _background.Reset();
        _layers.Reset();
        // CheckAndCreateNewLayer adds one layer per call and returns true while the top layer is
        // still below the top of the screen, so this fills the screen. It must follow Reset and
        // the offset assignments, because new layers are positioned with offsetY.
        while (_layers.CheckAndCreateNewLayer()) { }
        // Layer labels stay hidden until Intro fades them in.
        _layers.HideLabels();
        _layers.SetCarToBottomLayer(_car);
        
        // The car's screen height on the bottom layer; Update keeps pulling the car back toward
        // this height as it climbs.
        _baseY = _car.y;
        
        state = GameStates.Idle;
        
        _confetti.Reset();
        
        _shakeTime = 0.0f;
        _shakeAmount = 4.0f;
    }
    
    public void Intro()
    {
        // The tutorial is created and positioned once, then reused by later calls.
        if (_tutorial == null)
        {
            _tutorial = new Tutorial();
            _tutorial.y = Futile.screen.halfHeight - _tutorial.height * 0.5f - (Defines.GUI_SPACING * 4.0f);
        }
        
        _layers.ShowLabels();
        
        // It starts at zero scale and grows in Update only while the state is Waiting, after the
        // 0.15 s delay set here.
        _tutorial.scale = 0.0f;
        _showTutorial = true;
        _tutorialDelay = 0.15f;
        _tutorialProgress = 0.0f;
        AddChild(_tutorial);
    }
    
    public void Go ()
    {
        _car.Go();
        
        state = GameStates.Playing;
    }
    
    public void StopGame ()
    {
    }
    
    /// <summary>
    /// Throttled per car through lastSmokeTime to one puff every 0.05 s at most, about 20 per
    /// second. The puff starts at the car's rear, which is the left edge when dir is 1. It is aimed
    /// straight up and tilted half a radian by dir.
    /// </summary>
    private void AddExhaustSmokeForCar (Car car)
    {
        if ((Time.timeSinceLevelLoad - car.lastSmokeTime) > 0.05f)
        {
            _smoke.AddSmokeExhaust(car.x - car.width * 0.5f * car.dir, car.gameY + 8.0f,
                                   (float)Math.PI * 0.5f + car.dir * 0.5f, _smokeElement, Color.white);
            
            car.lastSmokeTime = Time.timeSinceLevelLoad;
        }
    }
    
    public void Update (float time)
    {
        // The car moves first, so the scroll and all collision checks below use its new position.
        _car.Update(time, _layers);
        
        // The background scrolls at a quarter of the offset to give a parallax effect.
        _background.offsetY = _offsetY * 0.25f;
        _background.Update(time);
        
        //
        // Tutorial
        //
        
        if (state == GameStates.Waiting && _showTutorial)
        {
            if (_tutorialDelay > 0.0f)
            {
                _tutorialDelay -= time;
            }
            else if (_tutorialProgress < 1.0f)
            {
                // The tutorial grows over 0.2 s with an overshooting ease once the delay has run
                // out.
                _tutorialProgress += time * 5.0f;
                _tutorialProgress = Mathf.Clamp01(_tutorialProgress);
                _tutorial.scale = NMMath.Lerp_clamp_ease(0.0f, 1.0f, _tutorialProgress, EaseMethods.easeMethodOutBack);
            }
        }
        
        if (state == GameStates.Playing)
        {
            // After the first point is scored, the tutorial shrinks over 0.2 s and is then removed
            // for the rest of the run.
            if (_showTutorial && Stats.instance.scoreGame >= 1)
            {
                _tutorialProgress -= time * 5.0f;
                _tutorialProgress = Mathf.Clamp01(_tutorialProgress);
                _tutorial.scale = NMMath.Lerp_clamp_ease(0.0f, 1.0f, _tutorialProgress, EaseMethods.easeMethodOutBack);
                
                if (_tutorialProgress <= 0.0f)
                {
                    _showTutorial = false;
                    _tutorial.RemoveFromContainer();
                }
            }
            
            if (touched)
            {
                // A jump starts only from the Driving state; holding the touch while airborne does
                // nothing more.
                if (_car.state == CarStates.Driving)
                {
                    // Cleared so the next release can end this jump.
                    touchedReleased = false;
                    _car.StartJump();
                    // Recording the start layer and clearing highestPassedCar means CheckForPasses
                    // only records cars passed during this jump.
                    _car.jumpStartLayer = _car.layer;
                    _car.highestPassedCar = null;
                }
            }
            else if (_car.state == CarStates.Jumping && touchedReleased == false)
            {
                touchedReleased = true;
                _car.EndJump();
            }
        }
        
        if (state != GameStates.Game_Over)
        {
            // A car above the screen centre snaps the world down by the full excess.
            if (_car.y > 0.0f)
            {
                _offsetY -= _car.y;
            }
            
            // Otherwise the offset eases toward _baseY at the distance per second, with a minimum
            // of 10. A car 50 units above its base moves the world by 50 * time, about 0.83 per
            // frame at 60 fps.
            if (_car.y > _baseY)
            {
                float diff = Mathf.Abs (_car.y - _baseY);
                diff = Mathf.Max (10.0f, diff);
                _offsetY -= diff * time;
            }
            
            if (_car.y < _baseY)
            {
                float diff = Mathf.Abs (_car.y - _baseY);
                diff = Mathf.Max (10.0f, diff);
                _offsetY += diff * time;
            }
        }
        
        _layers.offsetY = _offsetY;
        _car.offsetY = _offsetY;
        
        _layers.Update(time, _car);
        _layers.CheckForPasses(_car);
        
        //
        // Check collisions
        //
        
        if (state != GameStates.Game_Over && _layers.CheckForCollisions(_car))
        {
            _shakeTime = 0.35f;
            _shakeAmount = 5.0f;
            
            state = GameStates.Game_Over;
            
            if (Settings.instance.vibrationOn)
            {
                Handheld.Vibrate();
            }
        }
        
        //
        // Shake it
        //
        
        if (_shakeTime > 0.0f)
        {
            _shakeTime -= time;
            
            // The whole container jitters by up to ±_shakeAmount every frame until _shakeTime runs
            // out, then returns to the origin.
            x = NMRandom.Range(-_shakeAmount, _shakeAmount);
            y = NMRandom.Range(-_shakeAmount, _shakeAmount);
        }
        else
        {
            x = 0.0f;
            y = 0.0f;
        }
        
        //
        // Particles
        //
        
        if (state != GameStates.Game_Over)
        {
            // The player stops smoking after a crash; enemy exhaust is emitted only at the High
            // quality setting.
            AddExhaustSmokeForCar(_car);
        }
        
        if (Settings.instance.qualityLevel == QualityLevel.High)
        {
            foreach (Car car in _layers.enemies)
            {
                AddExhaustSmokeForCar(car);
            }
        }
        
        // Particles receive the offset so they scroll with the world.
        _smoke.Update(time, _offsetY);
        _confetti.Update(time, _offsetY);
    }
    
    public float bottomLayerY {
        get
        {
            // Screen y of the lowest active layer.
            return _layers.bottomLayerY;
        }
    }
    public Car car {
        get
        {
            return _car;
        }
    }
}
