/*
 * Implements the score and achievement manager on the Google Play Games plugin through Unity's
 * Social API. Start activates the plugin and then authenticates, and a successful sign-in sets the
 * connected flag that reporting requires. Enum values map to platform ids through switch methods
 * that return null for unmapped values, and callers skip the request on null. A score that fails
 * to post is kept in Stats so a later report can resend the larger value. The post state field
 * lets callers poll for the outcome.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class ScoresAndAchievementsManagerGooglePlay: ScoresAndAchievementsManager
{
    private float _lastScoreLoadTime = -1000f;

    public ScoresAndAchievementsManagerGooglePlay()
    {
        _achievementsSupported = true;
        _leaderboardsSupported = true;
        _profilePhotosSupported = false;
    }

    /// <summary>
    /// Activate must run first: it makes Play Games the active Social platform, which Connect's
    /// authentication and the cast in ShowLeaderboard depend on.
    /// </summary>
    public override void Start()
    {
		GooglePlayGames.PlayGamesPlatform.Activate();

        Connect();
    }

    public override void Connect ()
    {
        // The callback runs asynchronously, so connected stays false until authentication reports
        // success.
        Social.localUser.Authenticate((bool success) => 
        {
            if(success)
            {
                _connected = true;

                LocalAchievements.instance.Check(true);

                LoadScores(true);
            }else
            {
                _connected = false;
            }
        });
    }

    private string GetLeaderboardId(Leaderboards leaderboard)
    {
        switch(leaderboard)
        {
            case Leaderboards.Best_Score:
            {
                return "YOUR_LEADERBOARD_ID_BEST_SCORE";
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Any string other than the mapped id yields Best_Score after a log line, so the caller is
    /// never told that an id was unknown.
    /// </summary>
    private Leaderboards GetLeaderboard(string leaderboard)
    {
		if (leaderboard.Equals("YOUR_LEADERBOARD_ID_BEST_SCORE"))
        {
            return Leaderboards.Best_Score;
        }else
        {
            Debug.Log("Unknown leaderboard!!!");
            
            return Leaderboards.Best_Score;
        }
    }

    /// <summary>
    /// Enum values without a case here return null, which makes ReportAchievement send nothing for
    /// them.
    /// </summary>
    private string GetAchievementId(Achievements achievement)
    {
        switch(achievement)
        {
        case Achievements.Good_Start:
			return "YOUR_ACHIEVEMENT_ID_GOOD_START";

        case Achievements.Crash:
            return "YOUR_ACHIEVEMENT_ID_CRASH";
            
        case Achievements.Bronze_Start:
			return "YOUR_ACHIEVEMENT_ID_BRONZE_START";

        case Achievements.Silver_Start:
			return "YOUR_ACHIEVEMENT_ID_SILVER_START";

        case Achievements.Gold_Start:
			return "YOUR_ACHIEVEMENT_ID_GOLD_START";

        case Achievements.Diamond_Start:
			return "YOUR_ACHIEVEMENT_ID_DIAMOND_START";

        case Achievements.Bronze_100:
			return "YOUR_ACHIEVEMENT_ID_BRONZE_100";

        case Achievements.Silver_100:
			return "YOUR_ACHIEVEMENT_ID_SILVER_100";

        case Achievements.Gold_100:
			return "YOUR_ACHIEVEMENT_ID_GOLD_100";

        case Achievements.Diamond_100:
			return "YOUR_ACHIEVEMENT_ID_DIAMOND_100";

        case Achievements.Jump_Pro:
			return "YOUR_ACHIEVEMENT_ID_JUMP_PRO";

        case Achievements.Jump_Master:
			return "YOUR_ACHIEVEMENT_ID_JUMP_MASTER";

        case Achievements.Jumps_1k:
			return "YOUR_ACHIEVEMENT_ID_JUMPS_1K";

        case Achievements.Jumps_10k:
			return "YOUR_ACHIEVEMENT_ID_JUMPS_10K";

        case Achievements.Jumps_100k:
			return "YOUR_ACHIEVEMENT_ID_JUMPS_100K";
            
        case Achievements.Triple:
			return "YOUR_ACHIEVEMENT_ID_TRIPLE";
            
        case Achievements.Ten:
			return "YOUR_ACHIEVEMENT_ID_TEN";
            
        case Achievements.Red:
			return "YOUR_ACHIEVEMENT_ID_RED";
            
        case Achievements.Purple:
			return "YOUR_ACHIEVEMENT_ID_PURPLE";
            
        case Achievements.Yellow:
			return "YOUR_ACHIEVEMENT_ID_YELLOW";
            
        case Achievements.Black:
			return "YOUR_ACHIEVEMENT_ID_BLACK";
            
        case Achievements.Orange:
			return "YOUR_ACHIEVEMENT_ID_ORANGE";
            
        case Achievements.Dont_Jump:
			return "YOUR_ACHIEVEMENT_ID_DONT_JUMP";
            
        case Achievements.Pro:
			return "YOUR_ACHIEVEMENT_ID_PRO";
            
        case Achievements.Master:
			return "YOUR_ACHIEVEMENT_ID_MASTER";
            
        case Achievements.Triple_Digits:
			return "YOUR_ACHIEVEMENT_ID_TRIPLE_DIGITS";
        }
        
        return null;
    }

    public override void ReportAchievement (Achievements achievement, float progress)
    {
        string achievementId = GetAchievementId(achievement);

        // Only progress of 100 or more is sent, so partial progress is never reported. The clamp
        // then caps the value at exactly 100, and the result of the report is ignored.
        if(achievementId != null && _connected && progress >= 100f)
        {
            progress = Mathf.Clamp(progress, 0f, 100f);

            Social.ReportProgress(achievementId, progress, (bool success) => 
            {
            });
        }
    }

    public override void ReportScore (long score, Leaderboards leaderboard)
    {
        string leaderboardId = GetLeaderboardId(leaderboard);

        if(leaderboardId != null && _connected)
        {
            // An earlier failed score wins when it is larger: with 500 stored and 300 passed in,
            // 500 is reported.
            if(Stats.instance.scoreFailedToReport > score)
            {
                score = Stats.instance.scoreFailedToReport;
            }

            // Reset to None before the request, so a caller polling scorePostState sees the post
            // as pending until the callback sets Done or Error.
            _scorePostState = ScorePostStates.None;

            Social.ReportScore(score, leaderboardId, (bool success) => 
            {
                if(success)
                {
                    // Clearing and saving on success stops later reports from resending the stored
                    // score.
                    Stats.instance.scoreFailedToReport = 0;
                    Stats.instance.Save();

                    _scorePostState = ScorePostStates.Done;

                    Debug.Log("Score posted successfully!");
                }else
                {
                    // Stored so the next ReportScore call can retry this value if it beats the new
                    // score.
                    Stats.instance.scoreFailedToReport = (uint)score;
                    Stats.instance.Save();

                    _scorePostState = ScorePostStates.Error;

                    Debug.Log("Score post error!");
                }
            });
        }
    }

    public override void LoadScores (bool force = false)
    {
    }
    
    /// <summary>
    /// Clears the local score list, then fetches the Best_Score leaderboard and logs each entry's
    /// user id, formatted value and date. The callback writes nothing back to the lists.
    /// </summary>
    public override void LoadScoresForLocalPlayer()
    {
        _localScores.Clear();
        
        string leaderboardId = GetLeaderboardId(Leaderboards.Best_Score);

        if(leaderboardId != null)
        {
            Social.LoadScores(leaderboardId, (IScore[] scores) =>
            {
                if (scores.Length > 0) 
                {
                    Debug.Log ("Got " + scores.Length + " scores");
                    string leaderboardString = "Leaderboard:\n";
                    foreach (IScore score in scores)
                    {
                        leaderboardString += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                    }
                    Debug.Log (leaderboardString);
                }
                else 
                {
                    Debug.Log ("No scores loaded");
                }
            });
        }
    }

    public override void ShowAchievements ()
    {
		Social.ShowAchievementsUI();
    }

    public override void ShowLeaderboard (Leaderboards leaderboard)
    {
		string leaderboardId = GetLeaderboardId(leaderboard);

		// The direct cast throws InvalidCastException unless Start has already activated Play
		// Games as the Social platform.
		if(leaderboardId != null)
		{
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardId);
		}
    }
}
