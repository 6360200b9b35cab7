/*
 * Implements the score manager on Google Play Games through Unity's Social API. Start activates
 * the platform and must run before ShowLeaderboard, which casts Social.Active to that platform.
 * Connect then authenticates and, on success, checks local achievements and forces a score load.
 * Score loads fetch the player-centered friend leaderboard into _friendScores and cache player
 * aliases, which GetFriendScore uses later. Score reports keep the highest unreported score in
 * Stats so it can be sent again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SocialPlatforms;
using IUserProfile = UnityEngine.SocialPlatforms.IUserProfile;

public class ScoresAndAchievementsManagerGooglePlay : ScoresAndAchievementsManager {
	
	/// <summary>
	/// Starting far in the past means the first unforced LoadScores is not blocked by the
	/// 180-second throttle.
	/// </summary>
	float _lastScoreLoadTime = -1000;
	
	/// <summary>
	/// Filled asynchronously by Social.LoadUsers, so scores read before a lookup completes have no
	/// alias.
	/// </summary>
	Dictionary<string, string> _playerAliasesByUserId = new Dictionary<string, string>();
	
	public ScoresAndAchievementsManagerGooglePlay ()
	{
		_achievementsSupported = true;
		_leaderboardsSupported = true;
		_profilePhotosSupported = false;
	}
	
	public override void Start ()
	{
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();

		Connect();
	}
	
	public override void Connect ()
	{
		Social.localUser.Authenticate((bool success) => {
			if (success)
			{
				_connected = true;
				
				LocalAchievements.instance.Check(true);
				
				LoadScores(true);
			}
			else
			{
				_connected = false;
			}
		});
	}

	/// <summary>
	/// Unmapped values return null, which makes reports and the leaderboard UI skip the call.
	/// </summary>
	string GetLeaderboardId (Leaderboards leaderboard)
	{
		switch (leaderboard)
		{

			case Leaderboards.Best_Score: 	return "LEADERBOARD_ID_BEST_SCORE";
		}

		return null;
	}
	/// <summary>
	/// Reverses GetLeaderboardId; any unknown ID is logged and falls back to Best_Score.
	/// </summary>
	Leaderboards GetLeaderboard (string leaderboard)
	{
		if (leaderboard.Equals("LEADERBOARD_ID_BEST_SCORE"))
		{
			return Leaderboards.Best_Score;
		}
		
		Debug.Log("Unknown leaderboard!!!");

		return Leaderboards.Best_Score;
	}

	string GetAchievementId (Achievements achievement)
	{
		switch (achievement)
		{
			case Achievements.Good_Start: 	return "ACHIEVEMENT_ID_GOOD_START";
			case Achievements.Bronze_Start: return "ACHIEVEMENT_ID_BRONZE_START";
			case Achievements.Silver_Start: return "ACHIEVEMENT_ID_SILVER_START";
			case Achievements.Gold_Start: 	return "ACHIEVEMENT_ID_GOLD_START";
			case Achievements.Diamond_Start: return "ACHIEVEMENT_ID_DIAMOND_START";

			case Achievements.Bronze_100: 	return "ACHIEVEMENT_ID_BRONZE_100";
			case Achievements.Silver_100: 	return "ACHIEVEMENT_ID_SILVER_100";
			case Achievements.Gold_100: 	return "ACHIEVEMENT_ID_GOLD_100";
			case Achievements.Diamond_100: 	return "ACHIEVEMENT_ID_DIAMOND_100";

			case Achievements.Pro:			return "ACHIEVEMENT_ID_PRO";
			case Achievements.Master:		return "ACHIEVEMENT_ID_MASTER";
			case Achievements.Saviour:		return "ACHIEVEMENT_ID_SAVIOUR";

			case Achievements.Halfway: 		return "ACHIEVEMENT_ID_HALFWAY";
			case Achievements.Full_House: 	return "ACHIEVEMENT_ID_FULL_HOUSE";
			case Achievements.Birds: 		return "ACHIEVEMENT_ID_BIRDS";
			case Achievements.Rocket_Man: 	return "ACHIEVEMENT_ID_ROCKET_MAN";
			case Achievements.Helicopter: 	return "ACHIEVEMENT_ID_HELICOPTER";
			case Achievements.Triple_Rescue:return "ACHIEVEMENT_ID_TRIPLE_RESCUE";
			case Achievements.Grand_Rescue: return "ACHIEVEMENT_ID_GRAND_RESCUE";
			case Achievements.Fires_1k: 	return "ACHIEVEMENT_ID_FIRES_1K";
			case Achievements.Fires_10k:	return "ACHIEVEMENT_ID_FIRES_10K";
			case Achievements.Fires_100k:	return "ACHIEVEMENT_ID_FIRES_100K";
		}
		return null;
	}

	public override void ReportAchievement(Achievements achievement, float progress)
	{
		string achievementId = GetAchievementId(achievement);
		
		if (achievementId != null && _connected)
		{
			// Only completed achievements are reported; the clamp then caps anything above 100 at
			// 100. The callback result is ignored.
			if (progress >= 100.0f)
			{
				progress = Mathf.Clamp(progress, 0.0f, 100.0f);
			
				Social.ReportProgress(achievementId, progress, (bool success) => {
					// handle success or failure
				});
			}
		}
	}

	public override void ReportScore (Int64 score, Leaderboards leaderboard)
	{
		string leaderboardId = GetLeaderboardId(leaderboard);
			
		if (leaderboardId != null && _connected)
		{
			// A score that failed to post earlier is sent instead if it is higher: with 500 stored
			// and 300 reported, 500 is sent. Success clears the stored value, failure stores the
			// score that was sent, and both save at once.
			if (Stats.instance.scoreFailedToReport > score)
			{
				score = Stats.instance.scoreFailedToReport;
			}

			_scorePostState = ScorePostStates.Posting;

			Social.ReportScore(score, leaderboardId, (bool success) => {
				
				if (success)
				{
					Stats.instance.scoreFailedToReport = 0;
					Stats.instance.Save();
					_scorePostState = ScorePostStates.Done;
				}
				else
				{
					Stats.instance.scoreFailedToReport = (int)score;
					Stats.instance.Save();
					_scorePostState = ScorePostStates.Error;
				}
			});
		}
	}

	public override void LoadScores(bool force = false)
	{
		// Returns while a load is in progress, while not connected, or, unless forced, when the
		// last load was under 180 seconds ago. Lists and ranks are reset before the request, and
		// the state stays FriendsScores until the callback sets Done or Error.
		if (_scoreLoadState == ScoreLoadStates.LocalScore ||
		    _scoreLoadState == ScoreLoadStates.FriendsScores ||
		    _scoreLoadState == ScoreLoadStates.GlobalScores)
		{
			return;
		}
		
		if (!_connected)
		{
			return;
		}
		
		if (!force && Time.time - _lastScoreLoadTime < 180.0f)
		{
			return;
		}
		
		_lastScoreLoadTime = Time.time;
		
		_friendScores.Clear();
		_globalScores.Clear();
		_friendRank = -1;
		_globalRank = -1;

		_scoreLoadState = ScoreLoadStates.FriendsScores;
		LoadScoresForLocalPlayer();
	}

	public override void LoadScoresForLocalPlayer ()
	{
		_localScores.Clear();
		_friendScores.Clear();
			
		// Requests up to 25 all-time entries from the social collection, centered on the local
		// player.
		GooglePlayGames.PlayGamesPlatform.Instance.LoadScores (
			GetLeaderboardId(Leaderboards.Best_Score),
			GooglePlayGames.BasicApi.LeaderboardStart.PlayerCentered, 
			25,
			GooglePlayGames.BasicApi.LeaderboardCollection.Social,
			GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime,
			(scoreData) => {
				if (scoreData != null)
				{
					foreach (GooglePlayGames.PlayGamesScore score in scoreData.Scores)
					{
						List<string> idsToLoad = new List<string>();
						
						// The local player's own entry is left out of the friend list.
						if (score.userID.Equals(scoreData.PlayerScore.userID) == false)
						{
							Score pScore = new Score();
							pScore.rank = score.rank;
							pScore.score = score.value;
							pScore.formattedScore = score.formattedValue;
							if (_playerAliasesByUserId.ContainsKey(score.userID))
							{
								pScore.alias = _playerAliasesByUserId[score.userID];
							}
							else
							{
								idsToLoad.Add(score.userID);
							}
							pScore.playerId = score.userID;
							pScore.scope = LeaderboardPlayerScopes.Friends;
							
							_friendScores.Add(pScore);
						}
						
						if (idsToLoad.Count > 0)
						{
							// Unknown user IDs are looked up here, so later calls can attach
							// names.
							Social.LoadUsers(idsToLoad.ToArray(), (users) => {

								if (users != null)
								{
									foreach (IUserProfile user in users)
									{
										_playerAliasesByUserId[user.id] = user.userName;
									}
								}
							});
						}
					}
					// Done is set once the scores are copied, without waiting for the alias
					// lookups.
					_scoreLoadState = ScoreLoadStates.Done;
				}
				else
				{
					_scoreLoadState = ScoreLoadStates.Error;
				}
			}
			
		);
	}

	public override void ShowAchievements ()
	{
		Social.ShowAchievementsUI();
	}
	
	public override void ShowLeaderboard (Leaderboards leaderboard)
	{
		string leaderboardId = GetLeaderboardId(leaderboard);

		if (leaderboardId != null)
		{
			((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardId);
		}
	}

	public override Score GetFriendScore (int value)
	{
		for (int i = 0; i < _friendScores.Count; ++i)
		{
			Score score = _friendScores[i];
			
			// Unlike the base version, only matches whose alias is already cached are returned,
			// and that alias is copied onto the score.
			if (score.score == value && _playerAliasesByUserId.ContainsKey(score.playerId))
			{
				score.alias = _playerAliasesByUserId[score.playerId];
				return score;
			}
		}
		return null;
	}

}
