// Stands in for the UnbiasedTime plug-in (a clock the user can't cheat by changing the phone's
// time): here it reads the device clock of the engine stand-in, Engine.DeviceNow, which the host's
// `later` moves on.
using System;
using UnityEngine;

public class UnbiasedTime
{
	public static UnbiasedTime Instance { get; } = new UnbiasedTime();

	public DateTime Now()
	{
		return Engine.DeviceNow;
	}

	/// <summary>
	/// The plug-in watches the clock between these; the stand-in's clock can't be cheated, so
	/// there is nothing to watch.
	/// </summary>
	public void SessionStart() { }

	public void SessionEnd() { }
}
