// Stands in for the Audio Toolkit's AudioController (and its AudioObject): nothing is heard; it
// keeps which audio items are playing (with their volume, pitch and delay), the music's state
// (current item, paused, enabled) and each category's volume.
using System.Collections.Generic;
using UnityEngine;

public class AudioObject
{
	public string audioID;
	public float volume = 1;
	public float pitch = 1;
	/// <summary>
	/// Time.time at which it starts sounding (after its delay).
	/// </summary>
	public float startTime;
	public bool stopped;

	public bool IsPlaying()
	{
		return !stopped && Time.time >= startTime;
	}

	public void Stop()
	{
		stopped = true;
	}
}

public class AudioController
{
	static readonly Dictionary<string, AudioObject> _sounds = new Dictionary<string, AudioObject>();
	static readonly Dictionary<string, float> _categoryVolumes = new Dictionary<string, float>();
	static AudioObject _music;
	static bool _musicPaused;
	static bool _musicEnabled = true;

	/// <summary>
	/// Plays an item; only the latest play of each item is kept.
	/// </summary>
	public static AudioObject Play(string audioID, float volume = 1, float delay = 0)
	{
		AudioObject sound = new AudioObject { audioID = audioID, volume = volume, startTime = Time.time + delay };
		_sounds[audioID] = sound;
		return sound;
	}

	public static void Stop(string audioID)
	{
		AudioObject sound;
		if (_sounds.TryGetValue(audioID, out sound)) sound.Stop();
		if (_music != null && _music.audioID == audioID) _music.Stop();
	}

	public static bool IsPlaying(string audioID)
	{
		AudioObject sound;
		if (_sounds.TryGetValue(audioID, out sound) && sound.IsPlaying()) return true;
		return _music != null && _music.audioID == audioID && IsMusicPlaying();
	}

	/// <summary>
	/// Replaces the current music; with music disabled it is kept but silent until enabled.
	/// </summary>
	public static AudioObject PlayMusic(string audioID, float volume = 1, float delay = 0)
	{
		_music = new AudioObject { audioID = audioID, volume = volume, startTime = Time.time + delay };
		_musicPaused = false;
		return _music;
	}

	public static void StopMusic()
	{
		if (_music != null) _music.Stop();
	}

	public static void PauseMusic()
	{
		_musicPaused = true;
	}

	public static void UnpauseMusic()
	{
		_musicPaused = false;
	}

	public static AudioObject GetCurrentMusic()
	{
		return _music;
	}

	public static bool IsMusicPlaying()
	{
		return _music != null && _musicEnabled && !_musicPaused && _music.IsPlaying();
	}

	public static bool IsMusicPaused()
	{
		return _musicPaused;
	}

	public static void EnableMusic(bool enabled)
	{
		_musicEnabled = enabled;
	}

	public static bool IsMusicEnabled()
	{
		return _musicEnabled;
	}

	public static void SetCategoryVolume(string category, float volume)
	{
		_categoryVolumes[category] = volume;
	}

	/// <summary>
	/// 1 for a category never set.
	/// </summary>
	public static float GetCategoryVolume(string category)
	{
		float volume;
		return _categoryVolumes.TryGetValue(category, out volume) ? volume : 1;
	}
}
