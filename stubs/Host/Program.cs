// The host program: the Unity player's stand-in. Usage:
//   Host [--data DIR] [--screen WxH] [--seed N] [--signed-out] [script]
// Reads commands from the script file, or from standard input.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = "userdata", scriptPath = null;
		int width = 640, height = 960;
		int? seed = null;
		bool signedOut = false;
		try
		{
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
				case "--data": data = args[++i]; break;
				case "--seed": seed = int.Parse(args[++i]); break;
				case "--signed-out": signedOut = true; break;
				case "--screen":
					string[] wh = args[++i].Split('x');
					width = int.Parse(wh[0]);
					height = int.Parse(wh[1]);
					break;
				default:
					if (args[i].StartsWith("--") || scriptPath != null) throw new FormatException("unknown argument: " + args[i]);
					scriptPath = args[i];
					break;
				}
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			Console.Error.WriteLine("usage: Host [--data DIR] [--screen WxH] [--seed N] [--signed-out] [script]  (" + e.Message + ")");
			return 2;
		}

		GameHost host = new GameHost(data, width, height, seed, signedOut);
		host.Start();
		using (TextReader script = scriptPath != null ? new StreamReader(scriptPath) : Console.In)
		{
			try
			{
				host.RunScript(script);
			}
			catch (FormatException e)
			{
				Console.Error.WriteLine(e.Message);
				host.Quit();
				return 1;
			}
		}
		return 0;
	}
}
