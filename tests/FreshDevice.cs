using System;
using System.IO;
using UnityEngine;

/// <summary>
/// For tests of a class on its own: a phone with nothing saved (engine forgotten, device clock at
/// now, an empty data folder).
/// </summary>
public static class FreshDevice
{
	public static void Start()
	{
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	}
}
