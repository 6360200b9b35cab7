/*
 * Calls to play, stop, pause or resume sound and music are passed to AudioController only after
 * Init has set the flag; before that they return without doing anything. Volume calls go through
 * at any time. The instance getter makes one shared object on first use.
 */
using UnityEngine;

/// <summary>
/// Plays sounds and music by audio id through AudioController. Nothing plays before Init.
/// </summary>
public class SoundPlayer {

	/// <summary>
	/// These are the category names that the sound and music volume setters pass to
	/// SetCategoryVolume.
	/// </summary>
	private const string _categorySounds = "Sound FXs";
	private const string _categoryMusic = "Music";
	static private SoundPlayer _instance;

	private bool _initialized;

	public SoundPlayer ()
	{
	}

	public void Init()
	{
		_initialized = true;
	}

	public void PlaySound(string name, float pitch = 1, float volume = 1)
	{
		Play(name, pitch, volume, 0);
	}

	public void PlaySoundDelayed(string name, float delay, float pitch = 1)
	{
		Play(name, pitch, 1, delay);
	}

	/// <summary>
	/// Both public play methods end here, and PlaySoundDelayed always plays at volume 1.
	/// </summary>
	private void Play(string name, float pitch, float volume, float delay)
	{
		if(!_initialized) {
			return;
		}
		AudioObject audioObject = AudioController.Play(name, volume, delay);
		// Pitch is set on the object returned by the play call, and a null result is skipped.
		if(audioObject != null) {
			audioObject.pitch = pitch;
		}
	}

	public void StopSound(string name)
	{
		if(_initialized) {
			AudioController.Stop(name);
		}
	}

	public void PlayMusic(string name, float volume)
	{
		if(_initialized) {
			AudioController.PlayMusic(name, volume);
		}
	}

	public void StopMusic()
	{
		if(_initialized) {
			AudioController.StopMusic();
		}
	}

	public void PauseMusic()
	{
		if(_initialized) {
			AudioController.PauseMusic();
		}
	}

	public void ResumeMusic()
	{
		if(_initialized) {
			AudioController.UnpauseMusic();
		}
	}

	public void SetSoundVolume(float volume)
	{
		SetVolume(_categorySounds, volume);
	}

	public void SetMusicVolume(float volume)
	{
		SetVolume(_categoryMusic, volume);
	}

	/// <summary>
	/// This call is not gated by Init, so volumes can be set before it.
	/// </summary>
	public void SetVolume(string category, float volume)
	{
		AudioController.SetCategoryVolume(category, volume);
	}

	static public SoundPlayer instance
	{
		get {
			if (_instance == null)
			{
				_instance = new SoundPlayer();
			}
			return _instance;
		}
	}
}
