// Stands in for the Google Play Games plug-in (PlayGamesPlatform, PlayGamesScore, BasicApi's
// leaderboard types): a service with one player, the machine's user, who signs in unless
// PlayGamesPlatform.refuseSignIn is set (the host's --signed-out). Reported scores (best per
// player) and achievement progress are kept for the session; LoadScores answers from them and the
// leaderboard and achievement UIs print them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart { TopScores, PlayerCentered }
	public enum LeaderboardCollection { Public, Social }
	public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

	public class LeaderboardScoreData
	{
		public string Id;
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

		static PlayGamesPlatform _instance;

		readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
		// leaderboard id -> user id -> best score
		readonly Dictionary<string, Dictionary<string, long>> _scores = new Dictionary<string, Dictionary<string, long>>();
		// achievement id -> the signed-in player's progress (percent)
		readonly Dictionary<string, double> _achievements = new Dictionary<string, double>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null) _instance = new PlayGamesPlatform();
				return _instance;
			}
		}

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
			if (!_localUser.authenticated)
			{
				callback(false);
				return;
			}
			Dictionary<string, long> board_;
			if (!_scores.TryGetValue(board, out board_)) _scores[board] = board_ = new Dictionary<string, long>();
			long best;
			if (!board_.TryGetValue(_localUser.id, out best) || score > best) board_[_localUser.id] = score;
			Log("score " + score + " reported to " + board);
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!_localUser.authenticated)
			{
				callback(false);
				return;
			}
			double old;
			if (!_achievements.TryGetValue(achievementID, out old) || progress > old) _achievements[achievementID] = progress;
			Log("achievement " + achievementID + " at " + progress + "%");
			callback(true);
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback(userIDs.Where(id => id == _localUser.id).Select(id => (IUserProfile)_localUser).ToArray());
		}

		/// <summary>
		/// The board's entries, best first, ranked from 1.
		/// </summary>
		List<PlayGamesScore> Ranked(string board)
		{
			Dictionary<string, long> entries;
			if (!_scores.TryGetValue(board, out entries)) return new List<PlayGamesScore>();
			return entries.OrderByDescending(e => e.Value)
				.Select((e, i) => new PlayGamesScore(e.Key, e.Value, i + 1)).ToList();
		}

		/// <summary>
		/// Every kept score is an all-time best and every player is in the player's circles, so
		/// collection and time span don't narrow the answer. Null when not signed in.
		/// </summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			if (!_localUser.authenticated)
			{
				callback(null);
				return;
			}
			List<PlayGamesScore> ranked = Ranked(leaderboardId);
			int playerIndex = ranked.FindIndex(s => s.userID == _localUser.id);
			int first = start == LeaderboardStart.PlayerCentered && playerIndex >= 0 ? Math.Max(0, playerIndex - rowCount / 2) : 0;
			LeaderboardScoreData data = new LeaderboardScoreData();
			data.Id = leaderboardId;
			data.Scores = ranked.Skip(first).Take(rowCount).ToArray();
			data.PlayerScore = playerIndex >= 0 ? ranked[playerIndex] : new PlayGamesScore(_localUser.id, 0, 0);
			callback(data);
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			if (!_localUser.authenticated)
			{
				Engine.output.WriteLine("[Play Games] leaderboard " + leaderboardId + ": not signed in");
				return;
			}
			List<PlayGamesScore> ranked = Ranked(leaderboardId);
			Engine.output.WriteLine("[Play Games] leaderboard " + leaderboardId + (ranked.Count == 0 ? ": no scores" : ":"));
			foreach (PlayGamesScore score in ranked)
			{
				Engine.output.WriteLine("  " + score.rank + ". " + (score.userID == _localUser.id ? _localUser.userName : score.userID) + " " + score.formattedValue);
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
