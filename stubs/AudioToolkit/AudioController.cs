// Stands in for the Audio Toolkit's AudioController (and its AudioObject). Nothing is heard: Play
// hands back a new AudioObject for the caller to tune, and the other calls do nothing.
public class AudioObject
{
	public float pitch = 1;
}

public class AudioController
{
	public static AudioObject Play(string audioID, float volume, float delay)
	{
		return new AudioObject();
	}

	public static void Stop(string audioID) { }

	public static void PlayMusic(string audioID, float volume) { }

	public static void StopMusic() { }

	public static void PauseMusic() { }

	public static void UnpauseMusic() { }

	public static void EnableMusic(bool enabled) { }

	public static void SetCategoryVolume(string category, float volume) { }
}
