// Stand-in for Google Play Games' score (GooglePlayGames): one kept leaderboard score, as LoadScores gives it.
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesScore : IScore
    {
        public PlayGamesScore(string leaderboardID, long value, string userID, DateTime date, int rank)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
            this.userID = userID;
            this.date = date;
            this.rank = rank;
        }

        public string leaderboardID { get; private set; }

        public long value { get; private set; }

        public string formattedValue
        {
            get
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string userID { get; private set; }

        public DateTime date { get; private set; }

        public int rank { get; private set; }
    }
}
