using UnityEngine;
using System;
using JsonFx.Json;

/// <summary>
/// Scores, records, counters and coins, saved through SavedData like Settings. Per-game values
/// (...Game) are cleared by ResetForNewGame; records are updated by UpdateRecords after a game.
/// </summary>
public class Stats {

	private const string _key = "Stats";
	private const int _nrOfRecentScores = 20;
	static private Stats _instance;

	// Current game
	public int scoreGame;
	public int scorePureGame;
	public int peopleSavedGame;
	public int birdsScaredGame;
	public int firesExtinguishedGame;
	public int helicoptersGame;
	public int coinsCollectedGame;
	public float maxMovementGame;
	public float maxMovementPreviousGame;
	public int peopleSavedForHelicopter;
	public int peopleSavedForHelicopterNeeded = Defines.SAVES_PER_HELICOPTER_START;

	// Last games
	public int scoreLast;
	public int scorePureLast;
	public int scorePrevious;
	public float scoreAverage;
	public int[] recentScores = new int[_nrOfRecentScores];
	public int recentScoreIdx;

	// Records
	public int scoreRecord;
	public int scoreDailyRecord;
	public int scoreDailyRecordPrevious;
	public DateTime scoreDailyRecordDate;
	public int scoreSessionRecord;
	public int scoreSessionRecordPrevious;
	public bool skipNextSessionReset;
	public int peopleSavedRecord;
	public int birdsScaredRecord;
	public int helicoptersRecord;
	public int comboRecord;
	public int scoreFailedToReport;

	// Totals
	public int gamesPlayed;
	public int scoreTotal;
	public int peopleSavedTotal;
	public int birdsScaredTotal;
	public int firesExtinguishedTotal;
	public int helicoptersTotal;
	public int[] medalsCollected = new int[Medal.scoreForRank.Length];

	// Coins and game over buttons
	public int coinsBalance;
	public int lastToGoDisplayedAt;
	public bool unlockButtonNeeded;
	public bool facebookButtonNeeded;
	public bool rateButtonNeeded;

	// Ads, counted down each game over; AdsManager puts them back to these values after an ad.
	public int nextInterstitialAdCount = 5;
	public int nextIncentivizedAdCount = 4;
	public int incenticizedAdsWatched;

	public Stats ()
	{
	}

	/// <summary>
	/// Load replaces the static instance from saved data rather than filling this object.
	/// </summary>
	public void Load ()
	{
		SavedData data = SavedData.Load(_key);

		// Missing, tampered or unparseable data gives default stats.
		_instance = null;
		if(data != null) {
			try {
				_instance = JsonReader.Deserialize<Stats>(data.decryptedData);
			}
			catch (System.Exception e) {
				Debug.Log(string.Empty + e);
			}
		}
		instance.CheckDailyRecord();
	}
	public void Save()
	{
		SavedData.Save(this, _key);
	}
	public void Reset()
	{
		_instance = new Stats();
		_instance.Save();
	}

	public void ResetForNewGame()
	{
		CheckDailyRecord();
		scoreGame = 0;
		scorePureGame = 0;
		peopleSavedGame = 0;
		birdsScaredGame = 0;
		firesExtinguishedGame = 0;
		helicoptersGame = 0;
		coinsCollectedGame = 0;
		maxMovementPreviousGame = maxMovementGame;
		maxMovementGame = 0;
		peopleSavedForHelicopter = 0;
		peopleSavedForHelicopterNeeded = Defines.SAVES_PER_HELICOPTER_START;
	}

	/// <summary>
	/// Call after scoreLast is set. The ...Previous values keep the record as it was before this
	/// game; 0 means there was none.
	/// </summary>
	public void UpdateRecords()
	{
		CheckDailyRecord();

		scoreRecord = Math.Max(scoreRecord, scoreLast);
		scoreDailyRecordPrevious = scoreDailyRecord;
		scoreDailyRecord = Math.Max(scoreDailyRecord, scoreLast);
		scoreSessionRecordPrevious = scoreSessionRecord;
		scoreSessionRecord = Math.Max(scoreSessionRecord, scoreLast);

		peopleSavedRecord = Math.Max(peopleSavedRecord, peopleSavedGame);
		birdsScaredRecord = Math.Max(birdsScaredRecord, birdsScaredGame);
		helicoptersRecord = Math.Max(helicoptersRecord, helicoptersGame);
		scoreTotal += scoreLast;

		// Oldest score drops out once the list is full.
		if(recentScoreIdx < recentScores.Length) {
			recentScores[recentScoreIdx] = scoreLast;
			recentScoreIdx++;
		} else {
			Array.Copy(recentScores, 1, recentScores, 0, recentScores.Length - 1);
			recentScores[recentScores.Length - 1] = scoreLast;
		}

		int rank = DetermineRankFromScore(scoreLast);
		if(rank >= 0) {
			medalsCollected[rank]++;
		}
	}

	/// <summary>
	/// Running mean over gamesPlayed; call after gamesPlayed and scoreLast are updated.
	/// </summary>
	public void UpdateAverage()
	{
		if(gamesPlayed > 0) {
			scoreAverage += (scoreLast - scoreAverage) / gamesPlayed;
		}
	}

	/// <summary>
	/// Called on pause; a pause caused by a share or an ad (skipNextSessionReset) keeps the session.
	/// </summary>
	public void ResetSessionRecord()
	{
		if(skipNextSessionReset) {
			skipNextSessionReset = false;
			return;
		}
		scoreSessionRecord = 0;
		scoreSessionRecordPrevious = 0;
	}

	/// <summary>
	/// Highest rank whose Medal.scoreForRank the score reaches, -1 for none.
	/// </summary>
	public int DetermineRankFromScore(int score)
	{
		int rank = -1;
		for(int i = 0; i < Medal.scoreForRank.Length; i++) {
			if(score >= Medal.scoreForRank[i]) {
				rank = i;
			}
		}
		return rank;
	}

	/// <summary>
	/// -1 no medal of this rank yet, 0 some, 1 cleared, 2 complete (Medal.rankStatesValues).
	/// </summary>
	public int DetermineRankState(int rank)
	{
		int rankState = -1;
		for(int i = 0; i < Medal.rankStatesValues.Length; i++) {
			if(medalsCollected[rank] >= Medal.rankStatesValues[i]) {
				rankState = i;
			}
		}
		return rankState;
	}

	/// <summary>
	/// A new day on the device clock starts a new daily record.
	/// </summary>
	private void CheckDailyRecord()
	{
		DateTime today = UnbiasedTime.Instance.Now().Date;
		if(scoreDailyRecordDate != today) {
			scoreDailyRecordDate = today;
			scoreDailyRecord = 0;
			scoreDailyRecordPrevious = 0;
		}
	}

	/// <summary>
	/// Returns defaults until Load has run.
	/// </summary>
	static public Stats instance
	{
		get {
			if (_instance == null)
			{
				_instance = new Stats();
			}
			return _instance;
		}
	}
}
