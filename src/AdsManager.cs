/*
 * Gates Heyzap banner, interstitial and rewarded-video display behind play counts and cooldown
 * counters kept on Stats, and links UniRate's rating prompt to a local flag. Callers reach one
 * shared object through the lazily created instance property. OnEnable runs Init when no instance
 * exists yet and subscribes the rating callback, which OnDisable removes. Interstitials come from
 * a pending NoodleNews creative when there is one, and from Heyzap otherwise. Rewarded-video
 * results arrive later through a listener that updates Stats and raises IncentivizedAdSuccess or
 * IncentivizedAdFailed.
 */
using UnityEngine;
using Heyzap;
using System;

/// <summary>
/// Wraps Heyzap banners, interstitials and rewarded videos and UniRate prompts. Interstitials and
/// rewarded videos stay off until INTERSTITIALS_START_AFTER_GAME games have been played.
/// </summary>
public class AdsManager
{
	private const int 				INTERSTITIALS_START_AFTER_GAME		= 3;

	private static AdsManager		_instance;

	private FSprite					_testBanner;

	/// <summary>
	/// Tracks whether a banner is showing, so repeated calls to CreateBanner or DestroyBanner do
	/// nothing.
	/// </summary>
	public bool						bannersActive;

	public delegate void AdsManagerHandler();
	public event AdsManagerHandler	IncentivizedAdSuccess;
	public event AdsManagerHandler	IncentivizedAdFailed;

	private bool					_uniRatePromptAllowed;

	/// <summary>
	/// Time of the last fully watched rewarded video. It starts at DateTime's default, so the
	/// five-second cooldown does not block the first video.
	/// </summary>
	private DateTime				_lastIncentivizedAdTime;

	public AdsManager()
	{
	}
	
	/// <summary>
	/// Starts the NoodleNews session and Heyzap, then copies UniRate's labels from TextManager, so
	/// the prompt uses whatever language TextManager has loaded at this point.
	/// </summary>
	public void Init()
	{
		NoodleNewsClient.StartSession("google");
		NoodleNewsClient.ShowPushCampaign();

		// Initialize Heyzap SDK.
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

		// Setup multi-language prompts.
		UniRate.Instance.messageTitle = TextManager.GetInstance().GetText("RATE_TITLE");
		UniRate.Instance.message = TextManager.GetInstance().GetText("RATE_MESSAGE");
		UniRate.Instance.rateButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_RATE_SHORT");
		UniRate.Instance.cancelButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_CANCEL_SHORT");
		UniRate.Instance.remindButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_LATER_SHORT");
	}

	public void CreateBanner()
	{
		if (bannersActive)
		{
			return;
		}
		HZBannerShowOptions options = new HZBannerShowOptions();
		options.Position = HZBannerShowOptions.POSITION_BOTTOM;
		HZBannerAd.ShowWithOptions(options);
		bannersActive = true;
	}

	public void DestroyBanner()
	{
		if (!bannersActive)
		{
			return;
		}
		HZBannerAd.Hide();
		bannersActive = false;
	}
	
	/// <summary>
	/// Returns true only if an ad was shown. That needs at least three games played, the
	/// interstitial counter at or below zero, and a creative or Heyzap ad ready. Showing one resets
	/// the counter to 5 and sets skipNextSessionReset.
	/// </summary>
	public bool ShowInterstitial()
	{
		if (Stats.instance.gamesPlayed < INTERSTITIALS_START_AFTER_GAME)
		{
			return false;
		}
		bool success = false;
		if (Stats.instance.nextInterstitialAdCount <= 0)
		{
			if (HZInterstitialAd.IsAvailable() || NoodleNewsClient.HasPendingCreative())
			{
				if (NoodleNewsClient.HasPendingCreative())
				{
					NoodleNewsClient.ShowCreative();
				}
				else
				{
					HZInterstitialAd.Show();
				}
				Stats.instance.skipNextSessionReset = true;
				success = true;
				Stats.instance.nextInterstitialAdCount = 5;
			}
		}
		return success;
	}

	public void FetchIncentivizedAd()
	{
		HZIncentivizedAd.Fetch();
	}

	public bool IncentivizedAdAvailable()
	{
		if (Stats.instance.gamesPlayed < INTERSTITIALS_START_AFTER_GAME)
		{
			return false;
		}
		if (Stats.instance.nextIncentivizedAdCount <= 0)
		{
			// Within five seconds of the last completed reward, for example three seconds after
			// it, the counter is set to 1 and false is returned.
			if ((DateTime.Now - _lastIncentivizedAdTime).TotalSeconds < 5)
			{
				Stats.instance.nextIncentivizedAdCount = 1;
				Debug.Log("Wait longer!");
				return false;
			}
			if (HZIncentivizedAd.IsAvailable())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A true result means Show was requested, not that the reward was earned; the outcome arrives
	/// later through the listener registered below.
	/// </summary>
	public bool ShowIncentivizedAd()
	{
		if (Stats.instance.gamesPlayed < INTERSTITIALS_START_AFTER_GAME)
		{
			return false;
		}
		bool success = false;
		if (Stats.instance.nextIncentivizedAdCount <= 0)
		{
			if (HZIncentivizedAd.IsAvailable())
			{
				Stats.instance.skipNextSessionReset = true;
				HZIncentivizedAd.Show();
				success = true;
				HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
				{
					if (adState.Equals("show"))
					{
						// Ad was shown.
					}
					if (adState.Equals("hide"))
					{
						// Ad was hidden by the user.
					}
					if (adState.Equals("click"))
					{
						// Add was clicked by the user.
					}
					if (adState.Equals("failed"))
					{
						if( IncentivizedAdFailed != null ) 
						{ 
							IncentivizedAdFailed(); 
						}
					}
					if (adState.Equals("available"))
					{
						// The ad is available to show.
					}
					if (adState.Equals("fetch_failed"))
					{
						// The fetch operation failed.
					}
					// A full view resets both counters, counts the watch, saves Stats and starts
					// the five-second cooldown before notifying subscribers.
					if (adState.Equals("incentivized_result_complete"))
					{
						// The user has watched the entire video and should be given a reward.
						Stats.instance.nextIncentivizedAdCount = 4;
						Stats.instance.nextInterstitialAdCount = 5;
						Stats.instance.incenticizedAdsWatched++;
						Stats.instance.Save();

						_lastIncentivizedAdTime = DateTime.Now;

						if (IncentivizedAdSuccess != null)
						{
							IncentivizedAdSuccess();
						}
					}
					if (adState.Equals("incentivized_result_incomplete"))
					{
						if( IncentivizedAdFailed != null )
						{
							IncentivizedAdFailed();
						}
						// The user did not view the complete video and should not be rewarded.
					}
				};
				HZIncentivizedAd.SetDisplayListener(listener);
			}
		}
		return success;
	}

	private bool ShouldUniRatePromptForRating()
	{
		return _uniRatePromptAllowed;
	}

	public bool uniRatePromptAllowed
	{
		set { _uniRatePromptAllowed = value; }
		get { return _uniRatePromptAllowed; }
	}

	public bool UserDeclinedToRate()
	{
		return UniRate.Instance.declinedThisVersion;
	}

	public void LogUniRateEvent()
	{
		UniRate.Instance.LogEvent(true);
	}
	
	/// <summary>
	/// Methods below are used internally by FiredUpMain, do not use these.
	/// </summary>
	public void OnEnable()
	{
		// The instance property creates the shared object before Init runs on it.
		if (_instance == null)
		{
			instance.Init();
		}
		UniRate.Instance.ShouldUniRatePromptForRating += ShouldUniRatePromptForRating;
	}

	public void OnDisable()
	{
		UniRate.Instance.ShouldUniRatePromptForRating -= ShouldUniRatePromptForRating;
	}

	public static AdsManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AdsManager();
			}
			return _instance;
		}
	}
}
