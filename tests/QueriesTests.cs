/*
 * Checks the leaderboard queries on ScoresAndAchievementsManager by loading its private score
 * lists by reflection, the message bar's queue timing in a started game, the placeholder for a
 * missing text key, and that the unsupported app state client throws. The score and text tests
 * never call Start; they work on singletons alone, with statics already reset by the base class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

/// <summary>
/// The queries (scores, message bar queue, the unsupported app state client) and the text
/// lookup rule.
/// </summary>
public class QueriesTests : GameRun
{
    private static Score S(string id, int score, int rank)
    {
        return new Score { playerId = id, score = score, rank = rank };
    }

    /// <summary>
    /// Writes the lists and the local player id "me" straight into the singleton's private fields.
    /// Calling it again replaces the data of that same instance, which the first test does with
    /// empty lists.
    /// </summary>
    private static ScoresAndAchievementsManager Scores(List<Score> friends, List<Score> global)
    {
        ScoresAndAchievementsManager manager = ScoresAndAchievementsManager.instance;
        FieldInfo[] fields = typeof(ScoresAndAchievementsManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (FieldInfo field in fields)
        {
            if (field.Name == "_friendScores") field.SetValue(manager, friends);
            if (field.Name == "_globalScores") field.SetValue(manager, global);
            if (field.Name == "_localPlayerId") field.SetValue(manager, "me");
        }
        return manager;
    }

    [Fact]
    public void ScoreQueriesSearchFriendsFirstAndSkipTheLocalPlayer()
    {
        List<Score> friends = new List<Score> { S("me", 15, 1), S("ann", 12, 2), S("bob", 10, 3) };
        List<Score> global = new List<Score> { S("zed", 40, 7), S("me", 15, 8), S("amy", 14, 9), S("ann", 12, 10) };
        ScoresAndAchievementsManager m = Scores(friends, global);
        Leaderboards board = Leaderboards.Best_Score;

        // (start, end]: the end counts, the start does not; a friend wins over a global entry.
        Assert.Equal("ann", m.GetScoreInRange(board, 10, 14).playerId);
        // With start 12 excluded, ann is out and the local player at 15 is skipped, so amy is the
        // only match. From 15 to 40 no friend fits, and zed's 40 counts because the end is
        // included.
        Assert.Equal("amy", m.GetScoreInRange(board, 12, 15).playerId);
        Assert.Equal("zed", m.GetScoreInRange(board, 15, 40).playerId);
        Assert.Null(m.GetScoreInRange(board, 40, 100));
        // GetFriendScore needs an exact score: 10 is bob, 15 belongs to the local player and gives
        // null, and 11 matches no one.
        Assert.Equal("bob", m.GetFriendScore(10).playerId);
        Assert.Null(m.GetFriendScore(15));
        Assert.Null(m.GetFriendScore(11));

        // Mixed counts and ranks come from the friend list with the local player included, giving
        // three entries and lowest rank 3; Global gives four entries and rank 10.
        Assert.Equal(3, m.GetScoreCount(board, LeaderboardPlayerScopes.Mixed));
        Assert.Equal(4, m.GetScoreCount(board, LeaderboardPlayerScopes.Global));
        Assert.Equal(3, m.GetLowestRank(board, LeaderboardPlayerScopes.Mixed));
        Assert.Equal(10, m.GetLowestRank(board, LeaderboardPlayerScopes.Global));
        Assert.Equal(-1, m.GetRank(board, LeaderboardPlayerScopes.Mixed));
        Assert.Equal(-1, m.GetRank(board, LeaderboardPlayerScopes.Global));

        Scores(new List<Score>(), new List<Score>());
        Assert.Equal(0, m.GetLowestRank(board, LeaderboardPlayerScopes.Global));
        Assert.Null(m.GetScore(board, LeaderboardPlayerScopes.Global, 1));
    }

    [Fact]
    public void GetScoreReturnsTheEntryOfThatRank()
    {
        List<Score> global = new List<Score> { S("zed", 40, 7), S("me", 15, 8), S("amy", 14, 9) };
        ScoresAndAchievementsManager m = Scores(new List<Score> { S("ann", 12, 1) }, global);
        Leaderboards board = Leaderboards.Best_Score;

        // GetScore matches the rank field, not the list position: rank 7 is zed at index 0, and
        // ranks 6 and 10 are absent, so they give null.
        Assert.Equal("ann", m.GetScore(board, LeaderboardPlayerScopes.Mixed, 1)?.playerId);
        Assert.Equal("zed", m.GetScore(board, LeaderboardPlayerScopes.Global, 7)?.playerId);
        Assert.Equal("amy", m.GetScore(board, LeaderboardPlayerScopes.Global, 9)?.playerId);
        Assert.Null(m.GetScore(board, LeaderboardPlayerScopes.Global, 6));
        Assert.Null(m.GetScore(board, LeaderboardPlayerScopes.Global, 10));
    }

    [Fact]
    public void MessageBarShowsQueuedMessagesOneAtATimeInOrder()
    {
        Start();
        MessageBar bar = MessageBar.instance;
        Assert.Equal(0, bar.GetQueueLength());
        Assert.False(bar.IsMessageOpen());

        bar.AddMessageToQueue("First", "one", "Success", 0.5f, 1.0f);
        bar.AddMessageToQueue("Second", "two", "Error", 1.0f, 1.0f);
        Assert.Equal(2, bar.GetQueueLength());

        // One frame opens the first message and takes it off the queue; its badge scale is the
        // fourth argument, 0.5.
        Wait(1.0f / 60.0f);
        Assert.True(bar.IsMessageOpen());
        Assert.Equal(1, bar.GetQueueLength());
        Assert.NotNull(Find("First"));
        Assert.Equal(0.5f, Field<FSprite>(bar, "_badge").scale);
        Assert.Null(Find("Second"));
        float top = Futile.screen.halfHeight;
        float shown = Field<float>(bar, "_endY");
        Assert.True(shown < top);
        // The bar starts at the screen's top edge and slides down to _endY, which it has reached
        // by 1.1 s.
        Assert.Equal(top, bar.y);

        Wait(0.1f);
        Assert.InRange(bar.y, shown + 0.01f, top - 0.01f);
        Wait(1.0f);
        Assert.Equal(shown, bar.y);
        Assert.True(bar.IsMessageOpen());

        // Sliding out: no longer open, the next one still waits.
        Wait(0.15f);
        Assert.False(bar.IsMessageOpen());
        Assert.Equal(1, bar.GetQueueLength());
        Assert.InRange(bar.y, shown + 0.01f, top);

        // The second message opens only after the first bar has slid out, and that empties the
        // queue.
        Wait(0.25f);
        Assert.True(bar.IsMessageOpen());
        Assert.Equal(0, bar.GetQueueLength());
        Assert.NotNull(Find("Second"));
        Assert.Null(Find("First"));

        Wait(2.0f);
        Assert.False(bar.IsMessageOpen());
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void UnknownTextKeyGivesThePlaceholderAndALogLine()
    {
        TextManager texts = TextManager.GetInstance();
        Assert.NotEqual("UNKNOWN_TEXT_KEY", texts.GetText("BEST"));
        Assert.DoesNotContain("UNKNOWN_TEXT_KEY", output.ToString());

        // A missing key returns the placeholder and logs it together with the key; a known key
        // logs nothing.
        Assert.Equal("UNKNOWN_TEXT_KEY", texts.GetText("NO_SUCH_KEY"));
        Assert.Contains("UNKNOWN_TEXT_KEY: NO_SUCH_KEY", output.ToString());
    }

    [Fact]
    public void UnsupportedAppStateClientThrowsForLoadAndUpdate()
    {
        // The type is not public, so it is looked up by name and built with nonPublic true; both
        // calls throw whatever their arguments.
        Type type = typeof(JumpCarMain).Assembly.GetType("GooglePlayGames.Native.UnsupportedAppStateClient", true);
        AppStateClient client = (AppStateClient)Activator.CreateInstance(type, true);
        Assert.Throws<NotImplementedException>(() => client.LoadState(0, null));
        Assert.Throws<NotImplementedException>(() => client.UpdateState(0, new byte[] { 1 }, null));
    }
}
