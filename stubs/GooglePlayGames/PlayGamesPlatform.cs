// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): the social platform the game activates.
// No service is reached: scores and achievement progress are kept per id, answers come on later frames,
// and the screens it would show are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        // Stand-in only: whether the device has a Play Games account (the host's --signed-in option).
        public static bool deviceSignedIn = false;
        public static string deviceAccountName = "Player";
        public static string deviceAccountId = "player-1";

        // Stand-in only, for tests: the best score reported per leaderboard id (and when),
        // and the highest progress reported per achievement id.
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public static readonly Dictionary<string, DateTime> scoreDates = new Dictionary<string, DateTime>();
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        private static PlayGamesPlatform _instance;

        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        // Makes this platform the one Social's calls go to.
        public static PlayGamesPlatform Activate()
        {
            PlayGamesPlatform platform = Instance;
            Social.Active = platform;
            return platform;
        }

        public ILocalUser localUser
        {
            get
            {
                return _localUser;
            }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool success = _localUser.authenticated && !string.IsNullOrEmpty(achievementID);

            if (success)
            {
                double kept;
                if (!achievements.TryGetValue(achievementID, out kept) || progress > kept)
                {
                    achievements[achievementID] = progress;
                }
            }

            Answer(callback, success);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool success = _localUser.authenticated && !string.IsNullOrEmpty(board);

            if (success)
            {
                long kept;
                if (!scores.TryGetValue(board, out kept) || score > kept)
                {
                    scores[board] = score;
                    scoreDates[board] = DateTime.Now;
                }
            }

            Answer(callback, success);
        }

        // Gives the local user's kept score on that leaderboard (none when signed out or nothing was reported).
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            PlayerLoop.Later(1, () =>
            {
                List<IScore> loaded = new List<IScore>();
                long kept;

                if (_localUser.authenticated && leaderboardID != null && scores.TryGetValue(leaderboardID, out kept))
                {
                    loaded.Add(new PlayGamesScore(kept, _localUser.id, scoreDates[leaderboardID]));
                }

                if (callback != null)
                {
                    callback(loaded.ToArray());
                }
            });
        }

        public void ShowAchievementsUI()
        {
            StringBuilder text = new StringBuilder("[play games] achievements: ");

            if (achievements.Count == 0)
            {
                text.Append("none");
            }
            else
            {
                bool first = true;
                foreach (KeyValuePair<string, double> achievement in achievements)
                {
                    if (!first)
                    {
                        text.Append(", ");
                    }
                    text.Append(achievement.Key).Append('=').Append(achievement.Value.ToString("0.##", CultureInfo.InvariantCulture));
                    first = false;
                }
            }

            Console.WriteLine(text.ToString());
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            long kept;
            string shown = leaderboardId != null && scores.TryGetValue(leaderboardId, out kept)
                ? kept.ToString(CultureInfo.InvariantCulture)
                : "none";

            Console.WriteLine("[play games] leaderboard " + leaderboardId + ": " + shown);
        }

        private static void Answer(Action<bool> callback, bool success)
        {
            if (callback == null)
            {
                return;
            }

            PlayerLoop.Later(1, () => callback(success));
        }
    }
}
