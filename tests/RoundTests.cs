/*
 * Plays rounds of the real game through touches and frames, reading the running page, game and
 * layers through private fields. Enemies appear at random, so helpers clear them before each jump
 * and place one on the car by hand to end a round with a chosen score. One test follows a round
 * from the title to the ending; the other starts from saved stats and checks the record layers and
 * the confetti on landing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Reaches into the running game page to keep rounds deterministic (enemies are random).
/// </summary>
public abstract class RoundRun : GameRun
{
    /// <summary>
    /// Each access walks the chain again from JumpCarMain.instance, so after a restart these reach
    /// the new page and game.
    /// </summary>
    protected PageGame Page { get { return Field<PageGame>(JumpCarMain.instance, "_currentPage"); } }
    protected Game Game { get { return Field<Game>(Page, "_game"); } }
    protected Layers Layers { get { return Field<Layers>(Game, "_layers"); } }

    protected void ClearEnemies()
    {
        List<Car> active = Field<List<Car>>(Layers, "_activeEnemies");
        // Each enemy leaves its container and returns to the pool; the list is cleared after the
        // loop, because clearing it inside would break the foreach.
        foreach (Car enemy in active)
        {
            enemy.RemoveFromContainer();
            Field<ObjectPool<Car>>(Layers, "_enemies").PutObject(enemy);
        }
        active.Clear();
    }

    /// <summary>
    /// Holds the touch for the given frames, then runs until the car drives again; returns the
    /// jump's peak above the layer it started from.
    /// </summary>
    protected float Jump(int heldFrames)
    {
        ClearEnemies();
        Car car = Game.car;
        float startY = car.layer.gameY;
        float peak = 0.0f;
        Down(0.0f, 150.0f);
        // Down already ran one frame, and iteration i = heldFrames releases, so Jump(30) holds for
        // 31 frames. The loop then runs until the car drives again, stopping at 120 frames either
        // way, and keeps the highest point above the start layer.
        for (int i = 0; i < 120 && (i <= heldFrames || car.state != CarStates.Driving); i++)
        {
            if (i == heldFrames)
            {
                Up();
            }
            else
            {
                PlayerLoop.RunFrame();
            }
            peak = Mathf.Max(peak, car.gameY - startY);
        }
        return peak;
    }

    /// <summary>
    /// Puts an enemy on the player's spot, so the next frame crashes both.
    /// </summary>
    protected Car PlaceEnemyOnCar()
    {
        ClearEnemies();
        Car car = Game.car;
        Car enemy = Field<ObjectPool<Car>>(Layers, "_enemies").GetObject();
        // The enemy takes the car's layer, height and x and joins the enemy container and the
        // active list, so the next frame's collision check sees it.
        enemy.Reset(CarTypes.Enemy_Normal, Layers.layerWidth, Layers.layerScale);
        enemy.layer = car.layer;
        enemy.gameY = car.layer.gameY;
        enemy.x = car.x;
        Field<FContainer>(Layers, "_enemyContainer").AddChild(enemy);
        Field<List<Car>>(Layers, "_activeEnemies").Add(enemy);
        return enemy;
    }

    /// <summary>
    /// A whole round from the title: start, one touch, a crash with this score, the ending.
    /// </summary>
    protected void PlayRound(uint score)
    {
        // The first tap leaves the title and the second jumps; the score is set just before the
        // crash so the ending records it.
        Tap(0.0f, 150.0f);
        Wait(1.5f);
        ClearEnemies();
        Tap(0.0f, 150.0f);
        Wait(1.0f);
        Stats.instance.scoreGame = score;
        PlaceEnemyOnCar();
        Wait(3.0f);
    }
}

public class RoundTests : RoundRun
{
    [Fact]
    public void RoundFromTitleToEnding()
    {
        Start(signedIn: true);
        Settings.instance.vibrationOn = true;

        Tap(0.0f, 150.0f);
        Assert.Equal(Logo.LogoStates.Disappearing, Field<Logo>(Page, "_logo").state);
        Assert.Equal("0", Field<FLabel>(Page, "_labelScore").text);
        Wait(1.5f);
        Assert.Null(Find("Logo"));
        Assert.Equal(GameStates.Waiting, Game.state);
        Assert.True(Field<Tutorial>(Game, "_tutorial").scale > 0.9f);

        // A 30-frame hold peaks between 140 and 160 and lands on layer 1 for one point; the score
        // label catches up within 0.2 s.
        float fullPeak = Jump(30);
        Assert.Equal(GameStates.Playing, Game.state);
        Assert.InRange(fullPeak, 140.0f, 160.0f);
        Assert.Equal(1, Game.car.layer.layerNr);
        Assert.Equal(1u, Stats.instance.scoreGame);
        Wait(0.2f);
        Assert.Equal("1", Field<FLabel>(Page, "_labelScore").text);

        // Releasing after one frame gives a short hop that stays on layer 1 and scores nothing.
        float cutPeak = Jump(1);
        Assert.InRange(cutPeak, 30.0f, 70.0f);
        Assert.Equal(1, Game.car.layer.layerNr);
        Assert.Equal(1u, Stats.instance.scoreGame);

        Stats.instance.scoreGame = 12;
        Car enemy = PlaceEnemyOnCar();
        // One frame after the enemy is placed, both cars crash, the game is over and shaken off
        // 0,0, and Handheld records one vibration.
        PlayerLoop.RunFrame();
        Assert.Equal(GameStates.Game_Over, Game.state);
        Assert.Equal(CarStates.Crashed, Game.car.state);
        Assert.Equal(CarStates.Crashed, enemy.state);
        Assert.True(Game.x != 0.0f || Game.y != 0.0f);
        Assert.Equal(1, Handheld.vibrations);

        Logo logo = Field<Logo>(Page, "_logo");
        // Up to 600 frames wait for the medal to shake; one frame later it has moved, and 0.3 s
        // after that it is Done and back in place.
        for (int i = 0; i < 600 && (logo.medal == null || Field<MedalStates>(logo.medal, "_state") != MedalStates.Shake); i++)
        {
            PlayerLoop.RunFrame();
        }
        Medal medal = logo.medal;
        float placeX = medal.x, placeY = medal.y;
        PlayerLoop.RunFrame();
        Assert.True(medal.x != placeX || medal.y != placeY);
        Wait(0.3f);
        Assert.Equal(MedalStates.Done, Field<MedalStates>(medal, "_state"));
        Assert.Equal(placeX, medal.x);
        Assert.Equal(placeY, medal.y);

        // Signed in, the ending counts one game, a record of 12 saved under the Stats key and
        // submitted as the best score, and a bronze medal.
        Wait(3.0f);
        Assert.Equal(1u, Stats.instance.gamesPlayed);
        Assert.Equal(12u, Stats.instance.scoreRecord);
        Assert.Contains("\"scoreLast\":12", PlayerPrefs.GetString("Stats"));
        Assert.Equal(12L, GooglePlayGames.PlayGamesPlatform.scores["YOUR_LEADERBOARD_ID_BEST_SCORE"]);
        Assert.Equal("12", Field<FLabel>(logo, "_labelScore").text);
        Assert.NotNull(Find(string.Format(TextManager.GetInstance().GetText("BEST_SCORE"), "12")));
        Assert.NotNull(logo.medal);
        Assert.NotNull(Find("Medal_Bronze"));
        Assert.NotNull(Find("Button_Stats"));
        Assert.Empty(PlayerLoop.exceptions);
    }
}

public class RecordLayerTests : RoundRun
{
    [Fact]
    public void RecordLayersCarryLabelsAndLandingThrowsConfetti()
    {
        Stats saved = Stats.instance;
        saved.scoreRecord = 5;
        saved.scoreDailyRecord = 4;
        saved.scoreSessionRecord = 3;
        saved.scoreAverage = 2.6;
        saved.scoreLast = 1;
        saved.lastPlayedDate = System.DateTime.Today;
        saved.skipNextSessionReset = true;
        // Saved before Start so the game loads them; each value matches the layer it marks: last
        // 1, average 2.6 on 2, session 3, daily 4, overall 5.
        saved.Save();
        Start();

        string[] keys = { "LAYER_PREVIOUS_SCORE", "LAYER_AVERAGE_SCORE", "LAYER_SESSION_RECORD", "LAYER_DAILY_RECORD" };
        List<Layer> layers = Field<List<Layer>>(Layers, "_activeLayers");
        for (int nr = 1; nr <= 4; nr++)
        {
            Assert.True(layers[nr].isRecord);
            Assert.Equal(TextManager.GetInstance().GetText(keys[nr - 1]), Field<FLabelShadow>(layers[nr], "_labelRecord").text);
        }

        Tap(0.0f, 150.0f);
        Wait(1.5f);
        Jump(30);
        Wait(0.1f);
        Assert.Equal(1, Game.car.layer.layerNr);
        Confetti confetti = Field<Confetti>(Game, "_confetti");
        // Landing on record layer 1 takes particles from the confetti pool, leaving fewer
        // available than the maximum.
        Assert.True(Field<int>(confetti, "_maxParticleCount") - Field<int>(confetti, "_availableParticleCount") > 0);
        Wait(0.5f);
        Assert.Contains(Field<Snippet[]>(confetti, "_particles"), p => p.delay <= 0.0f && Mathf.Abs(p.x - p.baseX) > 0.5f);
        Assert.Contains(AudioController.startedSounds, sound => sound.id == "Record");

        Wait(1.5f);
        // The fifth layer is found by its layerNr rather than by list index.
        Layer fifth = layers.Find(layer => layer.layerNr == 5);
        Assert.Equal(TextManager.GetInstance().GetText("LAYER_OVERALL_RECORD"), Field<FLabelShadow>(fifth, "_labelRecord").text);
        Assert.Empty(PlayerLoop.exceptions);
    }
}
