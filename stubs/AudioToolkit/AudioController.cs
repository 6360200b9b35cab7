// Stands in for the Audio Toolkit's AudioController (and its AudioObject). Nothing is heard; it
// keeps which items are playing, the music's state (current item, paused, enabled) and each
// category's volume. Play hands back the item's AudioObject for the caller to tune.
using System.Collections.Generic;

public class AudioObject
{
	public string audioID;
	public float volume = 1;
	public float pitch = 1;
}

public class AudioController
{
	static readonly Dictionary<string, AudioObject> _playing = new Dictionary<string, AudioObject>();
	static readonly Dictionary<string, float> _categoryVolumes = new Dictionary<string, float>();
	static AudioObject _music;
	static bool _musicPaused;
	static bool _musicEnabled = true;

	public static AudioObject Play(string audioID, float volume = 1, float delay = 0)
	{
		AudioObject sound = new AudioObject { audioID = audioID, volume = volume };
		_playing[audioID] = sound;
		return sound;
	}

	public static void Stop(string audioID)
	{
		_playing.Remove(audioID);
	}

	public static void PlayMusic(string audioID, float volume = 1)
	{
		_music = new AudioObject { audioID = audioID, volume = volume };
		_musicPaused = false;
	}

	public static void StopMusic()
	{
		_music = null;
	}

	public static void PauseMusic()
	{
		_musicPaused = true;
	}

	public static void UnpauseMusic()
	{
		_musicPaused = false;
	}

	public static void EnableMusic(bool enabled)
	{
		_musicEnabled = enabled;
	}

	public static void SetCategoryVolume(string category, float volume)
	{
		_categoryVolumes[category] = volume;
	}
}
