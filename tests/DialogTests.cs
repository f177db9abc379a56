/*
 * Drives the stats, achievements, settings and credits dialogs with simulated touches on the
 * GameRun harness, advancing frames with Wait and PlayerLoop.RunFrame and finding nodes by their
 * text or name. Each test opens a dialog, checks what it shows, closes it with both its close
 * button and Back, and ends by asserting that no frame threw. The settings test also restarts the
 * game to check that the choices persist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogTests : GameRun
{
    private static string Text(string key)
    {
        return TextManager.GetInstance().GetText(key);
    }

    private static T Shown<T>() where T : FNode
    {
        // The last visible node of that type, or null when none is shown.
        return Visible().OfType<T>().LastOrDefault();
    }

    private static void Drag(float x, float fromY, float toY)
    {
        // Game x from -160 to 160 and y from -240 to 240 map to the 640 by 960 touch space. For
        // example, (0, -100) becomes (320, 280) and (0, 100) becomes (320, 680).
        Vector3 touch = new Vector3((x + 160.0f) * 2.0f, (fromY + 240.0f) * 2.0f, 0.0f);
        // Eleven held frames move the touch in ten equal steps, then one frame with the button up
        // releases it.
        for (int i = 0; i <= 10; i++)
        {
            touch.y = (fromY + (toY - fromY) * i / 10.0f + 240.0f) * 2.0f;
            Input.SetMouse(true, touch);
            PlayerLoop.RunFrame();
        }
        Input.SetMouse(false, touch);
        PlayerLoop.RunFrame();
    }

    [Fact]
    public void StatsDialogShowsTheStatsAndTheScoreUnderTheFinger()
    {
        Start();
        Stats stats = Stats.instance;
        stats.recentScores[0] = 5;
        stats.recentScores[1] = 12;
        stats.recentScores[2] = 30;
        // Three scores with the index after them, so bar 1 below stands for the score 12.
        stats.recentScoreIdx = 3;
        stats.medalsCollected[0] = 2;
        stats.scoreRecord = 30;
        stats.jumpsTotal = 1234;
        stats.gamesPlayed = 7;
        Tap(Find("Button_Stats"));
        Wait(1);

        Assert.NotNull(Find(Text("STATS")));
        Assert.NotNull(Find("Medal_Banner"));
        Assert.NotNull(Find("2%"));
        Assert.NotNull(Find(Text("STATS_GAMES_PLAYED")));
        // 1234 is expected with a thousands separator.
        Assert.NotNull(Find("1,234"));
        Assert.NotNull(Find("7"));
        ScoresGraph graph = Shown<ScoresGraph>();
        Vector2 bar = Field<List<FSprite>>(graph, "_bars")[1].LocalToGlobal(Vector2.zero);
        // Holding a finger on the bar for half a second shows its score in the popup.
        Down(bar.x, bar.y);
        Wait(0.5f);
        Assert.Equal("12", Field<FLabelShadow>(graph, "_scoreLabel").text);
        Assert.True(Field<FSpacer>(graph, "_scorePopup").alpha > 0.9f);
        Up();

        Tap(Find("Button_Close"));
        Wait(1);
        Assert.Null(Find(Text("STATS")));
        Tap(Find("Button_Stats"));
        Wait(1);
        Back();
        Wait(1);
        Assert.Null(Find(Text("STATS")));
        Assert.NotNull(Find("Button_Stats"));
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void AchievementsDialogListsAllAndScrollsAndKeepsItsPlace()
    {
        Start();
        Tap(Find("Button_Stats"));
        Wait(1);
        Tap(Find("Button_Info"));
        Wait(1);

        DialogAchievements dialog = Shown<DialogAchievements>();
        List<AchievementView> views = Visible().OfType<AchievementView>().ToList();
        Assert.Equal(26, views.Count);
        Assert.All(views, view => Assert.NotEqual("UNKNOWN_TEXT_KEY", Field<FLabelWrap>(view, "_text").text));
        Assert.Equal(26, Visible().OfType<FRadialWipeSprite>().Count());
        // With nothing achieved yet, each of the 26 achievements is expected at 0%, with one
        // radial wipe sprite each.
        Assert.Equal(26, Visible().OfType<FLabel>().Count(label => label.text == "0%"));
        RXScroller scroller = Field<RXScroller>(dialog, "_scroller");
        float top = scroller.GetPos();
        // Moving the finger from game y -100 to 100 must lower the scroller position by more than
        // 50.
        Drag(0, -100, 100);
        Wait(1);
        Tap(Field<FButtonScale>(dialog, "_buttonClose"));
        // Read right after the close tap, before Wait lets the dialog go.
        float scrolled = scroller.GetPos();
        Assert.True(scrolled < top - 50.0f);
        Wait(1);
        Assert.Null(Shown<DialogAchievements>());
        Assert.NotNull(Find(Text("STATS")));

        Tap(Find("Button_Info"));
        Wait(1);
        // Reopening must restore the exact scroll position.
        Assert.Equal(scrolled, Field<RXScroller>(Shown<DialogAchievements>(), "_scroller").GetPos());
        Back();
        Wait(1);
        Assert.Null(Shown<DialogAchievements>());
        Assert.NotNull(Find(Text("STATS")));
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void SettingsAreSavedAndApplied()
    {
        Start();
        FButtonScale settings = (FButtonScale)Find("Button_Settings");
        Vector2 at = settings.LocalToGlobal(Vector2.zero);
        Down(at.x, at.y);
        Wait(0.5f);
        // While pressed, the button's sprite is scaled to about 0.9.
        Assert.InRange(settings.sprite.scale, 0.9f, 0.91f);
        Up();
        Wait(1);
        DialogSettings dialog = Shown<DialogSettings>();

        Tap(Field<FButton>(dialog, "_buttonSoundFx"));
        Assert.False(Settings.instance.soundFxOn);
        Wait(0.5f);
        // Sounds are cleared only after sound effects were turned off, so the later taps must
        // start none.
        AudioController.startedSounds.Clear();
        Tap(Field<FButton>(dialog, "_buttonVibration"));
        Assert.True(Settings.instance.vibrationOn);
        Tap(Field<FButtonScale>(dialog, "_buttonNextQuality"));
        // One step of the quality button gives Low, which sets 30 fps and QualitySettings level 0.
        Assert.Equal(QualityLevel.Low, Settings.instance.qualityLevel);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Wait(0.5f);
        Assert.Empty(AudioController.startedSounds);

        Tap(Field<FButtonScale>(dialog, "_buttonCredits"));
        Wait(1);
        Assert.NotNull(Find("1.0"));
        Back();
        Wait(1);
        Assert.Null(Find("1.0"));
        Assert.NotNull(Find(Text("SETTINGS")));
        Tap(Field<FButtonScale>(dialog, "_buttonCredits"));
        Wait(1);
        Tap(Field<FButtonScale>(Shown<DialogCredits>(), "_buttonClose"));
        Wait(1);
        Assert.Null(Find("1.0"));
        Back();
        Wait(1);
        Assert.Null(Find(Text("SETTINGS")));

        // After a restart the saved settings must be applied again, including the frame rate and
        // quality level.
        Restart();
        Assert.False(Settings.instance.soundFxOn);
        Assert.True(Settings.instance.vibrationOn);
        Assert.Equal(QualityLevel.Low, Settings.instance.qualityLevel);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Tap(Find("Button_Settings"));
        Wait(1);
        Tap(Field<FButtonScale>(Shown<DialogSettings>(), "_buttonClose"));
        Wait(1);
        Assert.Null(Find(Text("SETTINGS")));
        // No sound in the Sound FXs category may start while sound effects stay off.
        Assert.DoesNotContain(AudioController.startedSounds, sound => sound.category == "Sound FXs");
        Assert.Empty(PlayerLoop.exceptions);
    }
}
