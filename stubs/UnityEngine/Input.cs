// Stands in for Unity's Input, Touch, TouchPhase and KeyCode, fed by the host through Engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static List<Touch> touchList = new List<Touch>();
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		internal static void SetTouch(Vector2 position, TouchPhase phase)
		{
			Touch t = new Touch();
			t.phase = phase;
			t.position = position;
			touchList.Clear();
			touchList.Add(t);
		}

		// After a frame: a touch that began or moved stands still, one that ended is gone,
		// and pressed keys are released.
		internal static void EndFrame()
		{
			for (int i = touchList.Count - 1; i >= 0; i--)
			{
				Touch t = touchList[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { touchList.RemoveAt(i); continue; }
				t.phase = TouchPhase.Stationary;
				touchList[i] = t;
			}
			keysUp.Clear();
		}
	}
}
