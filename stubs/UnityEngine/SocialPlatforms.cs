// Stand-in for Unity's social platform interfaces (UnityEngine.SocialPlatforms): ISocialPlatform, ILocalUser, IScore.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Has fewer members than Unity's ISocialPlatform, which also declares LoadAchievements.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void ReportScore(long score, string board, Action<bool> callback);

        void LoadScores(string leaderboardID, Action<IScore[]> callback);

        void ShowAchievementsUI();
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);

        bool authenticated { get; }

        string id { get; }
    }

    public interface IScore
    {
        string formattedValue { get; }

        string userID { get; }

        DateTime date { get; }
    }
}
