// Stands in for the UniRate plug-in (asks the player to rate the app): counts the events it is
// told of, and when an event may prompt, asks ShouldUniRatePromptForRating and prints the prompt
// only if allowed.
using UnityEngine;

public class UniRate
{
	public delegate bool ShouldUniRatePromptForRatingDelegate();

	static UniRate _instance;

	public string messageTitle = "";
	public string message = "";
	public string rateButtonLabel = "";
	public string cancelButtonLabel = "";
	public string remindButtonLabel = "";

	/// <summary>
	/// Asked before prompting; the prompt is shown only when every handler agrees.
	/// </summary>
	public event ShouldUniRatePromptForRatingDelegate ShouldUniRatePromptForRating;

	public int eventCount { get; private set; }

	/// <summary>
	/// Set when the player turns down the prompt; nothing in the stand-in answers it.
	/// </summary>
	public bool declinedThisVersion { get; set; }

	public static UniRate Instance
	{
		get
		{
			if (_instance == null) _instance = new UniRate();
			return _instance;
		}
	}

	public void LogEvent(bool canPromptForRating)
	{
		eventCount++;
		if (!canPromptForRating || declinedThisVersion) return;
		if (ShouldUniRatePromptForRating != null)
		{
			foreach (ShouldUniRatePromptForRatingDelegate handler in ShouldUniRatePromptForRating.GetInvocationList())
			{
				if (!handler()) return;
			}
		}
		Engine.output.WriteLine("[UniRate] " + messageTitle + ": " + message + " [" + rateButtonLabel + "] [" + remindButtonLabel + "] [" + cancelButtonLabel + "]");
	}
}
