/*
 * Exercises Car and Layers directly. The tests build a set of layers, place the player car and
 * call Car.Update themselves with a fixed 1/60 s step, then check jump heights, landings, the
 * score and streak in Stats, collision distances, record labels and which enemy kinds appear on
 * which layer. Private members are read through the Field helper of the GameRun base, so renaming
 * fields such as _activeLayers breaks these tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CarAndLayersTests : GameRun
{
    private Layers _layers;
    private Car _car;

    /// <summary>
    /// A stand-alone set of layers (0 to 3 at offset 0) with the player on the bottom one.
    /// </summary>
    private void Build()
    {
        Start();
        _layers = new Layers();
        _layers.Reset();
        while (_layers.CheckAndCreateNewLayer()) { }
        _car = new Car();
        _car.Reset(CarTypes.Player, _layers.layerWidth, _layers.layerScale);
        _layers.SetCarToBottomLayer(_car);
    }

    private Layer LayerNr(int nr)
    {
        // Looks the layer up by number in the private active list and gives null when no active
        // layer has that number.
        return Field<List<Layer>>(_layers, "_activeLayers").Find(layer => layer.layerNr == nr);
    }

    /// <summary>
    /// Runs a jump until the car drives again, releasing at that frame; returns the peak.
    /// </summary>
    private float RunJump(int endJumpAtFrame)
    {
        float startY = _car.layer.gameY;
        float peak = 0.0f;
        _car.StartJump();
        // The 120-frame cap (2 s) stops a jump that never lands, so the Driving assert fails
        // instead of the loop running on.
        for (int frame = 0; frame < 120 && _car.state == CarStates.Jumping; frame++)
        {
            // The release comes before that frame's update, so frame 0 releases before the car has
            // moved at all.
            if (frame == endJumpAtFrame)
            {
                _car.EndJump();
            }
            _car.Update(1.0f / 60.0f, _layers);
            // The peak is measured from the start layer and begins at 0, so dropping below the
            // start does not lower it.
            peak = Mathf.Max(peak, _car.gameY - startY);
        }
        Assert.Equal(CarStates.Driving, _car.state);
        return peak;
    }

    [Fact]
    public void OnlyAnEarlyReleaseCutsTheJump()
    {
        Build();
        // An immediate release peaks at 30 to 70 units and falls back onto layer 0 without adding
        // to the streak, so the next jump starts from layer 0 again.
        Assert.InRange(RunJump(0), 30.0f, 70.0f);
        Assert.Same(LayerNr(0), _car.layer);
        Assert.Equal(0u, Stats.instance.streakCurrent);

        // Releasing at frame 20 peaks at 140 to 160 and lands on layer 1, where the car snaps to
        // the layer's height and the score becomes 1.
        Assert.InRange(RunJump(20), 140.0f, 160.0f);
        Assert.Same(LayerNr(1), _car.layer);
        Assert.Equal(LayerNr(1).gameY, _car.gameY);
        Assert.Equal(1u, Stats.instance.scoreGame);
    }

    [Fact]
    public void OnlyThePlayersLandingHopEndsItsStreak()
    {
        Build();
        Car enemy = new Car();
        enemy.Reset(CarTypes.Enemy_Jump, _layers.layerWidth, _layers.layerScale);
        enemy.layer = LayerNr(0);
        enemy.gameY = enemy.layer.gameY;
        Stats.instance.streakCurrent = 3;
        enemy.StartJump();
        enemy.EndJump();
        for (int frame = 0; frame < 120; frame++)
        {
            enemy.Update(1.0f / 60.0f, _layers);
        }
        Assert.Equal(CarStates.Driving, enemy.state);
        Assert.Equal(3u, Stats.instance.streakCurrent);

        RunJump(20);
        Assert.Equal(4u, Stats.instance.streakCurrent);
        // The landing raised the streak from 3 to 4, and within 10 more player frames it must drop
        // to 0; the enemy's whole jump left it at 3.
        for (int frame = 0; frame < 10; frame++)
        {
            _car.Update(1.0f / 60.0f, _layers);
        }
        Assert.Equal(0u, Stats.instance.streakCurrent);
    }

    [Fact]
    public void JumpStartsOnlyWhileDriving()
    {
        Build();
        _car.StartJump();
        Assert.Equal(CarStates.Jumping, _car.state);
        _car.Update(1.0f / 60.0f, _layers);
        float height = _car.gameY;
        // A second StartJump in mid-air must not restart the jump: the next frame rises less than
        // 11 units and jumpsTotal stays 1.
        _car.StartJump();
        _car.Update(1.0f / 60.0f, _layers);
        Assert.True(_car.gameY - height < 11.0f);
        Assert.Equal(1u, Stats.instance.jumpsTotal);

        // A crashed car ignores StartJump and counts no jump.
        _car.state = CarStates.Crashed;
        _car.StartJump();
        Assert.Equal(CarStates.Crashed, _car.state);
        Assert.Equal(1u, Stats.instance.jumpsTotal);
    }

    [Fact]
    public void LandingNeedsACrossingFromAboveAndScoresOnlyHigherLayers()
    {
        Build();
        float layer2 = LayerNr(2).gameY;
        // Old position below layer 2 and new position above means the car is passing upward, which
        // is not a landing.
        _car.oldGameY = layer2 - 5.0f;
        _car.gameY = layer2 + 5.0f;
        Assert.False(_layers.CheckForLanding(_car));

        // Reversed, from 5 above to 5 below, the car crosses downward, lands, snaps to layer 2's
        // height and the score becomes 2.
        _car.oldGameY = layer2 + 5.0f;
        _car.gameY = layer2 - 5.0f;
        Assert.True(_layers.CheckForLanding(_car));
        Assert.Same(LayerNr(2), _car.layer);
        Assert.Equal(layer2, _car.gameY);
        Assert.Equal(2u, Stats.instance.scoreGame);

        // Landing back on layer 1 moves the car there but leaves the score at 2.
        _car.oldGameY = LayerNr(1).gameY + 5.0f;
        _car.gameY = LayerNr(1).gameY - 5.0f;
        Assert.True(_layers.CheckForLanding(_car));
        Assert.Same(LayerNr(1), _car.layer);
        Assert.Equal(2u, Stats.instance.scoreGame);
    }

    [Fact]
    public void CollisionCirclesOverlapOnlyWhenClose()
    {
        Start();
        Car a = new Car();
        Car b = new Car();
        // With a at its default position, the x threshold lies between 44 and 48. After b.x
        // returns to 0, the y threshold lies between 22 and 28, checked from the other car.
        b.x = 44.0f;
        Assert.True(a.CollidesWith(b));
        b.x = 48.0f;
        Assert.False(a.CollidesWith(b));
        b.x = 0.0f;
        b.y = 22.0f;
        Assert.True(b.CollidesWith(a));
        b.y = 28.0f;
        Assert.False(b.CollidesWith(a));
    }

    [Fact]
    public void OnlyTheFirstMatchingRecordLabelsALayer()
    {
        Build();
        string[] keys = { "LAYER_OVERALL_RECORD", "LAYER_DAILY_RECORD", "LAYER_SESSION_RECORD", "LAYER_AVERAGE_SCORE", "LAYER_PREVIOUS_SCORE" };
        Stats stats = Stats.instance;
        for (int first = 0; first < keys.Length; first++)
        {
            // The records before index first are set to 9, and the rest match layer 2. For
            // example, first = 2 gives 9, 9, 2, 2.7, 2, so the session label is expected.
            stats.scoreRecord = first > 0 ? 9u : 2u;
            stats.scoreDailyRecord = first > 1 ? 9u : 2u;
            stats.scoreSessionRecord = first > 2 ? 9u : 2u;
            // At first = 3 only the average of 2.7 comes ahead of the previous score, so the
            // assert requires 2.7 to mark layer 2, not 3.
            stats.scoreAverage = first > 3 ? 9.0 : 2.7;
            stats.scorePrevious = 2;
            _layers.Reset();
            while (_layers.CheckAndCreateNewLayer()) { }
            Assert.True(LayerNr(2).isRecord);
            Assert.False(LayerNr(1).isRecord);
            Assert.Equal(TextManager.GetInstance().GetText(keys[first]), Field<FLabelShadow>(LayerNr(2), "_labelRecord").text);
        }
    }

    [Fact]
    public void EnemyKindsGrowWithTheLayerNumber()
    {
        Build();
        CarTypes[] special = { CarTypes.Enemy_Speed, CarTypes.Enemy_Slow, CarTypes.Enemy_Turn, CarTypes.Enemy_Loop, CarTypes.Enemy_Jump };
        HashSet<CarTypes> early = new HashSet<CarTypes>();
        HashSet<CarTypes> late = new HashSet<CarTypes>();
        _layers.offsetY = -100000.0f;
        for (int round = 0; round < 150; round++)
        {
            _layers.Reset();
            for (int i = 0; i < 40; i++)
            {
                _layers.CheckAndCreateNewLayer();
            }
            foreach (Car enemy in _layers.enemies)
            {
                int nr = enemy.layer.layerNr;
                // Worked values: layer 8 gives 2 + 9 / 10 = 2, so only Speed and Slow; layer 9
                // gives 3; layer 29 and above reach the cap of 5.
                int allowed = Mathf.Min(5, 2 + (nr + 1) / 10);
                // A kind not in special gets -1 and always passes. So the final counts are two
                // allowed kinds plus one other on early layers, and all five plus that one on late
                // layers.
                int index = System.Array.IndexOf(special, enemy.carType);
                Assert.True(index < allowed, enemy.carType + " on layer " + nr);
                if (nr < 9) early.Add(enemy.carType);
                if (nr >= 30) late.Add(enemy.carType);
            }
        }
        Assert.Equal(3, early.Count);
        Assert.Equal(6, late.Count);
    }
}
