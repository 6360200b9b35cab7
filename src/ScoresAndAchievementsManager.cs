/*
 * Defines the score and achievement service as virtual members with empty or in-memory defaults,
 * plus a lazily created singleton that is always the Google Play subclass. Subclasses fill the
 * protected score lists, ranks and load and post states, and the lookup methods here search those
 * lists. Ranks stay at -1 and the lists stay empty until a load fills them.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine;

public class ScoresAndAchievementsManager
{
	private static ScoresAndAchievementsManager _instance;

	protected bool _connected;
	protected bool _achievementsSupported;
	protected bool _leaderboardsSupported;
	protected bool _profilePhotosSupported;

	protected Texture2D _localPlayerPhoto;
	protected string _localPlayerId;

	protected ScoreLoadStates _scoreLoadState;
	protected ScorePostStates _scorePostState;
	
	protected List<Score> _localScores = new List<Score>();
	protected List<Score> _friendScores = new List<Score>();
	protected List<Score> _globalScores = new List<Score>();

	protected int _friendRank = -1;
	protected int _globalRank = -1;

	/// <summary>
	/// Protected so callers go through instance; every capability flag starts false until a
	/// subclass sets its own.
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

	public virtual void Start () {}
	public virtual void Stop () {}
	public virtual void Connect() {}
	public virtual void ReportAchievement(Achievements achievement, float progress) {}
	public virtual void ResetAchievements() {}
	public virtual void ReportScore(Int64 score, Leaderboards leaderboard)
	{
		Debug.Log("Reporting score: " + score + " for leaderboard: " + leaderboard);
	}
	public virtual void LoadScores(bool force = false) {}
	public virtual void LoadScoresForLocalPlayer () {}
	public virtual void LoadPlayerData(string playerId) {}
	public virtual Texture GetProfilePhotoTexture (string playerId)
	{
		return null;
	}
	/// <summary>
	/// Searches friend scores first and then global ones for the first score above start and at
	/// most end that is not the local player's. It asks the singleton to load that player's data
	/// before returning the score, or returns null when nothing matches. With start 100 and end
	/// 200, a score of 100 is skipped and 200 is taken.
	/// </summary>
	public virtual Score GetScoreInRange(Leaderboards leaderboard, int start, int end) {
		
		for (int i = 0; i < _friendScores.Count; ++i)
		{
			Score score = _friendScores[i];
			
			if (score.score > start && score.score <= end && score.playerId.Equals(_localPlayerId) == false)
			{
				instance.LoadPlayerData(score.playerId);
				return score;
			}
		}
		
		for (int i = 0; i < _globalScores.Count; ++i)
		{
			Score score = _globalScores[i];
			
			if (score.score > start && score.score <= end && score.playerId.Equals(_localPlayerId) == false)
			{
				instance.LoadPlayerData(score.playerId);
				return score;
			}
		}
		
		return null;
	}
	/// <summary>
	/// Needs an exact score match, skips the local player and triggers a player data load for the
	/// match.
	/// </summary>
	public virtual Score GetFriendScore(int value)
	{
		for (int i = 0; i < _friendScores.Count; ++i)
		{
			Score score = _friendScores[i];
			
			if (score.score == value && score.playerId.Equals(_localPlayerId) == false)
			{
				instance.LoadPlayerData(score.playerId);
				return score;
			}
		}
		return null;
	}
	public virtual int GetRank (Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
	{
		if (playerScope == LeaderboardPlayerScopes.Friends) return _friendRank;
		return _globalRank;
	}
	public virtual int GetScoreCount (Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
	{
		if (playerScope == LeaderboardPlayerScopes.Friends) return _friendScores.Count;
		return _globalScores.Count;
	}
	/// <summary>
	/// Reads the rank of the last entry, which is the lowest only if the list is ordered by rank;
	/// an empty list gives 0.
	/// </summary>
	public virtual int GetLowestRank (Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
	{
		if (playerScope == LeaderboardPlayerScopes.Friends) return _friendScores.Count > 0 ? _friendScores[_friendScores.Count-1].rank : 0;
		return _globalScores.Count > 0 ? _globalScores[_globalScores.Count-1].rank : 0;
	}
	/// <summary>
	/// Treats the list as consecutive ranks starting at its first entry: with a first rank of 40,
	/// rank 42 maps to index 2. Ranks outside the loaded window return null.
	/// </summary>
	public virtual Score GetScore (Leaderboards leaderboard, LeaderboardPlayerScopes playerScope, int rank)
	{
		List<Score> scores = playerScope == LeaderboardPlayerScopes.Friends ? _friendScores : _globalScores;
		
		if (scores.Count > 0)
		{
			int index = rank - scores[0].rank;
			
			if (index >= 0 && index < scores.Count)
			{
				return scores[index];
			}
		}
		return null;
	}
	public virtual void ShowLeaderboard (Leaderboards leaderboard) {}
	public virtual void ShowAchievements() {}
	public virtual void SignOut() {}

	/// <summary>
	/// Created on first access; nothing else shown assigns _instance.
	/// </summary>
	public static ScoresAndAchievementsManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ScoresAndAchievementsManagerGooglePlay();
			}
			return _instance;
		}
	}
	public bool connected { get { return _connected; } }
	public Texture2D localPlayerPhoto { get { return _localPlayerPhoto; } }
	public string localPlayerId { get { return _localPlayerId; } }
	public bool achievementsSupported { get { return _achievementsSupported; } }
	public bool leaderboardsSupported { get { return _leaderboardsSupported; } }
	public bool profilePhotosSupported { get { return _profilePhotosSupported; } }
	public ScoreLoadStates scoreLoadState { get { return _scoreLoadState; } }
	public ScorePostStates scorePostState { get { return _scorePostState; } }
	/// <summary>
	/// These hand out the live lists, so changes made through them change the manager's own data.
	/// </summary>
	public List<Score> friendScores { get { return _friendScores; } }
	public List<Score> globalScores { get { return _globalScores; } }
	public int friendRank { get { return _friendRank; } }
	public int globalRank { get { return _globalRank; } }
}

public enum ScoreLoadStates
{
	None,
	LocalScore,
	FriendsScores,
	GlobalScores,
	Done,
	Error
}

public enum ScorePostStates
{
	None,
	Posting,
	Done,
	Error
}
