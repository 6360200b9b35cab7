// Stands in for the Unity player on the phone: makes the scene (Futile, FiredUpMain), runs frames of
// 1/60 s through the engine stand-in and turns script commands into touches, keys and app events.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class GameHost
{
	public const float FrameTime = 1f / 60f;

	private readonly string _dataDir;
	private readonly int _screenWidth, _screenHeight;
	private readonly int? _seed;
	private readonly bool _signedOut;
	private readonly TextWriter _output;
	private bool _paused;

	public bool hasQuit { get; private set; }

	public GameHost(string dataDir = "userdata", int screenWidth = 640, int screenHeight = 960, int? seed = null, bool signedOut = false, TextWriter output = null)
	{
		_dataDir = dataDir;
		_screenWidth = screenWidth;
		_screenHeight = screenHeight;
		_seed = seed;
		_signedOut = signedOut;
		_output = output ?? Console.Out;
	}

	public void Start()
	{
		Engine.Reset();
		Engine.output = _output;
		Application.persistentDataPath = _dataDir;
		Screen.width = _screenWidth;
		Screen.height = _screenHeight;
		if (_seed.HasValue) UnityEngine.Random.InitState(_seed.Value);
		GooglePlayGames.PlayGamesPlatform.refuseSignIn = _signedOut;

		new GameObject("Futile").AddComponent<Futile>();
		new GameObject("Main").AddComponent<FiredUpMain>();
	}

	// Runs one script line; throws FormatException for a line it can't read.
	public void Run(string line)
	{
		int hash = line.IndexOf('#');
		if (hash >= 0) line = line.Substring(0, hash);
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || hasQuit) return;

		switch (words[0] + "/" + (words.Length - 1))
		{
		case "wait/1": Wait(Number(words[1])); break;
		case "down/2": Touch(Point(words[1], words[2]), TouchPhase.Began); break;
		case "move/2": Touch(Point(words[1], words[2]), TouchPhase.Moved); break;
		case "up/0": if (Input.touchCount > 0) Touch(Input.GetTouch(0).position, TouchPhase.Ended); break;
		case "tap/2": Run("down " + words[1] + " " + words[2]); Run("up"); break;
		case "hold/3": Run("down " + words[1] + " " + words[2]); Wait(Number(words[3])); Run("up"); break;
		case "key/1":
			if (words[1] != "escape") throw new FormatException("unknown key: " + words[1]);
			Engine.PressKey(KeyCode.Escape);
			Frame();
			break;
		case "pause/0": Pause(); break;
		case "resume/0": Resume(); break;
		case "later/1":
			Pause();
			Engine.deviceClockOffset += TimeSpan.FromHours(Number(words[1]));
			Resume();
			break;
		case "screen/0": _output.WriteLine(Futile.instance.DescribeScreen().TrimEnd('\n')); break;
		case "quit/0": Quit(); break;
		default: throw new FormatException("unknown command: " + line.Trim());
		}
	}

	// Runs every line, then quits if the script didn't.
	public void RunScript(TextReader script)
	{
		string line;
		while (!hasQuit && (line = script.ReadLine()) != null) Run(line);
		Quit();
	}

	public void Wait(float seconds)
	{
		for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Frame();
	}

	public void Quit()
	{
		if (hasQuit) return;
		Pause();
		PlayerPrefs.Save();
		hasQuit = true;
	}

	// A paused app gets no frames.
	private void Frame()
	{
		if (!_paused) Engine.RunFrame(FrameTime);
	}

	private void Pause()
	{
		if (_paused) return;
		_paused = true;
		Engine.SendPause(true);
		Engine.SendFocus(false);
	}

	private void Resume()
	{
		if (!_paused) return;
		_paused = false;
		Engine.SendPause(false);
		Engine.SendFocus(true);
	}

	private void Touch(Vector2 pixels, TouchPhase phase)
	{
		Engine.SetTouch(pixels, phase);
		Frame();
	}

	// Futile points (origin at the screen centre, y up) to pixels (origin bottom-left).
	private static Vector2 Point(string x, string y)
	{
		return new Vector2(Number(x), Number(y)) * Futile.displayScale + new Vector2(Screen.width / 2f, Screen.height / 2f);
	}

	private static float Number(string s)
	{
		return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
