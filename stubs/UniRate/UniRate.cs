// Stands in for the UniRate plug-in (asks the player to rate the app): when told of an event that
// may prompt, asks ShouldUniRatePromptForRating and prints the prompt only if allowed.
using UnityEngine;

public class UniRate
{
	public delegate bool ShouldUniRatePromptForRatingDelegate();

	public string messageTitle = "";
	public string message = "";
	public string rateButtonLabel = "";
	public string cancelButtonLabel = "";
	public string remindButtonLabel = "";

	/// <summary>
	/// Asked before prompting; the prompt is shown only when every handler agrees.
	/// </summary>
	public event ShouldUniRatePromptForRatingDelegate ShouldUniRatePromptForRating;

	/// <summary>
	/// Set when the player turns down the prompt; nothing in the stand-in answers it.
	/// </summary>
	public bool declinedThisVersion { get; set; }

	public static UniRate Instance { get; } = new UniRate();

	public void LogEvent(bool canPromptForRating)
	{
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
