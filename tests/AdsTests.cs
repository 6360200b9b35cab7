using System.Reflection;
using Xunit;

public class AdsTests
{
	// Through the game-over screen's watch-video button; the stand-in reports the video's events on
	// later frames.
	[Fact]
	public void CompletedRewardedVideoRaisesSuccessAndPutsTheCountersBack()
	{
		// Every page built so far listens to the process-wide AdsManager: start from a new one.
		typeof(AdsManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		HostRun run = new HostRun().Run("wait 3");
		Stats.instance.gamesPlayed = 3;
		Stats.instance.nextIncentivizedAdCount = 1;
		Stats.instance.nextInterstitialAdCount = 2;
		int successes = 0;
		AdsManager.instance.IncentivizedAdSuccess += () => successes++;

		run.Run("tap 0 -100", "wait 3", "hold 0 -100 15", "wait 10");
		Assert.Equal(0, Stats.instance.nextIncentivizedAdCount);
		run.Tap("Button_Green");
		Assert.Equal(0, successes);
		run.Run("wait 1");

		Assert.Equal(1, successes);
		Assert.Equal(4, Stats.instance.nextIncentivizedAdCount);
		Assert.Equal(5, Stats.instance.nextInterstitialAdCount);
	}

	[Fact]
	public void NoInterstitialBeforeTheThirdGame()
	{
		new HostRun().Run("wait 3");
		Stats.instance.gamesPlayed = 2;
		Stats.instance.nextInterstitialAdCount = 0;
		Assert.False(AdsManager.instance.ShowInterstitial());

		Stats.instance.gamesPlayed = 3;
		Assert.True(AdsManager.instance.ShowInterstitial());
		Assert.Equal(5, Stats.instance.nextInterstitialAdCount);
	}
}
