/*
 * Owns the endless stack of platforms and the enemy cars on them, drawing both from object pools.
 * Layers sit layerSpacing apart in game units, and _topY marks where the next one goes.
 * CheckAndCreateNewLayer adds a layer when the highest one has dropped below the screen top, fills
 * layers with enemies in streaks that lengthen over a run, and labels layers that match stored
 * scores. Update repositions layers by offsetY and bounce, runs enemy behaviours, recycles what
 * has fallen off the bottom and adds new layers. The CheckFor methods resolve a car against layers
 * and enemies, and landing the player on a record layer raises RecordCleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Layers : FContainer
{
    private ObjectPool<Layer>  _layers = new ObjectPool<Layer>(() => { return new Layer(); }, 0);
    /// <summary>
    /// Ordered bottom to top because layers are appended as they are built higher. Index 0 is the
    /// lowest layer, used by SetCarToBottomLayer, bottomLayerY and recycling.
    /// </summary>
    private List<Layer>        _activeLayers = new List<Layer>();
    private Layer              _lastCreatedLayer;
    private FContainer         _layerContainer;
    
    private ObjectPool<Car>    _enemies = new ObjectPool<Car>(() => { return new Car(); }, 0);
    private List<Car>          _activeEnemies = new List<Car>();
    private FContainer         _enemyContainer;
    
    /// <summary>
    /// Game-space y of the next layer's top, kept as an integer; 0 means no layer has been placed
    /// yet.
    /// </summary>
    private int _topY;
    
    public float offsetY;
    public float visibleHeight;
    public float layerWidth;
    public float layerScale = 1;
    public float layerHeight;
    public float layerSpacing;
    
    /// <summary>
    /// Numbers each layer from 0 and scales the enemy difficulty.
    /// </summary>
    private int   _nrOfCreatedLayers = 0;
    
    /// <summary>
    /// Enemies still to place on consecutive layers. When it reaches zero, one layer stays empty
    /// and the streak refills from _nextEnemeyStreak, which grows by one each time up to 10.
    /// </summary>
    private int   _enemyStreak;
    private int   _nextEnemeyStreak;
    /// <summary>
    /// The last enemy's x and type, used to space consecutive normal cars.
    /// </summary>
    private float _previousX;
    private CarTypes _previousType;
    
    public delegate void LayersDelegate (Layer layer);
    public event LayersDelegate RecordCleared;
    
    public Layers ()
    {
        AddChild(_layerContainer = new FContainer());
        AddChild(_enemyContainer = new FContainer());
        
        layerWidth  = Futile.atlasManager.GetElementWithName("Platform").sourceSize.x;
        layerHeight = Futile.atlasManager.GetElementWithName("Platform").sourceSize.y;
        // Layers are six platform heights apart.
        layerSpacing = layerHeight * 6.0f;

        // For oversized art the width is clamped to the screen and the ratio is kept for cars; 400
        // on a 320 screen gives a scale of 1.25.
        if (layerWidth > Futile.screen.width)
        {
            layerScale = layerWidth / Futile.screen.width;
            layerWidth = Futile.screen.width;
        }
    }
    
    public void Reset ()
    {
        // All layers and enemies go back to their pools, with nextLayer and enemy layer links
        // cleared.
        while (_activeLayers.Count > 0)
        {
            Layer layer = _activeLayers[0];
            layer.nextLayer = null;
            layer.RemoveFromContainer();
            _layers.PutObject(layer);
            _activeLayers.Remove(layer);
        }
        
        while (_activeEnemies.Count > 0)
        {
            Car enemy = _activeEnemies[0];
            enemy.layer = null;
            enemy.RemoveFromContainer();
            _enemies.PutObject(enemy);
            _activeEnemies.Remove(enemy);
        }
        
        _topY = 0;
        _nrOfCreatedLayers = 0;
        
        _lastCreatedLayer = null;
        // Together with a starting _nextEnemeyStreak of 1, this gives the pattern above the bottom
        // layer: one empty layer, one enemy, one empty, two enemies, one empty, three enemies, and
        // so on up to ten.
        _enemyStreak = 0;
        _nextEnemeyStreak = 1;
    }
    
    public void AddLayer ()
    {
        Layer layer = _layers.GetObject();
        layer.Reset();
        layer.layerNr = _nrOfCreatedLayers++;
        
        if (_lastCreatedLayer != null)
        {
            // Links the previous top layer to this one.
            _lastCreatedLayer.nextLayer = layer;
        }
        
        _layerContainer.AddChild(layer);
        _activeLayers.Add(layer);
        
        // With a layer height of 20 and a spacing of 120, layer 0 gets gameY -10 and _topY becomes
        // 120; layer 1 gets 110 and _topY becomes 240.
        if (_topY == 0)
        {
            layer.gameY = -layer.height * 0.5f; // Bottom is on 'zero'
        }
        else
        {
            layer.gameY = _topY - layer.height * 0.5f;
        }
        layer.y = layer.gameY + offsetY;
        
        _topY += (int)layerSpacing;
        
        _lastCreatedLayer = layer;
    }
    
    /// <summary>
    /// Adds at most one layer per call and returns true only when it did. StartNewGame loops on it
    /// and Update calls it once per frame. The very first layer takes the early branch, so it gets
    /// no enemy and no record label.
    /// </summary>
    public bool CheckAndCreateNewLayer ()
    {
        if (_activeLayers.Count == 0)
        {
            AddLayer();
            
            return true;
        }
        else
        {
            if (_activeLayers.Count > 0)
            {
                Layer lastLayer = _activeLayers.GetLastItem();
                
                // A new layer is needed once the top layer's lower edge is below the top of the
                // screen.
                if ((lastLayer.y - lastLayer.halfHeight) < Futile.screen.halfHeight)
                {
                    AddLayer();
                    
                    if (_enemyStreak > 0)
                    {
                        Car car = _enemies.GetObject();
                        CarTypes type = CarTypes.Enemy_Normal;
                        
                        // The chance of a special type starts at 15% and reaches 50% by layer 70;
                        // at 20 layers it is 10 + 15 = 25%.
                        int chance = (int)Mathf.Min(_nrOfCreatedLayers * 0.5f, 35.0f) + 15;
                        // The range of types widens every 10 layers up to 5, so case 2 (Turn)
                        // becomes possible at 10 layers and case 4 (Jump) at 30.
                        int nrOfTypes = 2 + (int)(_nrOfCreatedLayers * 0.1f);
                        
                        nrOfTypes = Math.Min(nrOfTypes, 5);
                        
                        if (NMRandom.Int(100) < chance)
                        {
                            switch (NMRandom.Int(nrOfTypes))
                            {
                                case 0: type = CarTypes.Enemy_Speed; break;
                                case 1: type = CarTypes.Enemy_Slow; break;
                                case 2: type = CarTypes.Enemy_Turn; break;
                                case 3: type = CarTypes.Enemy_Loop; break;
                                case 4: type = CarTypes.Enemy_Jump; break;
                            }
                        }
                        
                        car.Reset(type, layerWidth, layerScale);
                        // Enemies spawn within the middle 40% of each half of the screen.
                        car.x = NMRandom.Range(-Futile.screen.halfWidth * 0.4f, Futile.screen.halfWidth * 0.4f);
                        
                        if (NMRandom.Int(100) < 50)
                        {
                            car.dir = 1.0f;
                        }
                        else
                        {
                            car.dir = -1.0f;
                        }
                        
                        // For two normal cars in a row, a new car within one car width of the last
                        // is placed exactly above it. Otherwise x is rerolled until the gap is at
                        // most one width or at least four; with a width of 30, a gap of 60 is
                        // rerolled.
                        if (_previousType == CarTypes.Enemy_Normal && type == CarTypes.Enemy_Normal)
                        {
                            float dist = Math.Abs(car.x - _previousX);
                            
                            if (dist < car.width)
                            {
                                car.x = _previousX;
                            }
                            else
                            {
                                while (dist > (car.width * 1.0f) && dist < (car.width * 4))
                                {
                                    car.x = NMRandom.Range(-Futile.screen.halfWidth * 0.4f, Futile.screen.halfWidth * 0.4f);
                                    dist = Math.Abs(car.x - _previousX);
                                }
                            }
                        }
                        
                        _previousX = car.x;
                        _previousType = type;
                        
                        // The enemy rides the layer it was spawned on.
                        car.layer = _lastCreatedLayer;
                        car.gameY = _lastCreatedLayer.gameY;
                        car.y = car.gameY + offsetY;
                        _enemyContainer.AddChild(car);
                        _activeEnemies.Add(car);
                        
                        _enemyStreak--;
                    }
                    else
                    {
                        _enemyStreak = _nextEnemeyStreak;
                        // Moving the reference far off screen keeps the first enemy after an empty
                        // layer from being matched to the old position.
                        _previousX = -1000;
                        
                        if (_nextEnemeyStreak < 10)
                        {
                            _nextEnemeyStreak++;
                        }
                    }
                    
                    // Stored scores are checked in a fixed order: overall record, daily, session,
                    // average (truncated) and previous. Only the first match labels the layer.
                    if (_lastCreatedLayer.layerNr == Stats.instance.scoreRecord)
                    {
                        _lastCreatedLayer.SetRecord(TextManager.GetInstance().GetText("LAYER_OVERALL_RECORD"));
                    }
                    else if (_lastCreatedLayer.layerNr == Stats.instance.scoreDailyRecord)
                    {
                        _lastCreatedLayer.SetRecord(TextManager.GetInstance().GetText("LAYER_DAILY_RECORD"));
                    }
                    else if (_lastCreatedLayer.layerNr == Stats.instance.scoreSessionRecord)
                    {
                        _lastCreatedLayer.SetRecord(TextManager.GetInstance().GetText("LAYER_SESSION_RECORD"));
                    }
                    else if (_lastCreatedLayer.layerNr == (int)Stats.instance.scoreAverage)
                    {
                        _lastCreatedLayer.SetRecord(TextManager.GetInstance().GetText("LAYER_AVERAGE_SCORE"));
                    }
                    else if (_lastCreatedLayer.layerNr == Stats.instance.scorePrevious)
                    {
                        _lastCreatedLayer.SetRecord(TextManager.GetInstance().GetText("LAYER_PREVIOUS_SCORE"));
                    }
                    
                    return true;
                }
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Needs at least one active layer. Clearing the bottom layer turns it green and removes any
    /// record mark before the car starts there.
    /// </summary>
    public void SetCarToBottomLayer (Car car)
    {
        Layer layer = _activeLayers[0];
        car.layer = layer;
        car.gameY = layer.gameY;
        car.y = layer.gameY + offsetY;
        
        layer.Clear();
    }
    
    public bool CheckForLanding (Car car)
    {
        foreach (Layer layer in _activeLayers)
        {
            // A landing means the car crossed the layer's gameY downward between its old and new
            // position.
            if (car.oldGameY > layer.gameY && car.gameY <= layer.gameY)
            {
                if (car.carType == CarTypes.Player && car.layer == layer)
                {
                    // Landing the player back on the same layer ends the current streak.
                    Stats.instance.streakCurrent = 0;
                }
                
                if (car.layer != layer)
                {
                    car.jumpCount = 0;
                }
                
                car.layer = layer;
                car.gameY = layer.gameY;
                layer.Bounce();
                
                if (car.carType == CarTypes.Player)
                {
                    // The record event and sound fire before Clear drops isRecord.
                    if (layer.isRecord)
                    {
                        if (RecordCleared != null)
                        {
                            RecordCleared(layer);
                        }
                        
                        SoundPlayer.instance.PlaySound("Record");
                    }
                    
                    layer.Clear();
                    
                    // Only a new highest layer scores, and the score becomes that layer's number.
                    if (layer.layerNr > Stats.instance.scoreGame)
                    {
                        Stats.instance.scoreGame = (uint)layer.layerNr;
                        
                        // Pitch rises with the streak: a streak of 1 gives 1.0 and a streak of 6
                        // gives 1.5.
                        float pitchFactor = NMMath.Lerp(1.0f, 2.0f, (Stats.instance.streakCurrent - 1u) / 10.0f);
                        SoundPlayer.instance.PlaySound("Score", pitchFactor, 1.0f);
                    }
                }
                
                // Stops at the first layer that matches.
                return true;
            }
        }
        
        return false;
    }
    
    public void CheckForPasses (Car car)
    {
        // A pass means the car and the enemy swapped left-right order between the old and the new
        // frame. While the player jumps, the last enemy it passes on its own layer is recorded.
        if (car.state == CarStates.Jumping)
        {
            foreach (Car enemy in _enemies.objects)
            {
                if (car.layer == enemy.layer)
                {
                    if ((car.oldGameX < enemy.oldGameX && car.x >= enemy.x) ||
                        (car.oldGameX > enemy.oldGameX && car.x <= enemy.x))
                    {
                        car.highestPassedCar = enemy;
                    }
                }
            }
        }
        
        // Jumping Jump-type enemies on the player's layer record the player as passed in the same
        // way.
        foreach (Car enemy in _enemies.objects)
        {
            if (enemy.carType == CarTypes.Enemy_Jump &&
                enemy.state == CarStates.Jumping &&
                car.layer == enemy.layer)
            {
                if ((car.oldGameX < enemy.oldGameX && car.x >= enemy.x) ||
                    (car.oldGameX > enemy.oldGameX && car.x <= enemy.x))
                {
                    enemy.highestPassedCar = car;
                }
            }
        }
    }
    
    public bool CheckForCollisions (Car car)
    {
        foreach (Car enemy in _enemies.objects)
        {
            // A cheap box test on centre distances against half the summed sizes comes first; two
            // cars of height 20 must be less than 20 apart vertically. Only then is the precise
            // CollidesWith called.
            if (Mathf.Abs(enemy.gameY - car.gameY) < ((car.height + enemy.height) * 0.5f))
            {
                if (Mathf.Abs(enemy.x - car.x) < ((car.width + enemy.width) * 0.5f))
                {
                    if (car.CollidesWith(enemy))
                    {
                        // Both cars crash, and the first hit ends the check.
                        car.Crash();
                        enemy.Crash();
                        enemy.alpha = 1.0f;
                        SoundPlayer.instance.PlaySound("Hit2");
                        
                        return true;
                    }
                }
            }
        }
        
        return false;
    }
    
    public void Update (float time, Car car)
    {
        foreach (Layer layer in _activeLayers)
        {
            layer.Update(time);
            // Screen y combines the game position, the bounce dip and the world scroll.
            layer.y = layer.gameY + layer.bounceHeight + offsetY;
        }
        
        // Iterating backwards keeps the remaining indices valid when an enemy is removed inside
        // the loop.
        for (int ii=_activeEnemies.Count - 1; ii>=0; ii--)
        {
            Car enemy = _activeEnemies[ii];
            
            enemy.offsetY = offsetY;
            enemy.Update(time, this);
            
            // Turn enemies on the player's layer reverse whenever they are heading away from the
            // player.
            if (enemy.carType == CarTypes.Enemy_Turn && enemy.layer == car.layer)
            {
                if ((enemy.dir > 0.0f && enemy.x > car.x) ||
                    (enemy.dir < 0.0f && enemy.x < car.x))
                {
                    enemy.dir *= -1;
                }
            }
            
            // Jump enemies hop when facing the player within 1.75 car widths on the same layer.
            if (enemy.carType == CarTypes.Enemy_Jump &&
                enemy.state == CarStates.Driving &&
                enemy.layer == car.layer &&
                enemy.dir != car.dir &&
                Mathf.Abs(enemy.x - car.x) < (car.width * 1.75f))
            {
                enemy.StartJump();
                enemy.EndJump();
            }
            
            // Jump enemies more than one layer above also hop at random, with a 2% chance per
            // frame.
            if (enemy.carType == CarTypes.Enemy_Jump &&
                enemy.state == CarStates.Driving && car.state == CarStates.Driving &&
                enemy.layer != null && car.layer != null &&
                (enemy.layer.layerNr - car.layer.layerNr) > 1 &&
                NMRandom.Int(100) < 2)
            {
                enemy.StartJump();
                enemy.EndJump();
            }
            
            // Enemies are recycled once they fall fully below the bottom edge of the screen.
            if ((enemy.y + enemy.height) < (-Futile.screen.halfHeight))
            {
                enemy.layer = null;
                enemy.RemoveFromContainer();
                _enemies.PutObject(enemy);
                _activeEnemies.Remove(enemy);
            }
        }
        
        // Only the lowest layer is tested, so at most one layer is recycled per frame, once it is
        // 1.25 half-screens below the centre.
        if (_activeLayers.Count > 0)
        {
            Layer layer = _activeLayers[0];
            if (layer.y < (-Futile.screen.halfHeight * 1.25f))
            {
                layer.RemoveFromContainer();
                layer.nextLayer = null;
                _layers.PutObject(layer);
                _activeLayers.Remove(layer);
            }
        }
        
        CheckAndCreateNewLayer();
    }
    
    public void ShowLabels ()
    {
        // Only layers that exist now are affected; layers built later come from Reset with their
        // labels visible.
        foreach (Layer layer in _activeLayers)
        {
            layer.ShowLabels();
        }
    }
    
    public void HideLabels ()
    {
        foreach (Layer layer in _activeLayers)
        {
            layer.HideLabels();
        }
    }
    
    public int topY {
        get
        {
            return _topY;
        }
    }
    
    public float width {
        get
        {
            return layerWidth;
        }
    }
    
    public float bottomLayerY {
        get
        {
            // Throws when no layer is active.
            return _activeLayers[0].y;
        }
    }
    
    public List<Car> enemies {
        get
        {
            // The pool's object list, which Game walks for exhaust smoke and the CheckFor methods
            // iterate.
            return _enemies.objects;
        }
    }
}
