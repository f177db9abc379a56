/*
 * Holds cached leaderboard state and answers queries about it, while platform work sits in virtual
 * methods that a subclass overrides. The instance property creates the Google Play subclass, so
 * the first access decides the concrete type. Subclasses fill the protected score lists, ranks and
 * flags. The query methods here read the friend list for the Mixed scope and the global list for
 * every other scope. The lookup methods also ask the singleton to load the matched player's data
 * before they return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScoresAndAchievementsManager
{
    static ScoresAndAchievementsManager _instance;

    protected bool _connected;
    protected bool _achievementsSupported;
    protected bool _leaderboardsSupported;
    protected bool _profilePhotosSupported;
    protected List<Score> _localScores = new List<Score>();
    protected List<Score> _friendScores = new List<Score>();
    protected List<Score> _globalScores = new List<Score>();
    /// <summary>
    /// Ranks stay -1 until a subclass sets them, and GetRank returns that -1 unchanged.
    /// </summary>
    protected int _friendRank = -1;
    protected int _globalRank = -1;
    protected Texture2D _localPlayerPhoto;
    protected string _localPlayerId;
    protected ScoreLoadStates _scoreLoadState;
    protected ScorePostStates _scorePostState;

    /// <summary>
    /// Protected, so instances come only from subclasses; the Google Play subclass turns the
    /// support flags on after this runs.
    /// </summary>
    protected ScoresAndAchievementsManager()
    {
        _connected = false;
        _achievementsSupported = false;
        _leaderboardsSupported = false;
        _profilePhotosSupported = false;
        _scoreLoadState = ScoreLoadStates.None;
        _scorePostState = ScorePostStates.None;
    }

    /// <summary>
    /// Created lazily on first access and then kept for the rest of the run.
    /// </summary>
    public static ScoresAndAchievementsManager instance
    {
        get 
        {
            if(_instance == null)
            {
				_instance = new ScoresAndAchievementsManagerGooglePlay();
            }

            return _instance;
        }
    }

    public bool connected
    {
        get {return _connected;}
    }

    public Texture2D localPlayerPhoto
    {
        get {return _localPlayerPhoto;}
    }

    public string localPlayerId
    {
        get {return _localPlayerId;}
    }

    public bool achievementsSupported
    {
        get {return _achievementsSupported;}
    }

    public bool leaderboardsSupported
    {
        get {return _leaderboardsSupported;}
    }

    public bool profilePhotosSupported
    {
        get {return _profilePhotosSupported;}
    }

    public ScoreLoadStates scoreLoadState
    {
        get {return _scoreLoadState;}
    }

    public ScorePostStates scorePostState
    {
        get {return _scorePostState;}
    }

    public List<Score> friendScores
    {
        get {return _friendScores;}
    }

    public List<Score> globalScores
    {
        get {return _globalScores;}
    }

    public int friendRank
    {
        get {return _friendRank;}
    }

    public int globalRank
    {
        get {return _globalRank;}
    }

    public virtual void Start()
    {
    }

    public virtual void Stop()
    {
    }

    public virtual void Connect()
    {
    }

    public virtual void ReportAchievement(Achievements achievement, float progress)
    {
    }
    
    public virtual void ResetAchievements()
    {
    }
    
    /// <summary>
    /// The base version only logs; a subclass overrides it to actually send the score.
    /// </summary>
    public virtual void ReportScore(long score, Leaderboards leaderboard)
    {
        Debug.Log("Reporting score: " + score + " for leaderboard: " + leaderboard);
    }
    
    public virtual void LoadScores(bool force = false)
    {
    }

    public virtual void LoadScoresForLocalPlayer()
    {
    }

    public virtual void LoadPlayerData(string playerId)
    {
    }
    
    public virtual Texture GetProfilePhotoTexture(string playerId)
    {
        return null;
    }

    /// <summary>
    /// Searches friend scores first and global scores second. It returns the first entry with start
    /// &lt; score &lt;= end that does not belong to the local player. With start 100 and end 200, a
    /// score of 100 is skipped and 200 matches. Returns null when neither list has a match.
    /// </summary>
    public virtual Score GetScoreInRange(Leaderboards leaderboard, int start, int end)
    {
        for(int k = 0; k < _friendScores.Count; k++)
        {
            Score score = _friendScores[k];

            if(score.score > start && score.score <= end && !score.playerId.Equals(_localPlayerId))
            {
                // Starts loading the matched player's data through the singleton before the score
                // is handed back.
                instance.LoadPlayerData(score.playerId);

                return score;
            }
        }

        for(int k = 0; k < _globalScores.Count; k++)
        {
            Score score = _globalScores[k];
            
            if(score.score > start && score.score <= end && !score.playerId.Equals(_localPlayerId))
            {
                instance.LoadPlayerData(score.playerId);

                return score;
            }
        }

        return null;
    }

    /// <summary>
    /// Only the friend list is searched, for an exact score held by another player; returns null
    /// when there is none.
    /// </summary>
    public virtual Score GetFriendScore(int value)
    {
        for(int k = 0; k < _friendScores.Count; k++)
        {
            Score score = _friendScores[k];
            
            if(score.score == value && !score.playerId.Equals(_localPlayerId))
            {
                instance.LoadPlayerData(score.playerId);
                
                return score;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Any scope other than Mixed falls through to the global rank.
    /// </summary>
    public virtual int GetRank(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
    {
        if(playerScope == LeaderboardPlayerScopes.Mixed)
        {
            return _friendRank;
        }else
        {
            return _globalRank;
        }
    }
    
    public virtual int GetScoreCount(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
    {
        if(playerScope == LeaderboardPlayerScopes.Mixed)
        {
            return _friendScores.Count;
        }else
        {
            return _globalScores.Count;
        }
    }
    
    /// <summary>
    /// Returns the rank of the last loaded entry, so the result depends on the list being kept in
    /// rank order; returns 0 when the selected list is empty.
    /// </summary>
    public virtual int GetLowestRank(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
    {
        if(playerScope == LeaderboardPlayerScopes.Mixed)
        {
            if(_friendScores.Count > 0)
            {
                return _friendScores[_friendScores.Count - 1].rank;
            }else
            {
                return 0;
            }
        }else
        {
            if(_globalScores.Count > 0)
            {
                return _globalScores[_globalScores.Count - 1].rank;
            }else
            {
                return 0;
            }
        }
    }

    
    public virtual Score GetScore(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope, int rank)
    {
        // Mixed selects friend scores and every other scope selects global scores, as in the other
        // query methods.
        List<Score> scores = playerScope == LeaderboardPlayerScopes.Mixed ? _friendScores : _globalScores;

        if(scores.Count > 0)
        {
            // The offset is relative to the first loaded rank: with a first rank of 1 and a
            // requested rank of 1, the index is 0. Out-of-range results return null instead of
            // throwing.
            int index = rank - scores[0].rank;
            
            if(index >= 0 && index < scores.Count)
            {
                return scores[index];
            }else
            {
                return null;
            }
        }else
        {
            return null;
        }
    }

    public virtual void ShowLeaderboard(Leaderboards leaderboard)
    {
    }

    public virtual void ShowAchievements()
    {
    }

    public virtual void SignOut()
    {
    }
}
