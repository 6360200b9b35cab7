using System;
using System.IO;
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

	public HostRun(string dataDir = null, bool signedOut = false, int seed = 1)
	{
		this.dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "firedup-tests-" + Guid.NewGuid().ToString("N"));
		host = new GameHost(this.dataDir, seed: seed, signedOut: signedOut, output: output);
		host.Start();
	}

	public string Screen()
	{
		int start = output.GetStringBuilder().Length;
		host.Run("screen");
		return output.ToString().Substring(start);
	}

	public HostRun Run(params string[] lines)
	{
		foreach (string line in lines)
			host.Run(line);
		return this;
	}
}
