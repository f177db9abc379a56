/*
 * Each test builds one game part by hand and steps it directly, either by calling its Update with
 * chosen seconds or by running frames, then checks positions, alphas, states and the order of
 * recorded calls. All but the border clone test call Start first, so Futile, its stages and the
 * singletons exist. The base class gives every test fresh statics and its own data folder, so
 * nothing carries over from one test to the next.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The pieces nothing in the game calls yet, each through its public calls in a started game.
/// </summary>
public class PiecesTests : GameRun
{
    /// <summary>
    /// Records, in order, which lifecycle overrides a transition calls, so tests can check that the
    /// new page gets Start before Begin and that only the old page gets Destroy.
    /// </summary>
    private class TestPage : Page
    {
        public readonly List<string> calls = new List<string>();

        public TestPage() : base(PageTypes.None)
        {
        }

        public override void Start() { calls.Add("Start"); }
        public override void Begin() { calls.Add("Begin"); }
        public override void Destroy() { calls.Add("Destroy"); }
    }

    [Fact]
    public void TiledSpriteDrawsItsGridIntoTheRenderLayer()
    {
        Start();
        // 3 by 2 tiles at four vertices each gives the 24 checked below; w and h are one tile's
        // source size.
        TiledSprite tiles = new TiledSprite("Blank", 3, 2);
        tiles.x = 10.0f;
        tiles.y = 20.0f;
        Futile.stage.AddChild(tiles);
        Wait(0.05f);

        float w = tiles.element.sourceSize.x;
        float h = tiles.element.sourceSize.y;
        Vector3[] vertices = Field<FRenderLayer>(tiles, "_renderLayer").vertices;
        Assert.Equal(3, tiles.tilesX);
        Assert.Equal(2, tiles.tilesY);
        Assert.Equal(24, vertices.Length);
        // Tile 0 (bottom-left of the grid) top-left corner; tile 5 (x 2, y 1) bottom-right corner.
        Assert.Equal(new Vector2(10.0f - 1.5f * w, 20.0f), (Vector2)vertices[0]);
        // The grid is centred on the sprite: its left edge is 10 − 1.5w, half of three tiles, and
        // its rows span 20 − h to 20 + h; index 5 × 4 + k is corner k of tile 5.
        Assert.Equal(new Vector2(10.0f + 1.5f * w, 20.0f), (Vector2)vertices[5 * 4 + 2]);
        Assert.Equal(new Vector2(10.0f + 1.5f * w, 20.0f + h), (Vector2)vertices[5 * 4 + 1]);

        tiles.x = 50.0f;
        Wait(0.05f);
        // The array fetched earlier is read again, so the check relies on the layer rewriting that
        // same array when the sprite moves.
        Assert.Equal(50.0f - 1.5f * w, vertices[0].x, 3);
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void FloaterGoesThroughItsStatesAndKillCutsItShort()
    {
        Start();
        Floater floater = new Floater();
        // Update takes seconds, with no frames run: the floater is still Appearing at 0.5 s and
        // Floating by 1.0 s, so the pop ends between the two.
        floater.Update(0.5f);
        Assert.Equal(FloaterStates.Appearing, floater.state);
        floater.Update(0.5f);
        Assert.Equal(FloaterStates.Floating, floater.state);
        floater.Update(1.0f);
        Assert.Equal(FloaterStates.Floating, floater.state);
        Assert.Equal(10.0f, floater.y, 3);

        floater.Kill();
        Assert.Equal(FloaterStates.Disappearing, floater.state);
        // 0.1 s after Kill the alpha is 0.6; by 0.3 s the floater is Done at alpha exactly 0.
        floater.Update(0.1f);
        Assert.Equal(0.6f, floater.alpha, 3);
        floater.Update(0.2f);
        Assert.Equal(FloaterStates.Done, floater.state);
        Assert.Equal(0.0f, floater.alpha);

        // Killed while appearing: the pop plays in full, then it fades at once.
        floater.Reset();
        // Kill during Appearing keeps the state; the kill is acted on at the first Update after
        // the floater reaches Floating.
        floater.Kill();
        Assert.Equal(FloaterStates.Appearing, floater.state);
        floater.Update(1.0f);
        Assert.Equal(FloaterStates.Floating, floater.state);
        floater.Update(0.01f);
        Assert.Equal(FloaterStates.Disappearing, floater.state);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SlideTransitionSwapsPagesAndKeepsTheOldOneUntilTheEnd(bool up)
    {
        Start();
        TestPage from = new TestPage();
        TestPage to = new TestPage();
        Futile.stage.AddChild(from);
        Transition slide = up ? (Transition)new TransitionSlideUp(from, to) : new TransitionSlideDown(from, to);
        // Both directions share one test: every expected y is multiplied by sign, +1 for up and −1
        // for down.
        float sign = up ? 1.0f : -1.0f;

        // Construction alone adds the new page to the old page's stage and starts it, a full 480
        // off its place.
        Assert.Same(Futile.stage, to.container);
        Assert.Equal(new[] { "Start" }, to.calls);
        Assert.Equal(-sign * 480.0f, to.y, 3);

        slide.Update(0.5f);
        Assert.Equal(sign * 240.0f, from.y, 3);
        Assert.Equal(-sign * 240.0f, to.y, 3);
        // Both pages are halfway at 0.5 s; at 0.99 s the old page is still on the stage with no
        // calls, and the slide is not done.
        slide.Update(0.49f);
        Assert.Same(Futile.stage, from.container);
        Assert.Empty(from.calls);
        Assert.False(slide.done);

        // Crossing 1.0 s finishes it: the new page sits at 0 and is begun, and the old one is
        // destroyed and removed.
        slide.Update(0.02f);
        Assert.True(slide.done);
        Assert.Equal(0.0f, to.y);
        Assert.Equal(new[] { "Start", "Begin" }, to.calls);
        Assert.Equal(new[] { "Destroy" }, from.calls);
        Assert.Null(from.container);
    }

    [Fact]
    public void InstantTransitionSwapsOnItsFirstUpdate()
    {
        Start();
        TestPage from = new TestPage();
        TestPage to = new TestPage();
        Futile.stage.AddChild(from);
        TransitionInstant instant = new TransitionInstant(from, to);
        // Unlike the slides, construction does nothing here; the first Update does every step.
        Assert.Null(to.container);

        instant.Update(1.0f / 60.0f);
        Assert.True(instant.done);
        Assert.Same(Futile.stage, to.container);
        Assert.Equal(new[] { "Start", "Begin" }, to.calls);
        Assert.Equal(new[] { "Destroy" }, from.calls);
        Assert.Null(from.container);
    }

    [Fact]
    public void CrossFadeSwapsPagesWhereProgressCrossesHalfAndBeginsAtOne()
    {
        Start();
        FStage stage = new FStage("test");
        Futile.AddStage(stage);
        TestPage from = new TestPage();
        TestPage to = new TestPage();
        stage.AddChild(from);
        TransitionCrossFade fade = new TransitionCrossFade(from, to, Color.black);
        // The fade gets a stage of its own, so the container checks compare against it and not the
        // default stage.
        fade.addToStage = stage;

        fade.Update(0.25f);
        fade.Update(0.24f);
        Assert.Same(stage, from.container);
        Assert.Null(to.container);
        Assert.Empty(from.calls);

        // 0.25 + 0.24 = 0.49 s swapped nothing; 0.51 s crosses the half, which destroys and
        // removes the old page and adds and starts the new one without Begin.
        fade.Update(0.02f);
        Assert.Null(from.container);
        Assert.Equal(new[] { "Destroy" }, from.calls);
        Assert.Same(stage, to.container);
        Assert.Equal(new[] { "Start" }, to.calls);

        // 0.98 s in total is not done; 1.00 s is, and only then does Begin run.
        fade.Update(0.47f);
        Assert.False(fade.done);
        fade.Update(0.02f);
        Assert.True(fade.done);
        Assert.Equal(new[] { "Start", "Begin" }, to.calls);
    }

    [Fact]
    public void LineStarBlastEmitsSpritesThatDieOff()
    {
        Start();
        FContainer container = new FContainer();
        Futile.stage.AddChild(container);
        ParticleSystems systems = new ParticleSystems(200, 4);
        ParticleEmitter emitter = systems.AddParticleEmitter("Particle", container);
        Effects.InitEmitter_Line_Star_Blast(emitter, Vector2.zero, 1.0f);

        // Six frames of 1/60 s emit all 75 particles, each a child sprite of the container; two
        // more seconds remove every one.
        for (int i = 0; i < 6; i++) systems.Update(1.0f / 60.0f, 0.0f, 0.0f);
        Assert.Equal(75, emitter.maxParticles);
        Assert.Equal(75, systems.particleCount);
        Assert.Equal(75, container.GetChildCount());

        for (int i = 0; i < 120; i++) systems.Update(1.0f / 60.0f, 0.0f, 0.0f);
        Assert.Equal(0, systems.particleCount);
        Assert.Equal(0, container.GetChildCount());
    }

    [Fact]
    public void SoundPlayerMusicAndStopCallsReachTheAudioController()
    {
        Start();
        SoundPlayer player = SoundPlayer.instance;
        player.PlayMusic("Jump");
        Wait(0.05f);
        Assert.Equal("Jump", AudioController.currentMusicId);
        Assert.False(AudioController.musicStopped);

        player.PauseMusic();
        Assert.True(AudioController.musicPaused);
        player.ResumeMusic();
        Assert.False(AudioController.musicPaused);
        player.StopMusic();
        Assert.True(AudioController.musicStopped);

        // The delayed Score sound is stopped before its 0.5 s delay ends, so a second of frames
        // later no sound has started since the count was taken.
        int started = AudioController.startedSounds.Count;
        player.PlaySoundDelayed("Score", 0.5f);
        player.StopSound("Score");
        Wait(1.0f);
        Assert.Equal(started, AudioController.startedSounds.Count);
    }

    [Fact]
    public void CountTotalMedalsAddsEveryRankFromPlayedScores()
    {
        Start();
        Stats stats = Stats.instance;
        // Each score is recorded as a finished round records it, scoreLast then UpdateRecords;
        // together the five must earn four medals.
        foreach (uint score in new uint[] { 5, 10, 25, 45, 12 })
        {
            stats.scoreLast = score;
            stats.UpdateRecords();
        }
        Assert.Equal(4u, stats.CountTotalMedals());
    }

    [Fact]
    public void JalbeTiaLogsTreesChecksGlyphsAndFormatsValues()
    {
        Start();
        FContainer root = new FContainer();
        FSprite sprite = new FSprite("Blank");
        sprite.x = 1.0f;
        sprite.y = 2.0f;
        root.AddChild(sprite);
        FContainer inner = new FContainer();
        root.AddChild(inner);
        inner.AddChild(new FLabel("Font", "hello"));
        JalbeTia.LogContainer(root);

        // LogContainer writes to the console that the base class redirects. Carriage returns are
        // dropped so either line ending matches; each depth adds a dash, sprites show position and
        // element name, and labels show their text.
        string log = output.ToString().Replace("\r", "");
        Assert.Contains("\n-FContainer\n--FSprite, (1, 2), Blank\n--FContainer\n---FLabel, (0, 0), hello\n", log);

        FFont font = Futile.atlasManager.GetFontWithName("Font");
        // The escaped characters alone give false, adding a space and a letter gives true, and a
        // null font gives false.
        Assert.True(JalbeTia.HasPrintableCharacters(font, "\u4e2d a"));
        Assert.False(JalbeTia.HasPrintableCharacters(font, "\u4e2d\u6587"));
        Assert.False(JalbeTia.HasPrintableCharacters(null, "abc"));

        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // Group separators follow the current culture, so the invariant culture is set and the old
        // one is restored in finally, even if an assert fails.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal("1,234,567", JalbeTia.GetFormattedValue(1234567));
            Assert.Equal("0", JalbeTia.GetFormattedValue(0));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void DrawingBorderCloneCopiesEveryField()
    {
        FDrawingBorder border = new FDrawingBorder(3.0f, Color.red, true);
        border.topQuad = new FDrawingQuad();
        // Clone is shallow: it makes a new border with the same thickness, colour and gradient,
        // shares quad objects with the original and keeps null quads null.
        FDrawingBorder clone = border.Clone();
        Assert.NotSame(border, clone);
        Assert.Equal(3.0f, clone.thickness);
        Assert.Equal(Color.red, clone.color);
        Assert.True(clone.gradient);
        Assert.Same(border.topQuad, clone.topQuad);
        Assert.Null(clone.bottomQuad);
    }

    [Theory]
    [InlineData(false, "Yes")]
    [InlineData(true, "No")]
    public void DialogYesNoRecordsTheChoiceAndCloses(bool back, string answer)
    {
        Start();
        DialogYesNo dialog = new DialogYesNo("Sure?", "Really do it?", "Yes", "No");
        int closed = 0;
        dialog.DialogClosed += (Dialog d) => closed++;
        dialog.Show();
        JumpCarMain.stageGui.AddChild(dialog);
        // A second of frames passes before the message is looked up, and again after the answer
        // before it is checked gone.
        Wait(1.0f);
        Assert.NotNull(Find("Really do it?"));

        // Back sends Escape, which answers with the second button's data; the green button answers
        // with the first.
        if (back) Back();
        else Tap(Find("Button_Green"));
        Wait(1.0f);

        Assert.Equal(answer, dialog.lastPressedButtonData);
        Assert.Equal(1, closed);
        Assert.Null(Find("Really do it?"));
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void InstantDialogStandsAtItsPlaceFromItsFirstUpdate()
    {
        Start();
        DialogYesNo dialog = new DialogYesNo("Sure?", "Really do it?", "Yes", "No");
        dialog.Show(DialogAnimations.Instant);
        JumpCarMain.stageGui.AddChild(dialog);
        // With DialogAnimations.Instant, a single frame puts the dialog at x 0 and full scale.
        Wait(1.0f / 60.0f);
        Assert.Equal(0.0f, dialog.x);
        Assert.Equal(1.0f, dialog.scale);
    }
}
