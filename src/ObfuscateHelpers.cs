using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Keeps saved data from being read or edited by hand: Encode scrambles the UTF-8 bytes and writes
/// them as Base64, Decode undoes it, and CreateCheck hashes the encoded text so an edit shows.
/// </summary>
public static class ObfuscateHelpers
{
	private const string _salt = "saved-data";

	public static string Encode(string text)
	{
		return Convert.ToBase64String(Scramble(Encoding.UTF8.GetBytes(text)));
	}

	public static string Decode(string encoded)
	{
		return Encoding.UTF8.GetString(Scramble(Convert.FromBase64String(encoded)));
	}

	/// <summary>
	/// SHA-256 of the salted text, as hex.
	/// </summary>
	public static string CreateCheck(string encoded)
	{
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(_salt + encoded)));
	}

	/// <summary>
	/// XOR with the salt's bytes; applying it twice gives the bytes back.
	/// </summary>
	private static byte[] Scramble(byte[] bytes)
	{
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] ^= (byte)_salt[i % _salt.Length];
		}

		return bytes;
	}
}
