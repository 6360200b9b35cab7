using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StatsTests
{
	static Stats NewStats()
	{
		FreshDevice.Start();
		Stats.instance.Reset();
		return Stats.instance;
	}

	// What the game-over step of PageGame does with a finished game.
	static void EndGame(int score, int peopleSaved = 0)
	{
		Stats s = Stats.instance;
		s.peopleSavedGame = peopleSaved;
		s.gamesPlayed++;
		s.scorePrevious = s.scoreLast;
		s.scoreLast = score;
		s.UpdateAverage();
		s.UpdateRecords();
	}

	[Fact]
	public void RecordsFollowASequenceOfGames()
	{
		Stats s = NewStats();
		EndGame(30, 3);
		EndGame(60, 1);
		EndGame(20);
		Assert.Equal(new[] { 60, 60, 60, 60, 60 }, new[] { s.scoreRecord, s.scoreDailyRecord, s.scoreDailyRecordPrevious, s.scoreSessionRecord, s.scoreSessionRecordPrevious });
		Assert.Equal(3, s.peopleSavedRecord);
		Assert.Equal(110, s.scoreTotal);
		Assert.Equal(110 / 3f, s.scoreAverage, 3);
		Assert.Equal(new[] { 30, 60, 20, 0 }, s.recentScores.Take(4));
		Assert.Equal(3, s.recentScoreIdx);
		Assert.Equal(new[] { 1, 1, 0, 0 }, s.medalsCollected);

		// A new session keeps the daily and all-time records.
		s.ResetSessionRecord();
		EndGame(40);
		Assert.Equal(new[] { 40, 0, 60, 60 }, new[] { s.scoreSessionRecord, s.scoreSessionRecordPrevious, s.scoreDailyRecord, s.scoreRecord });

		// A new day on the device clock starts a new daily record.
		Engine.deviceClockOffset = TimeSpan.FromDays(1);
		EndGame(35);
		Assert.Equal(new[] { 35, 0, 60, 40 }, new[] { s.scoreDailyRecord, s.scoreDailyRecordPrevious, s.scoreRecord, s.scoreSessionRecord });
	}

	[Fact]
	public void RecentScoresDropTheOldestOnceFull()
	{
		Stats s = NewStats();
		int size = s.recentScores.Length;
		for (int score = 1; score <= size + 1; score++)
			EndGame(score);
		Assert.Equal(Enumerable.Range(2, size), s.recentScores);
		Assert.Equal(size, s.recentScoreIdx);
	}

	[Fact]
	public void RanksFollowScoresAndMedalCounts()
	{
		Stats s = NewStats();
		Assert.Equal(-1, s.DetermineRankFromScore(Medal.scoreForRank[0] - 1));
		for (int rank = 0; rank < Medal.scoreForRank.Length; rank++)
			Assert.Equal(rank, s.DetermineRankFromScore(Medal.scoreForRank[rank]));
		Assert.Equal(Medal.scoreForRank.Length - 1, s.DetermineRankFromScore(10000));

		Assert.Equal(-1, s.DetermineRankState(2));
		for (int state = 0; state < Medal.rankStatesValues.Length; state++)
		{
			s.medalsCollected[2] = Medal.rankStatesValues[state] - 1;
			Assert.Equal(state - 1, s.DetermineRankState(2));
			s.medalsCollected[2] = Medal.rankStatesValues[state];
			Assert.Equal(state, s.DetermineRankState(2));
		}
	}

	// A played round sets the session record; the pause after its share keeps it, the next
	// pause resets it.
	[Fact]
	public void SessionRecordResetsOnPauseExceptAfterAShare()
	{
		HostRun run = new HostRun().Run("wait 3").PlayRound();
		int score = Stats.instance.scoreLast;
		Assert.True(score > 0);
		Assert.Equal(score, Stats.instance.scoreSessionRecord);

		run.Run("tap 0 16", "wait 3", "pause", "resume");
		Assert.Contains("[Share]", run.output.ToString());
		Assert.Equal(score, Stats.instance.scoreSessionRecord);

		run.Run("pause", "resume");
		Assert.Equal(0, Stats.instance.scoreSessionRecord);
		Assert.Equal(score, Stats.instance.scoreRecord);
	}

	// Saved stats come back, on the same day with their daily record; a tampered entry or one
	// that isn't Stats loads as defaults.
	[Fact]
	public void TamperedOrUnreadableStatsLoadAsDefaults()
	{
		NewStats();
		EndGame(30);
		Stats.instance.Save();
		Stats.instance.Load();
		Assert.Equal(new[] { 1, 30 }, new[] { Stats.instance.gamesPlayed, Stats.instance.scoreDailyRecord });

		SavedData saved = SavedData.Load("Stats");
		saved.data = ObfuscateHelpers.Encode(saved.decryptedData.Replace("\"gamesPlayed\":1", "\"gamesPlayed\":99"));
		saved.Save("Stats");
		Stats.instance.Load();
		Assert.Equal(0, Stats.instance.gamesPlayed);
		Assert.Equal(0, Stats.instance.scoreRecord);

		SavedData.Save("[1,2]", "Stats");
		Stats.instance.Load();
		Assert.Equal(0, Stats.instance.scoreRecord);
	}
}
