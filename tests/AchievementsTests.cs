/*
 * Checks achievements end to end on the RoundRun harness. LocalAchievements.Check turns Stats into
 * progress, MessageBar queues the unlock banner, and results are reported to PlayGamesPlatform,
 * whose achievements and scores dictionaries record what was sent. The first test plays signed out
 * and then restarts signed in, expecting the unlock earned locally to be sent at that point. The
 * second test drives Check directly by setting gamesPlayed.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class AchievementsTests : RoundRun
{
    private static string Text(string key)
    {
        return TextManager.GetInstance().GetText(key);
    }

    [Fact]
    public void AchievementsCountFromPlayShowWhenSignedOutAndReportWhenSignedIn()
    {
        Start();
        PlayRound(10);
        Assert.Equal(20.0f, LocalAchievements.instance.GetAchievement(Achievements.Good_Start).percentageReported, 3);
        Assert.True(MessageBar.instance.IsMessageOpen());
        Assert.NotNull(Find(Text("ACHIEVEMENT_UNLOCKED")));
        Assert.NotNull(Find(Text("ACHIEVEMENT_BRONZE_START")));
        // While signed out, progress and the banner stay local and nothing reaches the platform.
        Assert.Empty(PlayGamesPlatform.achievements);

        Restart(signedIn: true);
        // The local count survived the restart, and signing in reports the bronze ID but not the
        // GOOD_START one.
        Assert.Equal(1u, LocalAchievements.instance.GetAchievement(Achievements.Good_Start).valueCurrent);
        Assert.Equal(100.0, PlayGamesPlatform.achievements["YOUR_ACHIEVEMENT_ID_BRONZE_START"]);
        Assert.False(PlayGamesPlatform.achievements.ContainsKey("YOUR_ACHIEVEMENT_ID_GOOD_START"));

        PlayRound(20);
        Assert.Equal(100.0, PlayGamesPlatform.achievements["YOUR_ACHIEVEMENT_ID_SILVER_START"]);
        Assert.Equal(20L, PlayGamesPlatform.scores["YOUR_LEADERBOARD_ID_BEST_SCORE"]);
        Assert.False(MessageBar.instance.IsMessageOpen());
        Assert.Equal(0, MessageBar.instance.GetQueueLength());
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void PercentagesCompletionAndBannerOnlyOnFirstUnlock()
    {
        Start();
        LocalAchievements achievements = LocalAchievements.instance;
        Stats.instance.gamesPlayed = 3;
        achievements.Check();
        // The asserted values fit a goal of five games: 3 of 5 is 60%, and 7 games stops at 100%
        // while valueCurrent keeps 7.
        Assert.Equal(60.0f, achievements.GetAchievement(Achievements.Good_Start).percentageReported, 3);
        Assert.Equal(0, MessageBar.instance.GetQueueLength());

        Stats.instance.gamesPlayed = 7;
        achievements.Check();
        Assert.Equal(7u, achievements.GetAchievement(Achievements.Good_Start).valueCurrent);
        Assert.Equal(100.0f, achievements.GetAchievement(Achievements.Good_Start).percentageReported);
        Assert.Equal(1, MessageBar.instance.GetQueueLength());

        Stats.instance.gamesPlayed = 8;
        achievements.Check();
        // A further Check after the unlock queues no second banner.
        Assert.Equal(1, MessageBar.instance.GetQueueLength());
        // The expected completion is 108 divided by 26, about 4.154; 26 is also the achievement
        // count the dialog test finds.
        Assert.Equal(108.0f / 26.0f, achievements.CalcCompletion(), 3);
    }
}
