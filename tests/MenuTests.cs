using Xunit;

public class MenuTests
{
	[Fact]
	public void SettingsButtonOpensTheDialogWithoutStartingARound()
	{
		string screen = new HostRun().Run("wait 3").Tap("Button_Settings").Run("wait 1").Screen();
		Assert.Contains("label \"Settings\"", screen);
		Assert.Contains("label \"Tap to play\"", screen);
		Assert.Contains("sprite Logo ", screen);
	}

	// The touch a button doesn't take goes on to the page, which starts a round.
	[Fact]
	public void TapBesideTheButtonsStartsARound()
	{
		string screen = new HostRun().Run("wait 3", "tap 0 -100", "wait 1").Screen();
		Assert.DoesNotContain("label \"Tap to play\"", screen);
		Assert.DoesNotContain("sprite Logo ", screen);
	}

	[Fact]
	public void SettingsTogglesAreSaved()
	{
		HostRun run = new HostRun().Run("wait 3").Tap("Button_Settings").Run("wait 1");
		run.Tap("Checkbox_On", 0).Tap("Checkbox_On", 0).Tap("Button_Next").Run("wait 1");
		Assert.Contains("label \"Low\"", run.Screen());
		run.Run("quit");

		// A new start on the same data, before the game's own Start runs.
		new HostRun(run.dataDir);
		Settings.instance.Load();
		Assert.False(Settings.instance.soundFxOn);
		Assert.False(Settings.instance.musicOn);
		Assert.Equal(QualityLevel.Low, Settings.instance.qualityLevel);
	}

	// A save from before DELETE_BEFORE_VERSION is wiped at the next start, on disk at once: that
	// start ends with no pause (the phone is switched off).
	[Fact]
	public void SettingsFromAnOlderVersionAreResetForGood()
	{
		HostRun run = new HostRun().Run("wait 3").Tap("Button_Settings").Run("wait 1").Tap("Checkbox_On", 0);
		UnityEngine.PlayerPrefs.SetInt("Last_version_played", Defines.DELETE_BEFORE_VERSION - 1);
		run.Run("quit");
		new HostRun(run.dataDir).Run("wait 3");

		new HostRun(run.dataDir);
		Settings.instance.Load();
		Assert.True(Settings.instance.soundFxOn);
	}

	// On a screen tall enough for the whole list there is no scroller; the dialog still shares and
	// closes on the back key.
	[Fact]
	public void SurvivorListThatFitsTheScreenSharesAndClosesOnBack()
	{
		HostRun run = new HostRun(screenHeight: 9000).Run("wait 3").Tap("Button_Survivors").Run("wait 1");
		run.Tap("Border").Run("wait 5");
		Assert.Contains("[Share] ", run.output.ToString());
		Assert.DoesNotContain("sprite Rays ", run.Screen());

		run.Run("key escape", "wait 1");
		Assert.DoesNotContain("Survivors unlocked", run.Screen());
	}

	[Fact]
	public void BuyingWithTooFewCoinsChangesNothing()
	{
		HostRun run = new HostRun().Run("wait 3");
		Stats.instance.coinsBalance = 99;
		int unlocked = SurvivorData.instance.CountUnlockedSurvivors();
		run.Tap("Button_Survivors").Run("wait 1").Tap("Button_Buy").Run("wait 1");

		Assert.Contains("A survivor costs 100 coins", run.Screen());
		Assert.Equal(99, Stats.instance.coinsBalance);
		Assert.Equal(unlocked, SurvivorData.instance.CountUnlockedSurvivors());
	}

	[Fact]
	public void BuyingWithEnoughCoinsUnlocksTheSurvivor()
	{
		HostRun run = new HostRun().Run("wait 3");
		Stats.instance.coinsBalance = 150;
		int unlocked = SurvivorData.instance.CountUnlockedSurvivors();
		run.Tap("Button_Survivors").Run("wait 1").Tap("Button_Buy").Run("wait 1");

		Assert.Equal(50, Stats.instance.coinsBalance);
		Assert.Equal(unlocked + 1, SurvivorData.instance.CountUnlockedSurvivors());
	}
}
