using UnityEngine;
using System;

/// <summary>
/// This page is responsable for loading all resources that the rest of the pages depend on.
/// </summary>
public class LoadingPage : Page
{
	private const string	_key_first_version_played	= "First_version_played";
	private const string	_key_last_version_played	= "Last_version_played";

	private float			_time;
	private bool			_loaded;

	public LoadingPage()
		: base(PageTypes.LoadingPage)
	{
		FSprite background = new FSprite(Futile.whiteElement);
			background.color = Color.black;
			background.width = Futile.screen.width;
			background.height = Futile.screen.height;
		AddChild(background);

		FSpacer spacer = new FSpacer(FSpacerType.Horizontal, false);
			spacer.spacing = Defines.GUI_SPACING * 4;
			spacer.UpdatePositions();
		AddChild(spacer);
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	private void LoadResources()
	{
		// Load localized text.
		TextManager.GetInstance();
		// With no saved language, LoadLanguage is skipped and TextManager keeps whatever its
		// constructor chose.
		if (!Settings.instance.language.Equals(String.Empty))
		{
			TextManager.GetInstance().LoadLanguage(Settings.instance.language);
		}

		// Load game assets.
		Futile.atlasManager.LoadAtlas("Atlases/Game");
		FTextParams font_params = new FTextParams();
		Futile.atlasManager.LoadFont("Font", "Font", "Atlases/Font", 0, 0, font_params);
		Futile.atlasManager.LoadFont("Font_Big", "Font_Big", "Atlases/Font_Big", 0, 0, font_params);

		// Load persistent data.
		Stats.instance.Load();
		SurvivorData.instance.Load();
		LocalAchievements.instance.Load();

		// Initialize score and achievement manager.
		ScoresAndAchievementsManager.instance.Start();

		// Intialize sound player.
		SoundPlayer.instance.Init();
		SoundPlayer.instance.SetSoundVolume(Defines.SOUND_VOLUME);
		SoundPlayer.instance.SetMusicVolume(Defines.MUSIC_VOLUME);
		SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? Defines.SOUND_VOLUME : 0);
		AudioController.EnableMusic(Settings.instance.musicOn);

		// Delete persistent data that does not persist version to version.
		int last_version_played = 0;
		if (PlayerPrefs.HasKey(_key_last_version_played))
		{
			last_version_played = PlayerPrefs.GetInt(_key_last_version_played);
		}
		// A missing key reads as version 0, so a fresh install also takes the reset path. Any save
		// whose stored version is below DELETE_BEFORE_VERSION is wiped before the current version
		// is written.
		if (last_version_played < Defines.DELETE_BEFORE_VERSION)
		{
			Debug.Log("Data was saved with an older version, starting with a clean slate.");
			Stats.instance.Reset();
			Settings.instance.Reset();
			SurvivorData.instance.Reset();
			FreeGiftManager.instance.Reset();
		}
		// Written after the version check on purpose; writing it first would make the comparison
		// always see the current version and never reset.
		PlayerPrefs.SetInt(_key_last_version_played, Defines.VERSION);
		// First-version key is set once and never overwritten, so it keeps the version of the very
		// first launch.
		if (!PlayerPrefs.HasKey(_key_first_version_played))
		{
			PlayerPrefs.SetInt(_key_first_version_played, Defines.VERSION);
		}
		PlayerPrefs.Save();

		_loaded = true;
	}

	/// <summary>
	/// Loading runs only on the first update; every update then re-adds the message bar to the
	/// stage transition and requests the game page, so this page never stays on screen past one
	/// frame of work.
	/// </summary>
	public override void HandleUpdate()
	{
		if (!_loaded)
		{
			LoadResources();
		}

		// Add message bar to stage transition so that it is always on top for consistency.
		FiredUpMain.stageTransition.AddChild(MessageBar.instance);

		FiredUpMain.instance.GoToPage(PageTypes.GamePage);
	}
}
