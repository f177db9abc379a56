/*
 * Keeps player statistics in one shared Stats object, which is serialized to JSON with JsonFx and
 * stored through SavedData under a single key. Load replaces the shared object and then runs the
 * daily-record and session checks on it. Some methods act on the static instance and others on the
 * object they are called on. After each game, UpdateAverage and UpdateRecords fold scoreLast into
 * totals, records, the recent-score window and medal streaks, and ResetForNewGame clears the
 * per-game counters and saves.
 */
using UnityEngine;
using System.Text;
using JsonFx.Json;

public class Stats {

	private const string _key = "Stats";
	private static Stats _instance;

	public uint gamesPlayed;
	public System.DateTime lastPlayedDate;
	/// <summary>
	/// When true, the next ResetSessionRecord keeps the session records, and the flag is cleared
	/// either way.
	/// </summary>
	public bool skipNextSessionReset;

	public uint scoreGame;
	public uint scoreLast;
	public uint scorePrevious;
	public uint scoreRecord;
	public uint scoreSessionRecord;
	public uint scoreSessionRecordPrevious;
	public uint scoreDailyRecord;
	public uint scoreDailyRecordPrevious;
	public double scoreAverage;
	public uint scoreAverageCount;
	public uint scoreTotal;
	public uint scoreFailedToReport;

	public uint streakCurrent;
	public uint streakRecordGame;
	public uint streakRecordAllTime;

	public uint jumpsTotal;
	public uint jumpsOverSingleCarRecordGame;
	public uint jumpsOverSingleCarRecordAllTime;
	public uint jumpsOverUniqueRedCarsTotal;
	public uint jumpsOverUniquePurpleCarsTotal;
	public uint jumpsOverUniqueYellowCarsTotal;
	public uint jumpsOverUniqueBlackCarsTotal;
	public uint jumpsOverUniqueOrangeCarsTotal;
	public uint dodgesUnderUniqueBlueCarsTotal;

	/// <summary>
	/// Holds the latest twelve scores; recentScoreIdx counts the filled slots and stays at the
	/// array length once the window is full.
	/// </summary>
	public uint[] recentScores = new uint[12];
	public int recentScoreIdx = 0;

	public uint[] medalsCollected = new uint[Ranks.NrOfRanks];
	public uint[] medalStreaks = new uint[Ranks.NrOfRanks];
	public uint[] medalStreaksRecords = new uint[Ranks.NrOfRanks];
	public uint medalStreak;
	public uint medalStreakRecord;
	public int increasingRankStreak = 0;
	public int increasingRankStreakRecord = 0;

	/// <summary>
	/// A value of -1 means the last game earned no medal, so a rank-0 game that follows counts as
	/// the next step up.
	/// </summary>
	public int previousRank = -1;

	public int lastReportedGlobalRank = -1;
	public int lastReportedFriendRank = -1;
	public float lastReportedCompletionPercentage = 0;

	public Stats() {}

	/// <summary>
	/// Replaces the shared instance rather than filling this object. Missing or unreadable data
	/// yields a fresh Stats, and in every case the day and session checks then run on the new
	/// instance.
	/// </summary>
	public void Load() {
		SavedData sd = SavedData.Load(_key);

		if (sd != null) {
			try {
				JsonReaderSettings settings = new JsonReaderSettings();
				settings.AddTypeConverter(new DateTimeConverter());
				
				JsonReader reader = new JsonReader(sd.decryptedData, settings);
				_instance = reader.Deserialize<Stats>();
			}
			catch(System.Exception e) {
				Debug.Log("Error: " + e);
				_instance = new Stats();
			}
		}
		else {
			_instance = new Stats();
		}
		
		CheckDailyRecord();
		ResetSessionRecord();
	}
	
	public void Save() {
		StringBuilder sb = new StringBuilder();

		JsonWriterSettings settings = new JsonWriterSettings();
		settings.AddTypeConverter(new DateTimeConverter());
		
		JsonWriter writer = new JsonWriter(sb, settings);
		writer.Write(_instance);

		SavedData.Save(sb.ToString(), _key);
	}

	/// <summary>
	/// The save writes the new shared instance, not this object.
	/// </summary>
	public void Reset() {
		_instance = new Stats();
		this.Save();
	}
	
	public void ResetForNewGame() {
		scoreGame = 0;
		if (scoreLast > 0) {
			scorePrevious = scoreLast;
		}
		streakCurrent = 0;
		streakRecordGame = 0;
		jumpsOverSingleCarRecordGame = 0;

		CheckDailyRecord();

		instance.Save();
	}
	
	public void ResetSessionRecord() {
		if (!_instance.skipNextSessionReset) {
			_instance.scoreSessionRecord = 0;
			_instance.scoreSessionRecordPrevious = 0;
		}
		_instance.skipNextSessionReset = false;
	}
	
	public void CheckDailyRecord() {
		System.DateTime today = System.DateTime.Today;
		// Any change of calendar date since lastPlayedDate zeroes both daily records, and the date
		// is then set to today regardless.
		if (today.Date != _instance.lastPlayedDate) {
			_instance.scoreDailyRecord = 0;
			_instance.scoreDailyRecordPrevious = 0;
		}
		_instance.lastPlayedDate = today;
	}

	/// <summary>
	/// Scans the thresholds from the last index down and returns the first one the score reaches,
	/// or -1 when it reaches none.
	/// </summary>
	public int DetermineRankFromScore(uint score) {
		for (int i = Medal.scoreForRank.Length - 1; i >= 0; --i) {
			if (score >= Medal.scoreForRank[i]) {
				return i;
			}
		}
		return -1;
	}

	public int DetermineRankState(int rank) {
		uint collected = medalsCollected[rank];
		for (int i = Medal.rankStatesValues.Length - 1; i >= 0; --i) {
			if (collected >= Medal.rankStatesValues[i]) {
				return i;
			}
		}
		return Rank_States.None;
	}
	
	public void UpdateAverage() {
		scoreAverageCount++;
		// Running mean: with an average of 10 over 1 game and scoreLast 20, the count becomes 2
		// and the average becomes 10 + (20 - 10) / 2 = 15. The subtraction is done in double, so a
		// lower score pulls the average down without wrapping.
		scoreAverage += (scoreLast - scoreAverage) / scoreAverageCount;
	}
	
	public void UpdateRecords() {
		scoreTotal += scoreLast;
		if (scoreLast > scoreRecord) {
			scoreRecord = scoreLast;
		}
		if (scoreLast > scoreDailyRecord) {
			// The old value moves to the previous field only when the record is beaten.
			scoreDailyRecordPrevious = scoreDailyRecord;
			scoreDailyRecord = scoreLast;
		}
		if (scoreLast > scoreSessionRecord) {
			scoreSessionRecordPrevious = scoreSessionRecord;
			scoreSessionRecord = scoreLast;
		}
		if (streakRecordGame > streakRecordAllTime) {
			streakRecordAllTime = streakRecordGame;
		}
		if (jumpsOverSingleCarRecordGame > jumpsOverSingleCarRecordAllTime) {
			jumpsOverSingleCarRecordAllTime = jumpsOverSingleCarRecordGame;
		}

		// Once all twelve slots are used, the entries shift left by one place, the oldest is
		// dropped, and the new score goes in the last slot.
		if (recentScoreIdx >= recentScores.Length) {
			for (int i = 0; i < recentScores.Length - 1; ++i) {
				recentScores[i] = recentScores[i + 1];
			}
			recentScores[recentScores.Length - 1] = scoreLast;
		}
		else {
			recentScores[recentScoreIdx++] = scoreLast;
		}

		int rank = DetermineRankFromScore(scoreLast);

		if (rank >= 0) {
			medalsCollected[rank]++;
			medalStreaks[rank]++;
			medalStreak++;

			if (medalStreak > medalStreakRecord) {
				medalStreakRecord = medalStreak;
			}

			if (medalStreaks[rank] > medalStreaksRecords[rank]) {
				medalStreaksRecords[rank] = medalStreaks[rank];
			}

			// Ranks 0, 1 and 2 in a row give a streak of 3. A rank 0 after any other rank restarts
			// the streak at 1, and any other jump leaves it unchanged.
			if (rank - 1 == previousRank) {
				increasingRankStreak++;
			}
			else if (rank == 0) {
				increasingRankStreak = 1;
			}

			previousRank = rank;


			if (increasingRankStreak > increasingRankStreakRecord) {
				increasingRankStreakRecord = increasingRankStreak;
			}
		}
		else {
			// A game with no medal breaks the overall and increasing streaks and clears the
			// per-rank streaks at indexes 0 to 3.
			medalStreak = 0;
			previousRank = -1;
			increasingRankStreak = 0;
			medalStreaks[0] = medalStreaks[1] = medalStreaks[2] = medalStreaks[3] = 0;
		}
	}
	
	public uint CountTotalMedals() {
		uint total = 0;
		for (int i = 0; i < Ranks.NrOfRanks; ++i) {
			total += medalsCollected[i];
		}
		return total;
	}

	/// <summary>
	/// Creates an empty Stats on first access if Load has not run yet.
	/// </summary>
	public static Stats instance {
		get {
			if (_instance == null) {
				_instance = new Stats();
			}
			return _instance;
		}
	}
}
