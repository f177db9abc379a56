/*
 * Tracks local progress toward the game's achievements and reports changes to the scores service.
 * A lazily created singleton keeps every LocalAchievement in a static list, used for saving and
 * completion, and in a static dictionary keyed by id, used for lookup. Load restores the saved
 * array, then Init registers each threshold, merging with the loaded entries, and saves. The Check
 * methods copy current stats into the entries and report percentages that changed. Load has to run
 * before any Check, because against an empty table every update is skipped.
 */
using System.Collections.Generic;
using System;
using JsonFx.Json;
using UnityEngine;

//------------------------------------------------
public class LocalAchievement
{
	public Achievements achievementId;
	
	/// <summary>
	/// valueCurrent holds the last stat value passed in, not a running maximum.
	/// </summary>
	public uint valueCurrent;
	public uint valueNeeded;
	/// <summary>
	/// Holds the last computed percentage. UpdateAchievement compares against it to decide whether
	/// to report, and CalcCompletion sums it.
	/// </summary>
	public float percentageReported;
	
	public LocalAchievement()
	{
	}
	
	//------------------------------------------------
	public float CalcPercentage()
	{
		// Example: 3 of 5 gives 60, and 7 of 5 gives 140 before the clamp.
		float percentage = ((float)valueCurrent / (float)valueNeeded) * 100;
		
		percentage = Mathf.Clamp(percentage, 0, 100);//Could be over 100% because we want to save the progress.
		
		return percentage;
	}
}

//------------------------------------------------
public class LocalAchievements
{
	/// <summary>
	/// One key names both the SavedData entry and the PlayerPrefs key that Reset deletes.
	/// </summary>
	const string _keyAchievements = "Achievements";
	
	private static LocalAchievements _instance;
	private LocalAchievements()
	{
	}

	/// <summary>
	/// The list and the dictionary hold the same objects and must change together. Both are static,
	/// so their state lives outside the instance.
	/// </summary>
	private static List<LocalAchievement> _achievements = new List<LocalAchievement>();
	private static Dictionary<Achievements, LocalAchievement> _achievementsById = new Dictionary<Achievements, LocalAchievement>();

	//------------------------------------------------
	public void Load()
	{
		// Meant to run once. A second call re-adds the saved entries, Dictionary.Add throws on ids
		// already present, and the catch then resets all progress.
		SavedData data = SavedData.Load(_keyAchievements);
		
		if (data != null)
		{
			try
			{
				// A parse failure, or a duplicate id in the saved array that makes Dictionary.Add
				// throw, lands in the catch. Reset then discards any entries added before the
				// failure.
				LocalAchievement[] jsonArray = JsonReader.Deserialize<LocalAchievement[]>(data.decryptedData);

				foreach (LocalAchievement achievement in jsonArray)
				{
					_achievements.Add(achievement);
					_achievementsById.Add(achievement.achievementId, achievement);
				}
			}
			catch (Exception e)
			{
				Debug.Log("" + e);
				
				Reset();
			}
		}
		else
		{
			// With no saved data, progress starts from zero.
			Reset();
		}
		
		// Runs on every path, even after Reset has already run Init; this is harmless because
		// AddAchievement reuses existing entries.
		Init();
	}

	//------------------------------------------------
	private void AddAchievement(Achievements achievementId, uint valueNeeded)
	{
		// An entry loaded from the save is reused, so its valueCurrent and percentageReported
		// survive. Only the id and valueNeeded are overwritten, so a changed threshold applies on
		// the next load. A new id gets a zeroed entry added to both collections.
		LocalAchievement achievement = null;
		if (_achievementsById.ContainsKey(achievementId))
		{
			achievement = _achievementsById[achievementId];
		}
		else
		{
			achievement = new LocalAchievement();
			_achievements.Add(achievement);
			_achievementsById.Add(achievementId, achievement);
		}
		
		achievement.achievementId = achievementId;
		achievement.valueNeeded = valueNeeded;
	}

	//------------------------------------------------
	void Init()
	{
		// Registers 26 achievements. The medal thresholds are read from Medal.rankStatesValues, so
		// they follow that table. Ids found in the save but not listed here stay in both
		// collections.
		AddAchievement(Achievements.Good_Start, 5);
		AddAchievement(Achievements.Crash, 100);
		AddAchievement(Achievements.Bronze_Start, (uint)Medal.rankStatesValues[Rank_States.Once]);
		AddAchievement(Achievements.Bronze_100, (uint)Medal.rankStatesValues[Rank_States.Cleared]);
		AddAchievement(Achievements.Silver_Start, (uint)Medal.rankStatesValues[Rank_States.Once]);
		AddAchievement(Achievements.Silver_100, (uint)Medal.rankStatesValues[Rank_States.Cleared]);
		AddAchievement(Achievements.Gold_Start, (uint)Medal.rankStatesValues[Rank_States.Once]);
		AddAchievement(Achievements.Gold_100, (uint)Medal.rankStatesValues[Rank_States.Cleared]);
		AddAchievement(Achievements.Diamond_Start, (uint)Medal.rankStatesValues[Rank_States.Once]);
		AddAchievement(Achievements.Diamond_100, (uint)Medal.rankStatesValues[Rank_States.Cleared]);
		AddAchievement(Achievements.Jump_Pro, 5);
		AddAchievement(Achievements.Jump_Master, 10);
		AddAchievement(Achievements.Jumps_1k, 1000);
		AddAchievement(Achievements.Jumps_10k, 10000);
		AddAchievement(Achievements.Jumps_100k, 100000);
		AddAchievement(Achievements.Triple, 3);
		AddAchievement(Achievements.Ten, 10);
		AddAchievement(Achievements.Red, 100);
		AddAchievement(Achievements.Purple, 100);
		AddAchievement(Achievements.Yellow, 100);
		AddAchievement(Achievements.Black, 100);
		AddAchievement(Achievements.Orange, 100);
		AddAchievement(Achievements.Dont_Jump, 100);
		AddAchievement(Achievements.Pro, 50);
		AddAchievement(Achievements.Master, 75);
		AddAchievement(Achievements.Triple_Digits, 100);

		// _instance is this object, because the private constructor is reached only through the
		// instance property.
		_instance.Save();
	}

	//------------------------------------------------
	public void Save()
	{
		// Saves the whole list, percentageReported included, under the same key Load reads.
		SavedData.Save(_achievements, _keyAchievements);
	}

	//------------------------------------------------
	public void Reset()
	{
		// Clears both collections and deletes the stored key; Init then rebuilds every entry at
		// zero progress and saves it.
		_achievements.Clear();
		_achievementsById.Clear();

		PlayerPrefs.DeleteKey(_keyAchievements);
		
		_instance.Init();
	}

	//------------------------------------------------
	void UpdateAchievement(Achievements achievementId, uint newValue, bool forceReport)
	{
		// Ids that were never registered are skipped silently.
		if (_achievementsById.ContainsKey(achievementId))
		{
			LocalAchievement achievement = _achievementsById[achievementId];
			
			float prevPercentage = achievement.percentageReported;
			
			// The stat overwrites valueCurrent, so a lower value lowers the percentage as well.
			// For example, Good_Start with 3 games played gives 60.
			achievement.valueCurrent = newValue;
			achievement.percentageReported = achievement.CalcPercentage();

			// A report is sent only when the percentage changes, so repeated checks with the same
			// stats send nothing. forceReport resends finished achievements even when they are
			// unchanged.
			bool shouldReport = achievement.percentageReported != prevPercentage;
			if (forceReport && achievement.percentageReported >= 100)
			{
				shouldReport = true;
			}
			
			if (shouldReport)
			{
				// The local unlock banner appears only when this call crosses 100 while the scores
				// service is not connected; the report below is sent either way.
				if (prevPercentage < 100 &&
				    achievement.percentageReported >= 100 && 
				    !ScoresAndAchievementsManager.instance.connected)
				{
					MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("ACHIEVEMENT_UNLOCKED"),
					                                      GetAchievementText(achievementId),
					                                      "Achievement",
					                                      1.0f,
					                                      3);
				}
				
				ScoresAndAchievementsManager.instance.ReportAchievement(achievementId, achievement.percentageReported);
			}
		}
	}

	//------------------------------------------------
	public void CheckJumps()
	{
		// Single-stat checks like this one update only their own achievements and, unlike Check,
		// do not call Save, so the new values persist only at the next save.
		UpdateAchievement(Achievements.Jump_Pro, Stats.instance.streakRecordAllTime, false);
		UpdateAchievement(Achievements.Jump_Master, Stats.instance.streakRecordAllTime, false);
	}
	
	//------------------------------------------------
	public void CheckJumpsOverCars()
	{
		UpdateAchievement(Achievements.Triple,   Stats.instance.jumpsOverSingleCarRecordAllTime, false);
		UpdateAchievement(Achievements.Ten,      Stats.instance.jumpsOverSingleCarRecordAllTime, false);
	}

	//------------------------------------------------
	public void CheckJumpsOverRedCars()
	{
		UpdateAchievement(Achievements.Red, Stats.instance.jumpsOverUniqueRedCarsTotal, false);
	}
	
	//------------------------------------------------
	public void CheckJumpsOverPurpleCars()
	{
		UpdateAchievement(Achievements.Purple, Stats.instance.jumpsOverUniquePurpleCarsTotal, false);
	}

	//------------------------------------------------
	public void CheckJumpsOverYellowCars()
	{
		UpdateAchievement(Achievements.Yellow, Stats.instance.jumpsOverUniqueYellowCarsTotal, false);
	}

	//------------------------------------------------
	public void CheckJumpsOverBlackCars()
	{
		UpdateAchievement(Achievements.Black, Stats.instance.jumpsOverUniqueBlackCarsTotal, false);
	}

	//------------------------------------------------
	public void CheckJumpsOverOrangeCars()
	{
		UpdateAchievement(Achievements.Orange, Stats.instance.jumpsOverUniqueOrangeCarsTotal, false);
	}
	
	//------------------------------------------------
	public void CheckDodgesUnderBlueCars()
	{
		UpdateAchievement(Achievements.Dont_Jump, Stats.instance.dodgesUnderUniqueBlueCarsTotal, false);
	}

	//------------------------------------------------
	public void Check(bool forceReport = false)
	{
		// Re-evaluates every registered achievement from the current stats, then saves once.
		// Several achievements share a stat with different thresholds; games played, for example,
		// is checked against both 5 and 100.
		UpdateAchievement(Achievements.Good_Start, Stats.instance.gamesPlayed, forceReport);
		UpdateAchievement(Achievements.Crash, Stats.instance.gamesPlayed, forceReport);
		UpdateAchievement(Achievements.Bronze_Start, Stats.instance.medalsCollected[Ranks.Bronze], forceReport);
		UpdateAchievement(Achievements.Bronze_100, Stats.instance.medalsCollected[Ranks.Bronze], forceReport);
		UpdateAchievement(Achievements.Silver_Start, Stats.instance.medalsCollected[Ranks.Silver], forceReport);
		UpdateAchievement(Achievements.Silver_100, Stats.instance.medalsCollected[Ranks.Silver], forceReport);
		UpdateAchievement(Achievements.Gold_Start, Stats.instance.medalsCollected[Ranks.Gold], forceReport);
		UpdateAchievement(Achievements.Gold_100, Stats.instance.medalsCollected[Ranks.Gold], forceReport);
		UpdateAchievement(Achievements.Diamond_Start, Stats.instance.medalsCollected[Ranks.Diamond], forceReport);
		UpdateAchievement(Achievements.Diamond_100, Stats.instance.medalsCollected[Ranks.Diamond], forceReport);
		UpdateAchievement(Achievements.Jump_Pro, Stats.instance.streakRecordAllTime, forceReport);
		UpdateAchievement(Achievements.Jump_Master, Stats.instance.streakRecordAllTime, forceReport);
		UpdateAchievement(Achievements.Jumps_1k, Stats.instance.jumpsTotal, forceReport);
		UpdateAchievement(Achievements.Jumps_10k, Stats.instance.jumpsTotal, forceReport);
		UpdateAchievement(Achievements.Jumps_100k, Stats.instance.jumpsTotal, forceReport);
		UpdateAchievement(Achievements.Triple,   Stats.instance.jumpsOverSingleCarRecordAllTime, forceReport);
		UpdateAchievement(Achievements.Ten,      Stats.instance.jumpsOverSingleCarRecordAllTime, forceReport);
		UpdateAchievement(Achievements.Red, Stats.instance.jumpsOverUniqueRedCarsTotal, forceReport);
		UpdateAchievement(Achievements.Purple, Stats.instance.jumpsOverUniquePurpleCarsTotal, forceReport);
		UpdateAchievement(Achievements.Yellow, Stats.instance.jumpsOverUniqueYellowCarsTotal, forceReport);
		UpdateAchievement(Achievements.Black, Stats.instance.jumpsOverUniqueBlackCarsTotal, forceReport);
		UpdateAchievement(Achievements.Orange, Stats.instance.jumpsOverUniqueOrangeCarsTotal, forceReport);
		UpdateAchievement(Achievements.Dont_Jump, Stats.instance.dodgesUnderUniqueBlueCarsTotal, forceReport);
		UpdateAchievement(Achievements.Pro, Stats.instance.scoreRecord, forceReport);
		UpdateAchievement(Achievements.Master, Stats.instance.scoreRecord, forceReport);
		UpdateAchievement(Achievements.Triple_Digits, Stats.instance.scoreRecord, forceReport);
		
		_instance.Save();
	}

	//------------------------------------------------
	public float CalcCompletion()
	{
		// Averages the percentages over all entries. With 26 entries, one at 100 and one at 50
		// give 150 / 2600 ≈ 5.8 percent.
		float maxPercentage = _achievements.Count * 100;
		float currPercentage = 0.0f;
		foreach (LocalAchievement achievement in _achievements)
		{
			currPercentage += achievement.percentageReported;
		}
		
		float completion = Mathf.Clamp01(currPercentage / maxPercentage) * 100;
		
		return completion;
	}

	//------------------------------------------------
	public LocalAchievement GetAchievement(Achievements achievementId)
	{
		// Throws KeyNotFoundException for an id that is not in the table, such as any id before
		// Load.
		return _achievementsById[achievementId];
	}

	//------------------------------------------------
	public string GetAchievementText(Achievements achievementId)
	{
		// Maps each id to its text key. An id not handled here logs a warning and returns an empty
		// string, which the unlock banner would then show.
		switch(achievementId)
		{
		// MEDALS
		case Achievements.Good_Start: return TextManager.GetInstance().GetText("ACHIEVEMENT_GOOD_START");
		case Achievements.Crash:      return TextManager.GetInstance().GetText("ACHIEVEMENT_CRASH");
		case Achievements.Bronze_Start: return TextManager.GetInstance().GetText("ACHIEVEMENT_BRONZE_START");
		case Achievements.Bronze_100: return TextManager.GetInstance().GetText("ACHIEVEMENT_BRONZE_100");
		case Achievements.Silver_Start: return TextManager.GetInstance().GetText("ACHIEVEMENT_SILVER_START");
		case Achievements.Silver_100: return TextManager.GetInstance().GetText("ACHIEVEMENT_SILVER_100");
		case Achievements.Gold_Start: return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_START");
		case Achievements.Gold_100: return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_100");
		case Achievements.Diamond_Start: return TextManager.GetInstance().GetText("ACHIEVEMENT_DIAMOND_START");
		case Achievements.Diamond_100: return TextManager.GetInstance().GetText("ACHIEVEMENT_DIAMOND_100");
			
		// JUMPS
		case Achievements.Jump_Pro: return TextManager.GetInstance().GetText("ACHIEVEMENT_JUMP_PRO");
		case Achievements.Jump_Master: return TextManager.GetInstance().GetText("ACHIEVEMENT_JUMP_MASTER");
		case Achievements.Jumps_1k: return TextManager.GetInstance().GetText("ACHIEVEMENT_JUMPS_1K");
		case Achievements.Jumps_10k: return TextManager.GetInstance().GetText("ACHIEVEMENT_JUMPS_10K");
		case Achievements.Jumps_100k: return TextManager.GetInstance().GetText("ACHIEVEMENT_JUMPS_100K");
		case Achievements.Triple:    return TextManager.GetInstance().GetText("ACHIEVEMENT_TRIPLE");
		case Achievements.Ten: return TextManager.GetInstance().GetText("ACHIEVEMENT_TEN");
			
		// CARS
		case Achievements.Red: return TextManager.GetInstance().GetText("ACHIEVEMENT_RED");
		case Achievements.Purple: return TextManager.GetInstance().GetText("ACHIEVEMENT_PURPLE");
		case Achievements.Yellow: return TextManager.GetInstance().GetText("ACHIEVEMENT_YELLOW");
		case Achievements.Black: return TextManager.GetInstance().GetText("ACHIEVEMENT_BLACK");
		case Achievements.Orange: return TextManager.GetInstance().GetText("ACHIEVEMENT_ORANGE");
		case Achievements.Dont_Jump: return TextManager.GetInstance().GetText("ACHIEVEMENT_DONT_JUMP");
			
		// SCORES
		case Achievements.Pro: return TextManager.GetInstance().GetText("ACHIEVEMENT_PRO");
		case Achievements.Master: return TextManager.GetInstance().GetText("ACHIEVEMENT_MASTER");
		case Achievements.Triple_Digits: return TextManager.GetInstance().GetText("ACHIEVEMENT_TRIPLE_DIGITS");
			
		default:
			Debug.Log("WARNING: Unknown achievement: " + achievementId);
			return string.Empty;
		}
	}

	public static LocalAchievements instance
	{
		get
		{
			// The singleton is created without loading, so Load still has to be called to fill the
			// table.
			if (_instance == null)
			{
				_instance = new LocalAchievements();
			}
			
			return _instance;
		}
	}
}
