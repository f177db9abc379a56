/*
 * Checks that settings, stats and achievements saved to PlayerPrefs survive a simulated pause and
 * restart, and that broken or absent saved strings leave each object at its defaults. The first
 * test plays one round scoring 3, then pauses, restarts and backdates the last played date to see
 * which records persist and which reset. The second writes truncated or duplicated JSON into
 * PlayerPrefs before calling Load on each singleton.
 */
using System;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class SavedDataTests : RoundRun
{
    [Fact]
    public void DataLastsFromRunToRunAndThroughTheBackground()
    {
        Start();
        PlayRound(3);
        Settings.instance.vibrationOn = true;
        Assert.Equal(3u, Stats.instance.scoreSessionRecord);

        // Pausing clears the session record to zero and writes the settings as JSON under the
        // Settings key.
        PlayerLoop.SendApplicationPause(true);
        Assert.Equal(0u, Stats.instance.scoreSessionRecord);
        Assert.Contains("\"vibrationOn\":true", PlayerPrefs.GetString("Settings"));
        PlayerLoop.SendApplicationPause(false);

        Restart();
        Assert.True(Settings.instance.vibrationOn);
        Assert.Equal(1u, Stats.instance.gamesPlayed);
        Assert.Equal(3u, Stats.instance.scoreRecord);
        Assert.Equal(3u, Stats.instance.scoreDailyRecord);
        Assert.Equal(1u, LocalAchievements.instance.GetAchievement(Achievements.Good_Start).valueCurrent);

        // Backdating one day and saving makes the next load see a new day, so the daily record
        // drops to zero while the all-time record stays at 3.
        Stats.instance.lastPlayedDate = DateTime.Today.AddDays(-1);
        Stats.instance.Save();
        Restart();
        Assert.Equal(0u, Stats.instance.scoreDailyRecord);
        Assert.Equal(3u, Stats.instance.scoreRecord);

        // Saved while the next session reset was to be skipped: the loaded flag spares the record.
        Stats.instance.scoreSessionRecord = 3;
        Stats.instance.skipNextSessionReset = true;
        Stats.instance.Save();
        Restart();
        Assert.Equal(3u, Stats.instance.scoreSessionRecord);
        Assert.False(Stats.instance.skipNextSessionReset);
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void CorruptOrMissingDataFallsBackToDefaults()
    {
        PlayerPrefs.SetString("Settings", "{\"vibrationOn\":tru");
        PlayerPrefs.SetString("Stats", "[1,2");
        // This string parses, but it lists id 1 twice; the assertions below expect id 1 back at
        // zero and a newly written array of 26 entries.
        PlayerPrefs.SetString("Achievements", "[{\"achievementId\":1,\"valueCurrent\":9},{\"achievementId\":1}]");
        Settings.instance.Load();
        Stats.instance.Load();
        LocalAchievements.instance.Load();
        Assert.False(Settings.instance.vibrationOn);
        Assert.True(Settings.instance.soundFxOn);
        Assert.Equal(QualityLevel.High, Settings.instance.qualityLevel);
        Assert.Equal(0u, Stats.instance.gamesPlayed);
        Assert.Equal(12, Stats.instance.recentScores.Length);
        Assert.Equal(0u, LocalAchievements.instance.GetAchievement((Achievements)1).valueCurrent);
        Assert.Equal(26, JsonReader.Deserialize<LocalAchievement[]>(PlayerPrefs.GetString("Achievements")).Length);

        Settings.instance.vibrationOn = true;
        Stats.instance.gamesPlayed = 4;
        PlayerPrefs.DeleteAll();
        Settings.instance.Load();
        Stats.instance.Load();
        Assert.False(Settings.instance.vibrationOn);
        Assert.Equal(0u, Stats.instance.gamesPlayed);
    }
}
