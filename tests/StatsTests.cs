/*
 * Checks the Stats singleton's arithmetic without playing rounds. EndGame sets the last score,
 * then updates the average and then the records, as a finished game would. The tests cover the
 * average, the record pairs, the twelve-slot recent scores, medal ranks and streaks, daily and
 * session resets, and the saved date.
 */
using System;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class StatsTests : GameRun
{
    private static void EndGame(Stats stats, uint score)
    {
        stats.scoreLast = score;
        stats.UpdateAverage();
        stats.UpdateRecords();
    }

    [Fact]
    public void RecordsTotalsAverageAndRecentScores()
    {
        Stats stats = Stats.instance;
        EndGame(stats, 10);
        EndGame(stats, 20);
        EndGame(stats, 0);
        // The average is 30 over 3 games, which is 10. The zero still counts as a game.
        Assert.Equal(10.0, stats.scoreAverage, 6);
        Assert.Equal(20u, stats.scoreRecord);
        Assert.Equal(20u, stats.scoreDailyRecord);
        // Each Previous field keeps the record that stood before the last rise: 10, before 20
        // replaced it.
        Assert.Equal(10u, stats.scoreDailyRecordPrevious);
        Assert.Equal(20u, stats.scoreSessionRecord);
        Assert.Equal(10u, stats.scoreSessionRecordPrevious);
        Assert.Equal(30u, stats.scoreTotal);

        for (uint score = 1; score <= 10; score++)
        {
            EndGame(stats, score);
        }
        // After 13 games the window holds the last 12 scores, oldest first, so the first 10 has
        // dropped out. One more game drops the 20.
        Assert.Equal(new uint[] { 20, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, stats.recentScores);
        EndGame(stats, 11);
        Assert.Equal(new uint[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, stats.recentScores);
        Assert.Equal(12, stats.recentScoreIdx);
        Assert.Equal(20u, stats.scoreRecord);
    }

    [Fact]
    public void MedalRanksCountsAndStreaks()
    {
        Stats stats = Stats.instance;
        Assert.Equal(-1, stats.DetermineRankFromScore(9));
        Assert.Equal(0, stats.DetermineRankFromScore(10));
        Assert.Equal(1, stats.DetermineRankFromScore(29));
        Assert.Equal(3, stats.DetermineRankFromScore(500));

        foreach (uint score in new uint[] { 10, 20, 30, 5, 10, 10 })
        {
            EndGame(stats, score);
        }
        // The scores rank 0, 1, 2, none, 0, 0. The 5 ends a medal streak of 3 that rose in rank
        // each game, and the last two games start a new streak of 2.
        Assert.Equal(new uint[] { 3, 1, 1, 0 }, stats.medalsCollected);
        Assert.Equal(new uint[] { 2, 0, 0, 0 }, stats.medalStreaks);
        Assert.Equal(new uint[] { 2, 1, 1, 0 }, stats.medalStreaksRecords);
        Assert.Equal(2u, stats.medalStreak);
        Assert.Equal(3u, stats.medalStreakRecord);
        Assert.Equal(1, stats.increasingRankStreak);
        Assert.Equal(3, stats.increasingRankStreakRecord);

        Assert.Equal(0, stats.DetermineRankState(0));
        Assert.Equal(-1, stats.DetermineRankState(3));
        stats.medalsCollected[3] = 100;
        // With 100 rank-3 medals the state for rank 3 is 1, and with 250 it is 2.
        Assert.Equal(1, stats.DetermineRankState(3));
        stats.medalsCollected[3] = 250;
        Assert.Equal(2, stats.DetermineRankState(3));
    }

    [Fact]
    public void NewDayClearsDailyAndNewSessionClearsSessionUnlessSkipped()
    {
        Stats stats = Stats.instance;
        stats.scoreDailyRecord = 7;
        stats.scoreDailyRecordPrevious = 3;
        stats.lastPlayedDate = DateTime.Today;
        stats.CheckDailyRecord();
        Assert.Equal(7u, stats.scoreDailyRecord);

        stats.lastPlayedDate = DateTime.Today.AddDays(-1);
        stats.CheckDailyRecord();
        Assert.Equal(0u, stats.scoreDailyRecord);
        Assert.Equal(0u, stats.scoreDailyRecordPrevious);
        Assert.Equal(DateTime.Today, stats.lastPlayedDate);

        stats.scoreSessionRecord = 5;
        stats.scoreSessionRecordPrevious = 2;
        stats.skipNextSessionReset = true;
        // The first reset only clears the skip flag. The second clears both session fields.
        stats.ResetSessionRecord();
        Assert.Equal(5u, stats.scoreSessionRecord);
        Assert.False(stats.skipNextSessionReset);
        stats.ResetSessionRecord();
        Assert.Equal(0u, stats.scoreSessionRecord);
        Assert.Equal(0u, stats.scoreSessionRecordPrevious);
    }

    [Fact]
    public void SavedDateRoundTripsToTheSecond()
    {
        DateTime date = new DateTime(2024, 2, 29, 23, 59, 58);
        Stats.instance.lastPlayedDate = date;
        Stats.instance.Save();

        JsonReaderSettings settings = new JsonReaderSettings();
        settings.AddTypeConverter(new DateTimeConverter());
        Stats read = new JsonReader(PlayerPrefs.GetString("Stats"), settings).Deserialize<Stats>();
        Assert.Equal(date, read.lastPlayedDate);
    }
}
