/*
 * Checks audio and text loading through the sounds AudioController records as started, the log
 * output, and files placed on disk. The first test plays a round with enemies cleared every frame,
 * then forces a crash and counts the effects for jumps, scores, a new record, the crash, the medal
 * and the dialogs. The other two add a sound file or a German language file and delete it in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundAndTextTests : GameRun
{
    private Layers _layers;

    private static List<AudioController.StartedSound> Sounds(string id)
    {
        return AudioController.startedSounds.Where(sound => sound.id == id).ToList();
    }

    // Runs frames with no enemy on the road, so the round goes only as the jumps make it.
    private void RunWithoutEnemies(float seconds, bool touched)
    {
        Input.SetMouse(touched, new Vector3(320.0f, 780.0f, 0.0f));
        // At 60 frames a second, 1.5 seconds is 90 frames. The mouse state set before the loop
        // holds for every frame, so passing touched as true keeps the screen pressed throughout.
        for (int i = 0; i < (int)(seconds * 60.0f); i++)
        {
            foreach (Car enemy in _layers.enemies)
            {
                enemy.RemoveFromContainer();
            }
            _layers.enemies.Clear();
            // The private active list is cleared too, not just the public one, so no enemy stays
            // active from one frame to the next.
            Field<List<Car>>(_layers, "_activeEnemies").Clear();
            PlayerLoop.RunFrame();
        }
    }

    [Fact]
    public void EffectsPlayForJumpsScoresRecordCrashButtonsDialogsAndMedal()
    {
        Start();
        // A saved record of 2 lets this round pass it, so the Record sound plays once.
        Stats.instance.scoreRecord = 2;
        Stats.instance.Save();
        Restart();
        Game game = Field<Game>(Field<Page>(JumpCarMain.instance, "_currentPage"), "_game");
        _layers = Field<Layers>(game, "_layers");

        Tap(0, 150);
        Assert.True(AudioController.musicPaused);
        RunWithoutEnemies(1.5f, false);
        RunWithoutEnemies(7.0f, true);
        RunWithoutEnemies(1.0f, false);
        Assert.True(Sounds("Jump").Count >= 3);
        // Each point raises the score pitch by 0.1, compared rounded to two places.
        Assert.Equal(new[] { 1.0f, 1.1f, 1.2f }, Sounds("Score").Take(3).Select(sound => (float)Math.Round(sound.pitch, 2)));
        Assert.Single(Sounds("Record"));
        Assert.True(Stats.instance.scoreGame >= 10);

        // An enemy on the car's own layer and position makes the next frame register a hit. It is
        // removed right after so no second crash follows.
        Car enemy = new Car();
        enemy.Reset(CarTypes.Enemy_Normal, _layers.layerWidth, _layers.layerScale);
        enemy.layer = game.car.layer;
        enemy.gameY = game.car.gameY;
        enemy.x = game.car.x;
        enemy.y = game.car.y;
        _layers.enemies.Add(enemy);
        PlayerLoop.RunFrame();
        _layers.enemies.Remove(enemy);
        Wait(4);
        Assert.Single(Sounds("Hit2"));
        Assert.Single(Sounds("Shine"));
        Assert.True(AudioController.musicPaused);
        // Splitting on the log text and subtracting one counts how often it appears, here two
        // music pauses.
        Assert.Equal(2, output.ToString().Split("[music] paused").Length - 1);

        Tap(Find("Button_Stats"));
        Wait(1);
        Back();
        Wait(1);
        Assert.Single(Sounds("Button"));
        Assert.Single(Sounds("Dialog_Open"));
        Assert.Single(Sounds("Dialog_Close"));
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void SoundFileInTheWorkingFolderReplacesTheClip()
    {
        string file = Path.Combine(Directory.GetCurrentDirectory(), "Jump.wav");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "Audio", "Sound FXs", "Jump.wav"), file, true);
        try
        {
            Start();
            Assert.Equal(Path.GetFullPath(file), Path.GetFullPath(AudioController.GetAudioItem("Jump").subItems[0].Clip.filePath));
            Assert.Contains("Replacement succesful!", output.ToString());
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void TextsComeFromTheSystemLanguageFileWhenThereIsOne()
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages");
        string file = Path.Combine(folder, "German.txt");
        File.WriteAllText(file, File.ReadAllText(Path.Combine(folder, "English.txt")).Replace("\nStatistics\n", "\nStatistik\n"));
        try
        {
            Application.systemLanguage = SystemLanguage.German;
            Start();
            Assert.Equal("German", TextManager.GetInstance().language);
            Tap(Find("Button_Stats"));
            Wait(1);
            Assert.NotNull(Find("Statistik"));

            // A failed load of an unknown language leaves the German texts in place.
            Assert.False(TextManager.GetInstance().LoadLanguage("Klingon"));
            Assert.Equal("Statistik", TextManager.GetInstance().GetText("STATS"));
            Assert.DoesNotContain("UNKNOWN_TEXT_KEY", output.ToString());
        }
        finally
        {
            File.Delete(file);
        }
    }
}
