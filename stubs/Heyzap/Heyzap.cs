// Stands in for the Heyzap ads SDK (HeyzapAds, HZBannerAd, HZInterstitialAd, HZIncentivizedAd):
// nothing is drawn; shown ads are printed. An incentivized ad is available after Fetch; shown, it
// reports "show", "incentivized_result_complete" and "hide" to the display listener on the
// following frames (never within Show), from a hidden GameObject the engine loop updates.
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static string publisherId { get; private set; }

		/// <summary>
		/// Starting the SDK fetches the first interstitial.
		/// </summary>
		public static void Start(string publisherId, int options)
		{
			HeyzapAds.publisherId = publisherId;
			HZInterstitialAd.available = true;
		}

		public static void ShowMediationTestSuite()
		{
			Engine.output.WriteLine("[Heyzap] mediation test suite (publisher " + publisherId + ")");
		}
	}

	public class HZBannerShowOptions
	{
		public const string POSITION_BOTTOM = "bottom";

		public string Position = POSITION_BOTTOM;
	}

	public class HZBannerAd
	{
		/// <summary>
		/// The position of the banner on screen, or null when none is shown.
		/// </summary>
		public static string shownAt { get; private set; }

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			shownAt = options.Position;
			Engine.output.WriteLine("[Heyzap] banner shown at " + shownAt);
		}

		public static void Hide()
		{
			if (shownAt != null) Engine.output.WriteLine("[Heyzap] banner hidden");
			shownAt = null;
		}
	}

	public class HZInterstitialAd
	{
		internal static bool available;

		public static bool IsAvailable()
		{
			return available;
		}

		/// <summary>
		/// Nothing keeps it on screen, so it closes at once and the next one is already fetched.
		/// </summary>
		public static void Show()
		{
			if (!available) return;
			Engine.output.WriteLine("[Heyzap] interstitial shown");
		}
	}

	public class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static bool _available;
		static AdDisplayListener _listener;

		public static void Fetch()
		{
			_available = true;
		}

		public static bool IsAvailable()
		{
			return _available;
		}

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}

		/// <summary>
		/// Plays the fetched video; its events reach the listener one a frame from the next frame on.
		/// </summary>
		public static void Show()
		{
			HeyzapUpdater updater = new GameObject("Heyzap").AddComponent<HeyzapUpdater>();
			if (!_available)
			{
				updater.events.Enqueue("failed");
				return;
			}
			_available = false;
			Engine.output.WriteLine("[Heyzap] incentivized video shown");
			updater.events.Enqueue("show");
			updater.events.Enqueue("incentivized_result_complete");
			updater.events.Enqueue("hide");
		}

		internal static void Report(string state)
		{
			if (_listener != null) _listener(state, "default");
		}
	}

	/// <summary>
	/// One per shown ad: reports its events, one a frame, then stops.
	/// </summary>
	public class HeyzapUpdater : MonoBehaviour
	{
		public readonly Queue<string> events = new Queue<string>();

		void Update()
		{
			if (events.Count > 0) HZIncentivizedAd.Report(events.Dequeue());
			if (events.Count == 0) enabled = false;
		}
	}
}
