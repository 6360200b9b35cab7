/*
 * Builds and runs a modal settings dialog: the constructor stacks checkboxes for sound effects and
 * music, a two-state graphics quality selector and a column of equal-width action buttons inside
 * one vertical spacer. It then sizes a background to that spacer and pins a close button and the
 * title in the header. Button handlers are attached when the dialog joins the stage and detached
 * when it leaves. All of them go through one release handler that compares the sender against the
 * stored fields. Each toggle writes the persisted Settings singleton, saves it, and calls a
 * matching Update method that redraws the control and applies the value to audio or quality.
 */
using UnityEngine;

public class DialogSettings : Dialog
{
	private DialogBackground _background;
	
	private FButtonScale _buttonClose;
	
	private FButton _buttonMusic;
	private FButton _buttonSoundFx;
	private FButton _buttonReminders;
	
	/// <summary>
	/// Widest sprite width among the big action buttons, used so every button in the column can be
	/// widened to the same size.
	/// </summary>
	private float _maxWidth;
	
	private FButtonScale _buttonLeaderboards;
	private FButtonScale _buttonAchievements;
	private FButtonScale _buttonRate;
	private FButtonScale _buttonLike;
	private FButtonScale _buttonReset;
	private FButtonScale _buttonHeyzap;
	private FButtonScale _buttonCredits;
	
	private FSpacer _qualitySpacer;
	private FButtonScale _buttonPrevQuality;
	private FLabel _labelQuality;
	private FButtonScale _buttonNextQuality;
	
	/// <summary>
	/// Gates creation of an extra test button; while false, _buttonHeyzap stays null and each use
	/// of it below is skipped by the flag or a null check.
	/// </summary>
	private bool showHeyzapButton = false;

	public DialogSettings()
		: base("DialogSettings")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		// Root vertical column; autoUpdate is off, so UpdatePositions is called explicitly once
		// all rows are added, before spacer.width and spacer.height are read to size the
		// background.
		FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
		spacer.spacing = Defines.GUI_SPACING;
		spacer.marginTop = 0f;
		spacer.marginBottom = Defines.GUI_SPACING * 4f;
		spacer.marginLeft = Defines.GUI_SPACING * 7;
		spacer.marginRight = Defines.GUI_SPACING * 7;
		spacer.autoUpdate = false;
		
		AddChild(spacer);

			FLabelShadow labelTitle = Effects.CreateHeader(TextManager.GetInstance().GetText("SETTINGS"));
			// The title is added as a static child and positioned by hand at the end of the
			// constructor, once the background header height is known.
			spacer.AddStaticChild(labelTitle);
		
			// Usable content width; with a 640-pixel screen and a spacing of 10 this is 640 - 80 =
			// 560, and the divider lines below take three quarters of it, 420.
			float width = Futile.screen.width - Defines.GUI_SPACING * 8;
			
			FSpacer spacerSoundFx = new FSpacer(FSpacerType.Horizontal, false);
			spacerSoundFx.spacing = Defines.GUI_SPACING * 2f;
			
				FLabel labelSoundFx = new FLabel("Font", TextManager.GetInstance().GetText("SOUND_FXS"));
				labelSoundFx.color = Defines.TEXT_COLOR;
				spacerSoundFx.AddChild(labelSoundFx);
				
				_buttonSoundFx = new FButton("Checkbox_On");
				_buttonSoundFx.sprite.color = Defines.TEXT_COLOR;
				spacerSoundFx.AddChild(_buttonSoundFx);
			
				// Called right after creation so the checkbox matches the saved setting and the
				// effects volume is applied when the dialog is built, since the sprite always
				// starts as Checkbox_On.
				UpdateSoundFxButton();
				
			spacerSoundFx.UpdatePositions();
			spacer.AddChild(spacerSoundFx);
			
			FSpacer spacerMusic = new FSpacer(FSpacerType.Horizontal, false);
			spacerMusic.spacing = Defines.GUI_SPACING * 2f;
			
				FLabel labelMusic = new FLabel("Font", TextManager.GetInstance().GetText("MUSIC"));
				labelMusic.color = Defines.TEXT_COLOR;
				spacerMusic.AddChild(labelMusic);
				
				_buttonMusic = new FButton("Checkbox_On");
				_buttonMusic.sprite.color = Defines.TEXT_COLOR;
				spacerMusic.AddChild(_buttonMusic);
				
				UpdateMusicButton();
			
			spacerMusic.UpdatePositions();
			spacer.AddChild(spacerMusic);
			
			// Invisible 1 by 3 sprite that only adds a small gap above the divider line.
			FSprite space1 = new FSprite("Blank");
			space1.width = 1f;
			space1.height = 3f;
			space1.alpha = 0f;
			spacer.AddChild(space1);
			
			FSprite lineTop = new FSprite("Blank");
			lineTop.width = width * 0.75f;
			lineTop.height = 2f;
			lineTop.alpha = 0.3f;
			spacer.AddChild(lineTop);
			
			FLabel labelQuality = new FLabel("Font", TextManager.GetInstance().GetText("GFX_QUALITY"));
			labelQuality.color = Defines.TEXT_COLOR;
			Effects.ScaleToFitWidth(labelQuality, width);
			spacer.AddChild(labelQuality);
			
			// Kept in a field because UpdateQuality changes the label text and has to re-run this
			// row's layout so the arrows stay around the new text width.
			_qualitySpacer = new FSpacer(FSpacerType.Horizontal, false);
			_qualitySpacer.spacing = Defines.GUI_SPACING;
			
			// Both arrows carry a blank caption and do the same thing in the handler, as there are
			// only two quality levels to switch between.
			_buttonPrevQuality = Effects.CreateBigButton("Button_Prev", " ");
			_qualitySpacer.AddChild(_buttonPrevQuality);
			
			_labelQuality = new FLabel("Font", "");
			_labelQuality.color = Defines.TEXT_COLOR;
			_qualitySpacer.AddChild(_labelQuality);
			
			_buttonNextQuality = Effects.CreateBigButton("Button_Next", " ");
			_qualitySpacer.AddChild(_buttonNextQuality);
			
			_qualitySpacer.UpdatePositions();
			spacer.AddChild(_qualitySpacer);

			// Must run after _labelQuality and _qualitySpacer exist, as it writes the label and
			// re-lays out the row.
			UpdateQuality();
			
			FSprite lineBottom = new FSprite("Blank");
			lineBottom.width = width * 0.75f;
			lineBottom.height = 2f;
			lineBottom.alpha = 0.3f;
			spacer.AddChild(lineBottom);
			
			FSpacer spacerButtons = new FSpacer(FSpacerType.Vertical, false);
			spacerButtons.marginTop = Defines.GUI_SPACING;
			spacerButtons.spacing = Defines.GUI_SPACING * 2f;
			spacer.AddChild(spacerButtons);
			
				_buttonLeaderboards = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("LEADERBOARDS"));
				spacerButtons.AddChild(_buttonLeaderboards);
				
				// Each button's width is folded into _maxWidth with Mathf.Max; for widths 300, 340
				// and 280 the result is 340.
				_maxWidth = _buttonLeaderboards.sprite.width;
				
				_buttonAchievements = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("ACHIEVEMENTS"));
				spacerButtons.AddChild(_buttonAchievements);
				
				_maxWidth = Mathf.Max(_maxWidth, _buttonAchievements.sprite.width);
				
				if (showHeyzapButton) 
				{
					_buttonHeyzap = Effects.CreateBigButton("Button_Red", "Heyzap");
					spacerButtons.AddChild(_buttonHeyzap);
					
					_maxWidth = Mathf.Max(_maxWidth, _buttonHeyzap.sprite.width);
				}

				_buttonCredits = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("CREDITS"));
				spacerButtons.AddChild(_buttonCredits);
				
				_maxWidth = Mathf.Max(_maxWidth, _buttonCredits.sprite.width);
					
				// Second pass widens every created button to the widest one so the column lines
				// up; it has to follow the last Max, or an earlier button would keep a narrower
				// width.
				_buttonLeaderboards.UpdateWidth(_maxWidth);
				_buttonAchievements.UpdateWidth(_maxWidth);
				
				if (_buttonLike != null)
				{
					_buttonLike.UpdateWidth(_maxWidth);
				}
				
				if (showHeyzapButton) 
				{
					_buttonHeyzap.UpdateWidth(_maxWidth);
				}
				
				_buttonCredits.UpdateWidth(_maxWidth);

			spacerButtons.UpdatePositions();
			
		spacer.UpdatePositions();
	
		// Created before the background so its sprite width can feed the minimum dialog width.
		_buttonClose = new FButtonScale("Button_Close", 10f);
		
		// The dialog must fit the title plus five close-button widths, or the content if wider,
		// capped at the usable width; a 250 title and a 40 button give 450, which beats a 380
		// spacer and stays under a 560 cap.
		float minWidth = Mathf.Max((labelTitle.textRect.width + (_buttonClose.sprite.width * 5)), spacer.width);
		if (minWidth > width)
		{
			minWidth = width;
		}

		// Adds two spacing units of padding per side; both sizes are truncated to int.
		_background = new DialogBackground((int)(minWidth + (Defines.GUI_SPACING * 4)), (int)spacer.height);
		AddChild(_background);
		// Sent to the back so the spacer's rows draw over it.
		_background.MoveToBack();
		FitToScreen(spacer.height);

		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		// Hit area grows by 3 beyond the sprite, making the small close icon easier to tap.
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3f);
		_buttonClose.data = "Close";
		// Top right corner: half the background width from centre minus 0.7 of the button width,
		// raised by 0.75 of the header height.
		_buttonClose.x = _background.width * 0.5f - _buttonClose.sprite.width * 0.7f;
		_buttonClose.y = _background.height * 0.5f - _buttonClose.sprite.height * 0.75f + _background.headerHeight * 0.75f;
		spacer.AddStaticChild(_buttonClose);
		
		// Title is squeezed horizontally to leave 2.5 close-button widths of room; with a 450
		// background and a 40 button the limit is 350, so a 420-wide title gets scaleX 350/420,
		// about 0.83.
		float maxTitleWidth = _background.width - _buttonClose.sprite.width * 2.5f;
		if (labelTitle.width > maxTitleWidth)
		{
			labelTitle.scaleX = maxTitleWidth / labelTitle.width;
		}

		// Shifts the content down so the rows start below the header rather than under it.
		spacer.y -= _background.headerHeight * 0.75f;
		
		labelTitle.y = _background.height * 0.5f + _background.headerHeight * 0.25f;
	}
	
	/// <summary>
	/// Subscriptions made here are undone in HandleRemovedFromStage, so a dialog off the stage gets
	/// no button events; buttons that may be null are guarded.
	/// </summary>
	public override void HandleAddedToStage()
	{
		_buttonMusic.SignalRelease += HandleButtonRelease;
		_buttonSoundFx.SignalRelease += HandleButtonRelease;
	
		if (_buttonReminders != null)
		{
			_buttonReminders.SignalRelease -= HandleButtonRelease;
		}
			
		if (_buttonHeyzap != null)
		{
			_buttonHeyzap.SignalRelease += HandleButtonRelease;
		}
			
		_buttonCredits.SignalRelease += HandleButtonRelease;
		
		_buttonLeaderboards.SignalRelease += HandleButtonRelease;
		_buttonAchievements.SignalRelease += HandleButtonRelease;
		
		if (_buttonRate != null)
		{
			_buttonRate.SignalRelease += HandleButtonRelease;
		}
		
		if (_buttonLike != null)
		{
			_buttonLike.SignalRelease += HandleButtonRelease;
		}

		if (_buttonReset != null)
		{
			_buttonReset.SignalRelease += HandleButtonRelease;
		}
		
		if (_buttonPrevQuality != null) _buttonPrevQuality.SignalRelease += HandleButtonRelease;
		if (_buttonNextQuality != null) _buttonNextQuality.SignalRelease += HandleButtonRelease;
		
		_buttonClose.SignalRelease += HandleButtonRelease;
		
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage()
	{
		_buttonMusic.SignalRelease -= HandleButtonRelease;
		_buttonSoundFx.SignalRelease -= HandleButtonRelease;
		
		if (_buttonHeyzap != null)
		{
			_buttonHeyzap.SignalRelease -= HandleButtonRelease;
		}
		
		_buttonCredits.SignalRelease -= HandleButtonRelease;
		
		_buttonLeaderboards.SignalRelease -= HandleButtonRelease;
		_buttonAchievements.SignalRelease -= HandleButtonRelease;
				
		if (_buttonRate != null)
		{
			_buttonRate.SignalRelease -= HandleButtonRelease;
		}
		
		if (_buttonLike != null)
		{
			_buttonLike.SignalRelease -= HandleButtonRelease;
		}
		
		if (_buttonReset != null)
		{
			_buttonReset.SignalRelease -= HandleButtonRelease;
		}
		
		if (_buttonPrevQuality != null) _buttonPrevQuality.SignalRelease -= HandleButtonRelease;
		if (_buttonNextQuality != null) _buttonNextQuality.SignalRelease -= HandleButtonRelease;
		
		_buttonClose.SignalRelease -= HandleButtonRelease;
		
		base.HandleRemovedFromStage();
	}
	
	private void OpenFacebookPage()
	{
	}

	/// <summary>
	/// Single dispatcher for all buttons; it compares the sender by reference against each field
	/// and runs only the first matching branch.
	/// </summary>
	private void HandleButtonRelease(FButton button)
	{
		if (button == _buttonReset)
		{
			Dialog dialog = new DialogYesNo(TextManager.GetInstance().GetText("RESET_HEADER"), TextManager.GetInstance().GetText("RESET_ARE_YOU_SURE"), TextManager.GetInstance().GetText("YES"), TextManager.GetInstance().GetText("NO"));
			dialog.Show(DialogAnimations.GrowShrinkAlpha);

			// Only a "Yes" answer wipes stats, settings and local achievements, after which both
			// checkboxes are redrawn and their audio state reapplied from the reset settings; the
			// confirmation is removed from its container either way.
			dialog.DialogClosed += delegate(Dialog closedDialog)
			{
				if (dialog.lastPressedButtonData.Equals("Yes"))
				{
					Stats.instance.Reset();
					Settings.instance.Reset();
					LocalAchievements.instance.Reset();
					
					UpdateMusicButton();
					UpdateSoundFxButton();
				}
				
				closedDialog.RemoveFromContainer();
			};
			
			// The confirmation is added as a child of this dialog rather than of the global stage.
			AddChild(dialog);
		}
		else if (button == _buttonRate)
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.zalmevel.firedup");
		}
		else if (button == _buttonLike)
		{
		}
		else if (button == _buttonHeyzap && _buttonHeyzap != null)
		{
			Heyzap.HeyzapAds.ShowMediationTestSuite();
		}
		else if (button == _buttonCredits)
		{			
			Dialog dialog = new DialogCredits();
			dialog.Show(DialogAnimations.GrowShrinkAlpha);
			
			dialog.DialogClosed += delegate(Dialog closedDialog)
			{
				closedDialog.RemoveFromContainer();
			};
			
			AddChild(dialog);
		}
		else if (button == _buttonLeaderboards)
		{
			ScoresAndAchievementsManager.instance.ShowLeaderboard(Leaderboards.Best_Score);
		}
		else if (button == _buttonAchievements)
		{
			// When the score service is connected its own achievements screen is shown; otherwise
			// the in-game DialogAchievements list is used.
			if (ScoresAndAchievementsManager.instance.connected)
			{
				ScoresAndAchievementsManager.instance.ShowAchievements();
			}
			else
			{
				Dialog dialog = new DialogAchievements();
				dialog.Show(DialogAnimations.GrowShrinkAlpha);
				
				dialog.DialogClosed += delegate(Dialog closedDialog)
				{
					closedDialog.RemoveFromContainer();
				};
				
				AddChild(dialog);
			}
		}
		else if (button == _buttonMusic)
		{
			// Each toggle flips the flag, saves at once so the choice persists, redraws the
			// checkbox and plays a click.
			Settings.instance.musicOn = !Settings.instance.musicOn;
			Settings.instance.Save();
			
			UpdateMusicButton();
			
			SoundPlayer.instance.PlaySound("Button");
		}
		else if (button == _buttonSoundFx)
		{
			Settings.instance.soundFxOn = !Settings.instance.soundFxOn;
			Settings.instance.Save();

			UpdateSoundFxButton();
			
			SoundPlayer.instance.PlaySound("Button");
		}
		else if (button == _buttonReminders)
		{
			Settings.instance.remindersOn = !Settings.instance.remindersOn;
			Settings.instance.Save();
			
			UpdateRemindersButton();
			
			SoundPlayer.instance.PlaySound("Button");
		}
		else if (button == _buttonClose)
		{
			Hide(DialogAnimations.GrowShrinkAlpha);
			
			// Records "Close" as the pressed data and unsubscribes the close button at once, so
			// further taps during the hide animation do nothing; the later removal in
			// HandleRemovedFromStage is then a no-op for that delegate.
			_lastPressedButtonData = button.data;
			
			if (_buttonClose != null)
			{
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
		else if (button == _buttonNextQuality || button == _buttonPrevQuality)
		{
			// Low becomes High with Unity quality index 2 and 60 frames per second; any other
			// value becomes Low with index 0 and 45. The true argument makes Unity apply expensive
			// changes such as anti-aliasing immediately.
			if (Settings.instance.qualityLevel == QualityLevel.Low)
			{
				Settings.instance.qualityLevel = QualityLevel.High;
				
				QualitySettings.SetQualityLevel(2, true);
				Application.targetFrameRate = 60;
			}
			else
			{
				Settings.instance.qualityLevel = QualityLevel.Low;
				
				QualitySettings.SetQualityLevel(0, true);
				Application.targetFrameRate = 45;
			}
			
			Settings.instance.Save();
			
			UpdateQuality();
		}
	}
	
	private void UpdateQuality()
	{
		// Only Low and High have labels; any other value leaves the previous text in place.
		switch (Settings.instance.qualityLevel)
		{
			case QualityLevel.Low:
				_labelQuality.text = TextManager.GetInstance().GetText("LOW");
				break;
			case QualityLevel.High:
				_labelQuality.text = TextManager.GetInstance().GetText("HIGH");
				break;
		}
		
		// Re-laid out because the new text can differ in width from the old.
		_qualitySpacer.UpdatePositions();
	}
	
	private void UpdateSoundFxButton()
	{
		if (Settings.instance.soundFxOn)
		{
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
		}
		else
		{
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
		}
		
		// The sound-effects channel volume is set to 1 or 0, so the checkbox and the audio stay in
		// step whenever this runs.
		SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? 1 : 0);
	}
	
	private void UpdateRemindersButton()
	{
		if (Settings.instance.remindersOn)
		{
			_buttonReminders.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
			// Turning reminders on asks for notification permission; turning them off clears
			// notifications through FreeGiftManager.
			FreeGiftManager.instance.AskForNotificationPermission();
		}
		else
		{
			_buttonReminders.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
			FreeGiftManager.instance.ClearNotifications();
		}
	}

	private void UpdateMusicButton()
	{
		if (Settings.instance.musicOn)
		{
			_buttonMusic.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
		}
		else
		{
            _buttonMusic.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
        }

        // Music is switched through AudioController each time as well, not only the sprite.
        AudioController.EnableMusic(Settings.instance.musicOn);
    }
}
