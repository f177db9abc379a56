/*
 * Drives the title page through its outside services: Play Games sign-in and its button tray,
 * sharing a score or the stats screen, the rate button, and the schedule for ads and the rating
 * prompt. Each test starts the game through GameRun, taps objects found by name or by localized
 * text, and advances simulated time with Wait. It then checks the counters and flags the service
 * classes record, along with the captured log. The current page, its state machine and the game
 * are private, so they are read by reflection through Field.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ServiceTests : GameRun
{
    private static string Text(string key)
    {
        return TextManager.GetInstance().GetText(key);
    }

    private Page Page()
    {
        return Field<Page>(JumpCarMain.instance, "_currentPage");
    }

    private int PageState()
    {
        // State 0 is where the share test expects the page once the success message is gone and
        // the stats button is back.
        return Field<StateMachine>(Page(), "_stateMachine").state;
    }

    [Fact]
    public void PlayGamesSignsInAndTheTrayShowsItsScreens()
    {
        Start(signedIn: true, seconds: 1.5f);
        Assert.True(ScoresAndAchievementsManager.instance.connected);
        Wait(1.5f);
        GooglePlayButtonsTray tray = Field<GooglePlayButtonsTray>(Page(), "_googlePlayButtonsTray");

        // One tap opens the tray and a second closes it. Picking an entry also closes it, so each
        // screen needs its own opening tap.
        Tap(Find("Button_Leaderboards_Google_Play"));
        Wait(0.5f);
        Assert.Equal(GooglePlayButtonsTrayStates.Open, tray.state);
        Tap(Find("Button_Leaderboards_Google_Play"));
        Wait(0.5f);
        Assert.Equal(GooglePlayButtonsTrayStates.Closed, tray.state);

        Tap(Find("Button_Leaderboards_Google_Play"));
        Wait(0.5f);
        Tap(Find("Button_Leaderboards_Google_Play_Leaderboards"));
        Wait(0.5f);
        Assert.Contains("[play games] leaderboard YOUR_LEADERBOARD_ID_BEST_SCORE", output.ToString());
        Assert.Equal(GooglePlayButtonsTrayStates.Closed, tray.state);
        Tap(Find("Button_Leaderboards_Google_Play"));
        Wait(0.5f);
        Tap(Find("Button_Leaderboards_Google_Play_Achievements"));
        Wait(0.5f);
        Assert.Contains("[play games] achievements", output.ToString());
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void ShareSignsInThenPostsTheScoreWithAScreenshot()
    {
        Start();
        Stats.instance.scoreRecord = 25;
        Stats.instance.scoreLast = 25;
        Stats.instance.Save();
        Restart();

        // The first share tap only logs in, so nothing is posted. The second takes a screenshot,
        // shows the progress indicator and then posts.
        Tap(Find(Text("SHARE")));
        Wait(1);
        Assert.True(TwitterCombo.loggedIn);
        Assert.Null(TwitterCombo.lastStatusText);

        Tap(Find(Text("SHARE")));
        Wait(0.7f);
        Assert.Single(Application.screenshots);
        Assert.NotNull(Visible().OfType<SharingProgressIndicator>().FirstOrDefault());
        Wait(2);
        Assert.Equal(1, TwitterCombo.postsSent);
        // The status text is the localized score format filled with the last score, then a space
        // and the store page link.
        Assert.Equal(string.Format(Text("SHARE_TEXT_SCORE"), "25") + " https://play.google.com/store/apps/details?id=com.telbetor.jumpcar", TwitterCombo.lastStatusText);
        Assert.Equal(Application.screenshots[0], TwitterCombo.lastImagePath);
        Assert.NotNull(Find(Text("TWEET_SUCCESS_HEADER")));
        Wait(1);
        Assert.Equal(0, PageState());
        Assert.NotNull(Find("Button_Stats"));

        Tap(Find("Button_Stats"));
        Wait(1);
        Tap(Find("Button_Red"));
        Wait(4);
        Assert.Equal(2, TwitterCombo.postsSent);
        Assert.StartsWith(Text("SHARE_TEXT_STATS"), TwitterCombo.lastStatusText);
        Assert.Equal(1.0f, Find("Button_Close").alpha);
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Start();
        Tap(Find("Button_Rate"));
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.telbetor.jumpcar" }, Application.openedUrls);
    }

    [Fact]
    public void BannerWhilePlayingAndInterstitialOnEveryFourthGame()
    {
        Start();
        UniRate.Instance.eventsUntilPrompt = 1;
        // Three games are already counted, so the game ending here is the fourth and gets an
        // interstitial. One event until the prompt lets the next game end show the rating prompt.
        Stats.instance.gamesPlayed = 3;
        Game game = Field<Game>(Page(), "_game");

        Tap(0, 150);
        Wait(1.5f);
        Assert.True(AdMob.bannerShown);
        Assert.False(AdsManager.instance.uniRatePromptAllowed);
        Stats.instance.scoreGame = 3;
        game.state = GameStates.Game_Over;
        Wait(2);
        Assert.Equal(4u, Stats.instance.gamesPlayed);
        Assert.Equal(1, AdMob.interstitialsDisplayed);
        // The sum stays 0, so the interstitial game did not count toward the rating prompt. The
        // fifth game below is the one that shows it.
        Assert.Equal(0, UniRate.Instance.eventCount + UniRate.Instance.promptsShown);

        Tap(Find("Button_Stats"));
        Wait(1);
        Assert.False(AdMob.bannerShown);
        Back();
        Wait(1);
        Assert.True(AdMob.bannerShown);

        Tap(0, 150);
        Wait(1.5f);
        Stats.instance.scoreGame = 2;
        game.state = GameStates.Game_Over;
        Wait(2);
        Assert.Equal(1, AdMob.interstitialsDisplayed);
        Assert.Equal(1, UniRate.Instance.promptsShown);
        Assert.True(AdsManager.instance.uniRatePromptAllowed);
        Assert.Empty(PlayerLoop.exceptions);
    }
}
