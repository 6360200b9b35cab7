// Stands in for the UnbiasedTime plug-in (a clock the user can't cheat by changing the phone's
// time): here it reads the device clock of the engine stand-in, Engine.DeviceNow, which the host's
// `later` moves on.
using System;
using UnityEngine;

public class UnbiasedTime
{
	static UnbiasedTime _instance;

	public static UnbiasedTime Instance
	{
		get
		{
			if (_instance == null) _instance = new UnbiasedTime();
			return _instance;
		}
	}

	/// <summary>
	/// True between SessionStart and SessionEnd (the app in front).
	/// </summary>
	public bool sessionActive { get; private set; }

	public DateTime Now()
	{
		return Engine.DeviceNow;
	}

	public void SessionStart()
	{
		sessionActive = true;
	}

	public void SessionEnd()
	{
		sessionActive = false;
	}
}
