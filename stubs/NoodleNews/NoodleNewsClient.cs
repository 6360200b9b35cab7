// Stands in for the NoodleNews client (cross-promotion: push campaigns and full-screen creatives):
// each session started brings one creative, which stays pending until shown; shown creatives and
// push campaigns are printed.
using UnityEngine;

public static class NoodleNewsClient
{
	static string _platform;
	static int _sessions;
	static bool _creativePending;
	static int _pushCampaignShownInSession;

	public static void StartSession(string platform)
	{
		_platform = platform;
		_sessions++;
		_creativePending = true;
	}

	/// <summary>
	/// Shows the session's push campaign once per session.
	/// </summary>
	public static void ShowPushCampaign()
	{
		if (_sessions == 0 || _pushCampaignShownInSession == _sessions) return;
		_pushCampaignShownInSession = _sessions;
		Engine.output.WriteLine("[NoodleNews] push campaign (" + _platform + ", session " + _sessions + ")");
	}

	public static bool HasPendingCreative()
	{
		return _creativePending;
	}

	public static void ShowCreative()
	{
		if (!_creativePending) return;
		_creativePending = false;
		Engine.output.WriteLine("[NoodleNews] creative shown (" + _platform + ", session " + _sessions + ")");
	}
}
