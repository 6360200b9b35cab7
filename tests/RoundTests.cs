/*
 * Plays whole rounds through host script lines and checks the game-over screen, the reported best
 * score, the stats dialog, the shared text and image, and the Google Play tray for signed-in and
 * signed-out starts.
 */
using System.IO;
using System.Text.RegularExpressions;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Xunit;

public class RoundTests
{
	// The stand-in service lives as long as the process, so earlier tests may have left a best.
	static long BestOnBoard()
	{
		long best = 0;
		// Asks for one player-centred, all-time score; best is set only inside the callback, so if
		// the callback has not run when LoadScores returns, 0 comes back.
		PlayGamesPlatform.Instance.LoadScores("LEADERBOARD_ID_BEST_SCORE", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Social, LeaderboardTimeSpan.AllTime, data => best = ((PlayGamesScore)data.PlayerScore).value);
		return best;
	}

	[Fact]
	public void RoundEndsOnTheGameOverScreenAndIsReported()
	{
		HostRun run = new HostRun().Run("wait 3");
		// Read before the round because the board may already hold a higher best; the check after
		// the round expects the larger of the two.
		long bestBefore = BestOnBoard();
		run.PlayRound();
		// The labels below must show this number, and "Best:" must equal it because the new data
		// folder holds no earlier best.
		int score = Stats.instance.scoreLast;

		string screen = run.Screen();
		Assert.Contains("label \"" + score + "\"", screen);
		Assert.Contains("label \"Best: " + score + "\"", screen);
		Assert.Contains("label \"Share\"", screen);
		Assert.Equal(System.Math.Max(bestBefore, score), BestOnBoard());
		Assert.Equal(1, Stats.instance.gamesPlayed);
	}

	[Fact]
	public void FifthGameUnlocksGoodStartUnderItsOwnId()
	{
		HostRun run = new HostRun().Run("wait 3");
		// Set to four so that the round played next is the fifth.
		Stats.instance.gamesPlayed = 4;
		run.PlayRound().Tap("Button_Leaderboards_Google_Play").Run("wait 1").Tap("Button_Leaderboards_Google_Play_Achievements");
		string shown = run.output.ToString();
		Assert.Contains("ACHIEVEMENT_ID_GOOD_START unlocked", shown);
		// Fails if the gold achievement's id shows up anywhere in the output.
		Assert.DoesNotContain("ACHIEVEMENT_ID_GOLD_START", shown);
	}

	[Fact]
	public void StatsDialogCountsThePlayedGame()
	{
		string screen = new HostRun().Run("wait 3").PlayRound().Tap("Button_Stats").Run("wait 1").Screen();
		// The count label must be on the line right after the caption's; the caption's printed
		// position in parentheses is skipped, and either line ending is accepted.
		Assert.Matches("label \"Games played\" \\([^)]*\\)\r?\nlabel \"1\" ", screen);
	}

	[Fact]
	public void ShareHandsOnTheScoreAndTheScreenshot()
	{
		HostRun run = new HostRun().Run("wait 3").PlayRound();
		run.Tap("Share").Run("wait 3");
		// Group 1 is the shared text, in which the score must stand as a separate word, and group
		// 2 is the image path, which must name a file that exists.
		Match shared = Regex.Match(run.output.ToString(), "\\[Share\\] .*text \"([^\"]*)\", image (.*)");
		Assert.True(shared.Success);
		Assert.Contains(" " + Stats.instance.scoreLast + " ", shared.Groups[1].Value);
		Assert.True(File.Exists(shared.Groups[2].Value.Trim()));
	}

	[Fact]
	public void GooglePlayButtonOpensTheTrayOnlyWhenSignedIn()
	{
		string signedIn = new HostRun().Run("wait 3").Tap("Button_Leaderboards_Google_Play").Run("wait 1").Screen();
		Assert.Contains("button Button_Leaderboards_Google_Play_Leaderboards ", signedIn);
		Assert.Contains("button Button_Leaderboards_Google_Play_Achievements ", signedIn);

		// A signed-out start must not show the tray's buttons.
		string signedOut = new HostRun(signedOut: true).Run("wait 3").Tap("Button_Leaderboards_Google_Play").Run("wait 1").Screen();
		Assert.DoesNotContain("Button_Leaderboards_Google_Play_Leaderboards", signedOut);
	}
}
