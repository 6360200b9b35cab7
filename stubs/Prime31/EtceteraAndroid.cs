// Stands in for Prime31's Etcetera Android plug-in (the native share sheet): prints what would be
// shared.
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroid
	{
		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage)
		{
			Engine.output.WriteLine("[Share] " + chooserText + ": subject \"" + subject + "\", text \"" + text + "\", image " + (fullPathToImage ?? "(none)"));
		}
	}
}
