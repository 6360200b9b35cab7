// Stands in for Unity's Application, PlayerPrefs, Resources, TextAsset, Texture and Texture2D:
// files under the host's data folder and Resources/ beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		private static string _persistentDataPath;

		// Set by the host's --data; ./userdata when not set.
		public static string persistentDataPath
		{
			get { return _persistentDataPath ?? Path.GetFullPath("userdata"); }
			set { _persistentDataPath = value == null ? null : Path.GetFullPath(value); }
		}

		// The stand-in device's frame rate until the game asks for another.
		public static int targetFrameRate = 60;

		public static void OpenURL(string url) { Engine.output.WriteLine("OpenURL: " + url); }

		// Nothing is drawn, so the shot is a blank (black) PNG of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			Directory.CreateDirectory(persistentDataPath);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Png.Blank(Screen.width, Screen.height));
		}
	}

	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store _store;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Read from the file on first use.
		private static Store store
		{
			get
			{
				if (_store == null)
					_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return _store;
			}
		}

		internal static void Forget() { _store = null; }

		public static bool HasKey(string key) { return store.ints.ContainsKey(key) || store.strings.ContainsKey(key); }

		public static void DeleteKey(string key) { store.ints.Remove(key); store.strings.Remove(key); }

		public static int GetInt(string key, int defaultValue = 0) { int v; return store.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return store.strings.TryGetValue(key, out v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { DeleteKey(key); store.ints[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); store.strings[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// Reads Resources/<path>.<any extension> beside the program as a TextAsset (the only
		// asset kind asked for); null when there is no such file.
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!type.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				TextAsset asset = new TextAsset();
				asset.text = File.ReadAllText(file);
				return asset;
			}
			return null;
		}

		// Loaded assets hold nothing but managed memory, which the collector frees.
		public static void UnloadAsset(Object asset) { }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// Takes the size from a PNG's IHDR chunk; false (size kept) for anything else.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || !Png.HasSignature(data) || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
				return false;
			width = Png.ReadInt(data, 16);
			height = Png.ReadInt(data, 20);
			return true;
		}
	}

	internal static class Png
	{
		private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static uint[] _crcTable;

		public static bool HasSignature(byte[] data)
		{
			for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
			return true;
		}

		public static int ReadInt(byte[] d, int at) { return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]; }

		// An all-black 8-bit RGB image.
		public static byte[] Blank(int width, int height)
		{
			MemoryStream png = new MemoryStream();
			png.Write(Signature, 0, 8);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, width);
			WriteInt(ihdr, 4, height);
			ihdr[8] = 8; // bit depth
			ihdr[9] = 2; // truecolour
			Chunk(png, "IHDR", ihdr);
			MemoryStream idat = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 3]; // filter byte 0, then zero pixels
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", idat.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteInt(byte[] d, int at, int v) { d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v; }

		private static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc(0xFFFFFFFF, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFF;
			byte[] tail = new byte[4];
			WriteInt(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		private static uint Crc(uint crc, byte[] d, int start, int count)
		{
			if (_crcTable == null)
			{
				_crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					_crcTable[n] = c;
				}
			}
			for (int i = start; i < start + count; i++) crc = _crcTable[(crc ^ d[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}
}
