/*
 * Checks that a fresh start reaches the title page with its buttons and best label, records
 * version 1 as both first and last played, finds every text key, and throws nothing.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameRun
{
    [Fact]
    public void StartShowsTheTitleAfterLoading()
    {
        Start();

        Assert.NotNull(Find("Logo"));
        Assert.NotNull(Find("Button_Stats"));
        Assert.NotNull(Find("Button_Settings"));
        Assert.NotNull(Find("Button_Rate"));
        Assert.NotNull(Find("Button_Leaderboards_Google_Play"));
        Assert.NotNull(Find(TextManager.GetInstance().GetText("BEST")));
        Assert.Equal(1, PlayerPrefs.GetInt("Last_version_played"));
        Assert.Equal(1, PlayerPrefs.GetInt("First_version_played"));
        Assert.DoesNotContain("UNKNOWN_TEXT_KEY", output.ToString());
        Assert.Empty(PlayerLoop.exceptions);
    }
}
