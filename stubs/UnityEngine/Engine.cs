// Stands in for Unity's object model and player loop: Object, GameObject, Component, Behaviour,
// MonoBehaviour (messages found by reflection), Time and Debug. Engine is the host-facing side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
	}

	// The name is accepted and unused: nothing lists the scene.
	public sealed class GameObject : Object
	{
		public GameObject(string name) { }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Engine.behaviours.Add(mb);
				mb.Send("Awake");
				if (mb.enabled) mb.Send("OnEnable");
			}
			return c;
		}
	}

	public class Component : Object
	{
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null) mb.Send(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		private static Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();
		internal bool started;

		// Finds a Unity message (any visibility, declared on this class or a base below
		// MonoBehaviour) taking no argument or one bool, and calls it.
		internal void Send(string message, params object[] args)
		{
			MethodInfo method;
			Type type = GetType();
			string key = type.FullName + "." + message;
			if (!_messages.TryGetValue(key, out method))
			{
				Type[] sig = args.Length == 0 ? Type.EmptyTypes : new Type[] { typeof(bool) };
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, sig, null);
				_messages[key] = method;
			}
			if (method == null) return;
			try
			{
				method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		// The host's frames are all the same length, so there is nothing to smooth.
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeSinceLevelLoad { get { return time; } }
		internal static int frameCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.output.WriteLine(message); }
	}

	// The host-facing side of the stand-in: the player loop, application events, the device clock
	// and the input the host feeds.
	public static class Engine
	{
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static TextWriter _output;

		// Where Debug.Log and the stand-ins print; Console.Out unless the host gives another.
		public static TextWriter output { get { return _output ?? Console.Out; } set { _output = value; } }

		// The device clock: system time plus what the host's `later` added.
		public static TimeSpan deviceClockOffset;
		public static DateTime DeviceNow { get { return DateTime.Now + deviceClockOffset; } }

		// One frame: advances Time, calls Start on behaviours not started yet (also ones made by
		// another's Start), on the first frame then OnApplicationPause(false) and
		// OnApplicationFocus(true) as the app comes to the front, then Update on every enabled
		// behaviour in creation order, then clears one-frame input. Behaviours made during Update
		// start next frame.
		public static void RunFrame(float dt)
		{
			Time.frameCount++;
			Time.deltaTime = dt;
			Time.time += dt;

			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (!mb.started && mb.enabled)
				{
					mb.started = true;
					mb.Send("Start");
				}
			}
			if (Time.frameCount == 1)
			{
				SendPause(false);
				SendFocus(true);
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.enabled) mb.Send("Update");

			Input.EndFrame();
		}

		public static void SendPause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) mb.Send("OnApplicationPause", paused);
		}

		public static void SendFocus(bool focused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) mb.Send("OnApplicationFocus", focused);
		}

		// Touches in pixels (origin bottom-left, y up); one finger.
		public static void SetTouch(Vector2 pixelPosition, TouchPhase phase) { Input.SetTouch(pixelPosition, phase); }

		// The key is seen by Input.GetKeyUp during the next frame only.
		public static void PressKey(KeyCode key) { Input.keysUp.Add(key); }

		// For tests: forgets every behaviour, time, input, the device clock and the PlayerPrefs cache.
		public static void Reset()
		{
			behaviours.Clear();
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.touchList.Clear();
			Input.keysUp.Clear();
			deviceClockOffset = TimeSpan.Zero;
			PlayerPrefs.Forget();
		}
	}
}
