// Stands in for the Google Play Games plug-in (PlayGamesPlatform, PlayGamesScore, BasicApi's
// leaderboard types): a service with one player, the machine's user, who signs in unless
// PlayGamesPlatform.refuseSignIn is set (the host's --signed-out). The player's best reported score
// per leaderboard and achievement progress are kept for the session; LoadScores answers from them
// and the leaderboard and achievement UIs print them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	// The game asks only for these.
	public enum LeaderboardStart
	{
		PlayerCentered
	}
	public enum LeaderboardCollection
	{
		Social
	}
	public enum LeaderboardTimeSpan
	{
		AllTime
	}

	public class LeaderboardScoreData
	{
		public IScore[] Scores;
		/// <summary>
		/// The signed-in player's entry; rank 0 and value 0 when they have no score.
		/// </summary>
		public IScore PlayerScore;
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesScore : IScore
	{
		public PlayGamesScore(string userID, long value, int rank)
		{
			this.userID = userID;
			this.value = value;
			this.rank = rank;
		}

		public string userID { get; private set; }
		public long value { get; private set; }
		public int rank { get; private set; }
		public string formattedValue { get { return value.ToString(); } }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		public string userName { get { return Environment.UserName; } }
		public string id { get { return "player-" + Environment.UserName; } }
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = !PlayGamesPlatform.refuseSignIn;
			PlayGamesPlatform.Log(authenticated ? "signed in as " + userName : "sign-in refused");
			callback(authenticated);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		/// <summary>
		/// Set by the host (--signed-out): every sign-in fails.
		/// </summary>
		public static bool refuseSignIn;

		readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
		// leaderboard id -> the player's best score
		readonly Dictionary<string, long> _scores = new Dictionary<string, long>();
		// achievement id -> the signed-in player's progress (percent)
		readonly Dictionary<string, double> _achievements = new Dictionary<string, double>();

		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		internal static void Log(string message)
		{
			if (DebugLogEnabled) Debug.Log("[Play Games] " + message);
		}

		public ILocalUser localUser { get { return _localUser; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			callback(KeepBest(_scores, board, score, "score " + score + " reported to " + board));
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback(KeepBest(_achievements, achievementID, progress, "achievement " + achievementID + " at " + progress + "%"));
		}

		/// <summary>
		/// Keeps value under key unless a higher one is kept, and logs it; false when not signed in.
		/// </summary>
		bool KeepBest<T>(Dictionary<string, T> kept, string key, T value, string logMessage) where T : IComparable<T>
		{
			if (!_localUser.authenticated) return false;
			T old;
			if (!kept.TryGetValue(key, out old) || value.CompareTo(old) > 0) kept[key] = value;
			Log(logMessage);
			return true;
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback(userIDs.Where(id => id == _localUser.id).Select(id => (IUserProfile)_localUser).ToArray());
		}

		/// <summary>
		/// The board's entries, ranked from 1: the player's best, if any (the only player there is).
		/// </summary>
		PlayGamesScore[] Ranked(string board)
		{
			long best;
			return _scores.TryGetValue(board, out best) ? new PlayGamesScore[] { new PlayGamesScore(_localUser.id, best, 1) } : new PlayGamesScore[0];
		}

		/// <summary>
		/// Up to rowCount entries around the player's. Every kept score is an all-time best of a
		/// player in the player's circles. Null when not signed in.
		/// </summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			if (!_localUser.authenticated)
			{
				callback(null);
				return;
			}
			PlayGamesScore[] ranked = Ranked(leaderboardId);
			LeaderboardScoreData data = new LeaderboardScoreData();
			data.Scores = ranked.Take(rowCount).ToArray();
			data.PlayerScore = ranked.Length > 0 ? ranked[0] : new PlayGamesScore(_localUser.id, 0, 0);
			callback(data);
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			if (!_localUser.authenticated)
			{
				Engine.output.WriteLine("[Play Games] leaderboard " + leaderboardId + ": not signed in");
				return;
			}
			PlayGamesScore[] ranked = Ranked(leaderboardId);
			Engine.output.WriteLine("[Play Games] leaderboard " + leaderboardId + (ranked.Length == 0 ? ": no scores" : ":"));
			foreach (PlayGamesScore score in ranked)
			{
				Engine.output.WriteLine("  " + score.rank + ". " + _localUser.userName + " " + score.formattedValue);
			}
		}

		public void ShowAchievementsUI()
		{
			if (!_localUser.authenticated)
			{
				Engine.output.WriteLine("[Play Games] achievements: not signed in");
				return;
			}
			Engine.output.WriteLine("[Play Games] achievements" + (_achievements.Count == 0 ? ": none reported" : ":"));
			foreach (KeyValuePair<string, double> achievement in _achievements)
			{
				Engine.output.WriteLine("  " + achievement.Key + " " + (achievement.Value >= 100 ? "unlocked" : achievement.Value + "%"));
			}
		}
	}
}
