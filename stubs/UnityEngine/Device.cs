// Stands in for the phone as Unity shows it: Screen, SystemInfo, QualitySettings, Camera, Random,
// and AndroidJavaClass/AndroidJavaObject answering the one GL query the game makes.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		// Pixels; set by the host's --screen.
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
	}

	// A plain stand-in phone.
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in Phone"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0 (stand-in)"; } }
		public static int maxTextureSize { get { return 4096; } }
	}

	public static class QualitySettings
	{
		private static int _level = 2;

		public static int antiAliasing { get; set; }
		public static int GetQualityLevel() { return _level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = index; }
	}

	public sealed class Camera : Behaviour
	{
		public Color backgroundColor { get; set; }
	}

	public static class Random
	{
		private static System.Random _random = new System.Random();

		public static void InitState(int seed) { _random = new System.Random(seed); }

		public static float value { get { return (float)_random.NextDouble(); } }

		// Both ends included, as Unity's float Range.
		public static float Range(float min, float max) { return min + (float)(_random.NextDouble() * (max - min)); }

		// Max excluded, as Unity's int Range; min when max <= min.
		public static int Range(int min, int max) { return max > min ? _random.Next(min, max) : min; }
	}

	// A Java object on the stand-in device. The classes it knows: java.nio.IntBuffer (allocate, get,
	// put) and android.opengl.GLES20 (GL_MAX_TEXTURE_SIZE, glGetIntegerv), whose GPU is SystemInfo's.
	public class AndroidJavaObject : IDisposable
	{
		private const int GL_MAX_TEXTURE_SIZE = 0x0D33;

		protected readonly string className;
		private int[] _ints;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (className == "java.nio.IntBuffer" && args.Length == 1) _ints = new int[(int)args[0]];
		}

		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(false, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(true, methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Invoke(true, methodName, args); }

		public T GetStatic<T>(string fieldName)
		{
			if (className == "android.opengl.GLES20" && fieldName == "GL_MAX_TEXTURE_SIZE") return (T)(object)GL_MAX_TEXTURE_SIZE;
			throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
		}

		private object Invoke(bool isStatic, string method, object[] args)
		{
			switch ((isStatic ? "static " : "") + className + "." + method)
			{
			case "static java.nio.IntBuffer.allocate":
				return new AndroidJavaObject(className, args[0]);
			case "java.nio.IntBuffer.get":
				return _ints[(int)args[0]];
			case "java.nio.IntBuffer.put":
				_ints[(int)args[0]] = (int)args[1];
				return this;
			case "static android.opengl.GLES20.glGetIntegerv":
				if ((int)args[0] != GL_MAX_TEXTURE_SIZE) throw new Exception("GL_INVALID_ENUM: " + args[0]);
				((AndroidJavaObject)args[1]).Invoke(false, "put", new object[] { 0, SystemInfo.maxTextureSize });
				return null;
			}
			throw new Exception("java.lang.NoSuchMethodError: " + className + "." + method);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
