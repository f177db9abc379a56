// Stand-in for Google Play Games' score (GooglePlayGames): one kept leaderboard score, as LoadScores gives it.
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesScore : IScore
    {
        public PlayGamesScore(long value, string userID, DateTime date)
        {
            this.formattedValue = value.ToString(CultureInfo.InvariantCulture);
            this.userID = userID;
            this.date = date;
        }

        public string formattedValue { get; private set; }

        public string userID { get; private set; }

        public DateTime date { get; private set; }
    }
}
