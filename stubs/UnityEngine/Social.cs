// Stand-in for Unity's Social (UnityEngine): every call is handed to Social.Active, the platform in use.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        // The platform the calls go to (a game service sets itself here, e.g. PlayGamesPlatform.Activate).
        public static ISocialPlatform Active
        {
            get { return active; }
            set { active = value; }
        }

        private static ISocialPlatform Platform
        {
            get
            {
                if (active == null)
                {
                    throw new InvalidOperationException("No social platform is active (Social.Active is not set).");
                }
                return active;
            }
        }

        public static ILocalUser localUser
        {
            get { return Platform.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Platform.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Platform.ReportScore(score, board, callback);
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            Platform.LoadScores(leaderboardID, callback);
        }

        public static void ShowAchievementsUI()
        {
            Platform.ShowAchievementsUI();
        }
    }
}
