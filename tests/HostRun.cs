using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Every test here drives the game through one process-wide engine, so none may run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game in the host with a fresh data folder and runs script lines against it.
/// </summary>
public class HostRun
{
	public readonly GameHost host;
	public readonly StringWriter output = new StringWriter();
	public readonly string dataDir;

	public HostRun(string dataDir = null, bool signedOut = false, int seed = 1, int screenHeight = 960)
	{
		this.dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		host = new GameHost(this.dataDir, screenHeight: screenHeight, seed: seed, signedOut: signedOut, output: output);
		host.Start();
	}

	public string Screen()
	{
		int start = output.GetStringBuilder().Length;
		host.Run("screen");
		return output.ToString().Substring(start);
	}

	// Taps the n-th button (by element name) or label (by text) that `screen` lists, at its printed position.
	public HostRun Tap(string name, int n = 0)
	{
		MatchCollection found = Regex.Matches(Screen(), "(?:button |label \")" + Regex.Escape(name) + "\"? \\(([-\\d.]+), ([-\\d.]+)\\)");
		Assert.True(found.Count > n, "not on screen: " + name);
		return Run("tap " + found[n].Groups[1].Value + " " + found[n].Groups[2].Value);
	}

	// From the title: a round whose finger holds the hose on until the fireman crashes.
	public HostRun PlayRound()
	{
		return Run("tap 0 -150", "wait 2", "hold 0 -150 30", "wait 6");
	}

	public HostRun Run(params string[] lines)
	{
		foreach (string line in lines)
			host.Run(line);
		return this;
	}
}
