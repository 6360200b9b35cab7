/*
 * Builds and animates a header panel that shows the logo, the score or best score, an optional
 * medal, a row of survivor sprites and one optional extra button, over a small and a big dialog
 * background. Show must come first: it calls UpdateScoreLabels, which creates both backgrounds on
 * its first call. Open, Close and Hide only set targets or states. The caller's per-frame Update
 * eases _openProgress between the small layout (0) and the big layout (1), and runs the Idle,
 * Disappearing and FreeGift state machine. GiveFreeGift and GiveVideoGift both read
 * _activeButtonExtra, so a button must be active before either is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Logo : FContainer
{
	public delegate void LogoHandler();
	public delegate void GameOverMenuEventHandler();
	/// <summary>
	/// Raised from Update when _openProgress reaches a destination of 1, so it fires after an Open
	/// finishes and never after a Close.
	/// </summary>
	public event LogoHandler Opened;
	public event GameOverMenuEventHandler FreeGiftPressed;
	public event GameOverMenuEventHandler WatchVideoPressed;
	public event GameOverMenuEventHandler UnlockPressed;

	/// <summary>
	/// Idle blinks the record label, Disappearing slides the panel out and recycles its children,
	/// FreeGift plays the gift animation, and Done does nothing until Show resets the state to
	/// Idle.
	/// </summary>
	public enum LogoStates
	{
		Idle,
		Disappearing,
		FreeGift,
		Done
	}
	
	private DialogBackground 	_baseSmall;
	private DialogBackground 	_baseBig;
	private FSprite 			_baseShadowTop;
	private FSprite 			_baseShadowBottom;
	private FSprite 			_logo;
	/// <summary>
	/// Filled by AddSurvivor, which stops at 25 entries; ShowSurvivors turns each id into a pooled
	/// Survivor sprite.
	/// </summary>
	private List<string>		_survivorIds = new List<string>();

	private ObjectPool<Survivor> _survivors = new ObjectPool<Survivor>(() => new Survivor(), 10);

	private LogoStates 			_state;
	/// <summary>
	/// Time-driven progress of the current state, set back to 0 each time the state changes.
	/// </summary>
	private float 				_progress;
	private FSpacer 			_spacer;
	private FSpacer 			_scoreSpacer;
	private FLabel 				_labelScore;
	private FLabel 				_labelRecord;
	/// <summary>
	/// The label's scale after it is fitted to the screen width; the blink pulse oscillates around
	/// this value.
	/// </summary>
	private float 				_labelRecordScale;
	private FSpacer 			_scoreStartupSpacer;
	private FLabel 				_labelStartupText;
	private FLabel 				_labelStartupScore;
	private FSprite				_bottomPadding;
	private bool				_blinkRecordText;
	private float				_recordTextBlinkProgress;
	private float				_blinkRecordTextDelay;
	private Medal				_medal;
	private float 				_openHeight;
	private float 				_closeHeight;

	/// <summary>
	/// 0 shows the small background layout and 1 the big one; Update eases this toward
	/// _openProgressDest once _openProgressDelay has run out.
	/// </summary>
	private float 				_openProgress;
	private float 				_openProgressDest;
	private float 				_openProgressDelay;

	/// <summary>
	/// Counts down on every Update; survivors are only updated once it reaches zero or below.
	/// </summary>
	private float				_survivorDelay;

	private ButtonExtra			_buttonFreeGift;
	private ButtonExtra			_buttonGift;
	private ButtonExtra			_buttonNextFreeGift;
	private ButtonExtra			_buttonWatchVideo;
	private ButtonExtra			_buttonUnlock;
	private ButtonExtra			_buttonToGo;

	public ButtonExtra			_activeButtonExtra;
	/// <summary>
	/// The button position saved before the shake, so the jitter is always measured from this point
	/// and does not build up, and so the gift button can replace it at the same spot.
	/// </summary>
	private float 				_activeButtonExtraX;
	private float 				_activeButtonExtraY;

	/// <summary>
	/// An invisible button twice the screen size, added during the free gift to catch taps and
	/// removed when the gift completes.
	/// </summary>
	public FButton				_buttonClickEater;

	public Logo() : base()
	{
		// With autoUpdate off, the layout changes only on the explicit UpdatePositions call in
		// UpdateScoreLabels.
		_spacer = new FSpacer(FSpacerType.Vertical, false);
		_spacer.autoUpdate = false;

		// The shadows are static children, so the spacer does not lay them out; Update places them
		// at the background's top and bottom edges.
		_baseShadowTop = new FSprite("Logo_Base_Shadow");
		_baseShadowTop.anchorY = 0;
		_baseShadowTop.width = Futile.screen.width * 2;
		_baseShadowTop.height = 30;
		_spacer.AddStaticChild(_baseShadowTop);

		_baseShadowBottom = new FSprite("Logo_Base_Shadow");
		_baseShadowBottom.anchorY = 0;
		// Rotated 180 degrees, so the bottom shadow mirrors the top one and extends downward from
		// its anchor.
		_baseShadowBottom.rotation = 180;
		_baseShadowBottom.width = Futile.screen.width * 2;
		_baseShadowBottom.height = 30;
		_spacer.AddStaticChild(_baseShadowBottom);

		_logo = new FSprite("Logo");
		_logo.anchorY = 0.25f;
		_spacer.AddChild(_logo);

		_scoreSpacer = new FSpacer(FSpacerType.Vertical, false);
		_labelScore = new FLabel("Font_Big", "TEMP");
		_labelScore.color = Defines.TEXT_HIGHSCORE_COLOR;
		_scoreSpacer.AddChild(_labelScore);
		_labelRecord = new FLabel("Font", "TEMP");
		_labelRecord.color = Defines.TEXT_HIGHSCORE_COLOR;
		_scoreSpacer.AddChild(_labelRecord);
		_scoreSpacer.UpdatePositions();

		_scoreStartupSpacer = new FSpacer(FSpacerType.Vertical, false);
		_labelStartupText = new FLabel("Font", TextManager.GetInstance().GetText("BEST"));
		_labelStartupText.color = Defines.TEXT_HIGHSCORE_COLOR;
		_scoreStartupSpacer.AddChild(_labelStartupText);
		_labelStartupScore = new FLabel("Font_Big", Stats.instance.scoreRecord.ToString("#,##0"));
		_labelStartupScore.color = Defines.TEXT_HIGHSCORE_COLOR;
		_scoreStartupSpacer.AddChild(_labelStartupScore);
		_scoreStartupSpacer.UpdatePositions();

		// This invisible spacer child is added last, so it reserves 35 units below the scores;
		// that counts toward the spacer height from which the backgrounds are sized.
		_bottomPadding = new FSprite("Blank");
		_bottomPadding.width = 1;
		_bottomPadding.height = 35;
		_bottomPadding.alpha = 0;

		_buttonFreeGift = new ButtonExtra(GameOverExtraButtons.FreeGift);
		_buttonGift = new ButtonExtra(GameOverExtraButtons.Gift);
		_buttonNextFreeGift = new ButtonExtra(GameOverExtraButtons.NextFreeGift);
		_buttonWatchVideo = new ButtonExtra(GameOverExtraButtons.WatchVideo);
		_buttonUnlock = new ButtonExtra(GameOverExtraButtons.Unlock);
		_buttonToGo = new ButtonExtra(GameOverExtraButtons.ToGo);

		// Starts the local gift animation first and only then notifies listeners; the coins are
		// credited later, in Update.
		_buttonFreeGift.SignalRelease += delegate (FButton button) {
			GiveFreeGift();

			if (FreeGiftPressed != null) {
				FreeGiftPressed();
			}
		};
		// Pauses the music and attaches the resume handler to both ad success and ad failure, so
		// the music comes back whatever the outcome.
		_buttonWatchVideo.SignalRelease += delegate (FButton button) {
			SoundPlayer.instance.PauseMusic();
			AdsManager.instance.ShowIncentivizedAd();
			// Taken off first, so presses on later game-over screens don't add it again.
			AdsManager.instance.IncentivizedAdSuccess -= ResumeMusicAfterAd;
			AdsManager.instance.IncentivizedAdSuccess += ResumeMusicAfterAd;
			AdsManager.instance.IncentivizedAdFailed -= ResumeMusicAfterAd;
			AdsManager.instance.IncentivizedAdFailed += ResumeMusicAfterAd;

			if (WatchVideoPressed != null) {
				WatchVideoPressed();
			}
		};
		_buttonUnlock.SignalRelease += delegate (FButton button) {
			if (UnlockPressed != null) {
				UnlockPressed();
			}
		};

		AddChild(_spacer);
	}

	private void ResumeMusicAfterAd()
	{
		SoundPlayer.instance.ResumeMusic();
	}

	public void ResetSurvivors()
	{
		_survivorIds.Clear();
	}

	/// <summary>
	/// Ids beyond the 25th are silently dropped.
	/// </summary>
	public void AddSurvivor(Survivor survivor)
	{
		if (_survivorIds.Count < 25) {
			_survivorIds.Add(survivor.survivorId);
		}
	}

	public void Show(bool showGameResult, bool startOpen, GameOverExtraButtons extraButtonType)
	{
		// Must run before the alpha lines below, because on its first call it creates _baseSmall
		// and _baseBig.
		UpdateScoreLabels(showGameResult, startOpen);
		_state = LogoStates.Idle;
		_progress = 0;
		_baseSmall.alpha = 1;
		_baseBig.alpha = startOpen ? 1 : 0;
		_spacer.x = 0;
		_baseShadowTop.alpha = 1;
		_baseShadowBottom.alpha = 1;

		_activeButtonExtra = null;

		// A type with no case here, such as Gift, leaves no extra button active.
		switch (extraButtonType) {
			case GameOverExtraButtons.FreeGift: 
				_activeButtonExtra = _buttonFreeGift; 
				break;
			case GameOverExtraButtons.NextFreeGift: 
				_activeButtonExtra = _buttonNextFreeGift; 
				FreeGiftManager.instance.TimeDisplayed();
				break;
			case GameOverExtraButtons.WatchVideo: 
				_activeButtonExtra = _buttonWatchVideo; 
				break;
			case GameOverExtraButtons.Unlock: 
				_activeButtonExtra = _buttonUnlock; 
				break;
			case GameOverExtraButtons.ToGo: 
				_activeButtonExtra = _buttonToGo; 
				Stats.instance.lastToGoDisplayedAt = Stats.instance.coinsBalance;
				break;
		}

		if (_activeButtonExtra != null) {
			// Resets scaleY, because Disappearing and RemoveExtraButton may have shrunk it to 0;
			// Update then drives it from _openProgress.
			_activeButtonExtra.scaleY = 1;
			AddChild(_activeButtonExtra);
			_activeButtonExtra.x = 0;
			// Places the button below the spacer. For example, with spacer y 0 and height 200,
			// sprite height 60 and GUI_SPACING 4: 0 - 100 - 30 - 20 = -150.
			_activeButtonExtra.y = _spacer.y - _spacer.height * 0.5f - _activeButtonExtra.sprite.height * 0.5f - Defines.GUI_SPACING * 5;
		}
	}

	public void Hide()
	{
		// Snaps any pending open or close to its target, so the slide-out starts from a still
		// layout.
		_openProgress = _openProgressDest;
		_state = LogoStates.Disappearing;
		_progress = 0;
		_baseSmall.alpha = 0;

		// Survivors keep animating while the panel disappears, but play no sound.
		foreach (Survivor survivor in _survivors.objects) {
			survivor.playSound = false;
		}	
	}

	public void AddMedal()
	{
		// A negative rank means no medal is earned, and nothing is added.
		int rank = Stats.instance.DetermineRankFromScore(Stats.instance.scoreLast);
		
		if (rank >= 0) {
			_medal = new Medal(rank, 2);
			// Places the medal to the right of the score, then clamps it inside the right screen
			// edge. With halfWidth 160, spacer x 0 and width 220, medal width 60 and spacing 4: x
			// = 110 + 30 + 8 = 148, and its right edge 178 exceeds 160, so x becomes 160 - 30 - 4
			// = 126.
			_medal.x = _scoreSpacer.x + _scoreSpacer.width * 0.5f + _medal.width * 0.5f + Defines.GUI_SPACING * 2;
			if (_medal.x + _medal.width * 0.5f > Futile.screen.halfWidth) {
				_medal.x = Futile.screen.halfWidth - _medal.width * 0.5f - Defines.GUI_SPACING;
			}
			_medal.AddBanner(Stats.instance.medalsCollected[rank], Stats.instance.DetermineRankState(rank));
			_medal.Sparkle();
			_spacer.AddChild(_medal);
			_medal.Show(0.25f);
			_medal.MoveToFront();
		}
	}	
	
	private void RemoveMedal()
	{
		if (_medal != null) {
			_medal.RemoveFromContainer();
			_medal = null;
		}
	}
	
	public Vector2 GetMedalPosition()
	{
		if (_medal != null) {
			// Returns Vector2.zero when no medal is shown.
			return new Vector2(x + _medal.x, y + _medal.y);
		} else {
			return Vector2.zero;
		}
	}

	public void UpdateToGoText()
	{
		// Shows coin progress, for example "12/100" with a balance of 12 and COINS_PER_CHARACTER
		// of 100.
		_buttonToGo.UpdateText("" + Stats.instance.coinsBalance + "/" + Defines.COINS_PER_CHARACTER);
	}
	
	public void Open(float delay)
	{
		// Only sets the target and the delay; Update does the animating and raises Opened.
		_openProgressDest = 1;
		_openProgressDelay = delay;
	}

	public void Close(bool instant, float delay)
	{
		_openProgressDest = 0;
		_openProgressDelay = delay;
		// Instant closes skip the fade: the progress is snapped to 0 and the backgrounds are
		// swapped at once.
		if (instant) {
			_openProgress = _openProgressDest;
			_baseBig.alpha = 0;
			_baseSmall.alpha = 1;
		}
	}

	public void ShowSurvivors(float delay)
	{
		// Survivors are drawn at half scale, so their width is half the atlas source width, with 5
		// units between sprites and the row centred on 0. For example, width 40 gives spacing 45;
		// four survivors give a total of 4*45 - 5 = 175 and a first x of -87.5 + 20 = -67.5.
		float survivorSpriteWidth = Futile.atlasManager.GetElementWithName("Survivor_0").sourceSize.x * 0.5f;
		float survivorSpacing = survivorSpriteWidth + 5;
		float survivorSpacingTotal = _survivorIds.Count * survivorSpacing - 5;
		float survivorX = -survivorSpacingTotal * 0.5f + survivorSpriteWidth * 0.5f;
		int i = 0;

		// A row wider than the screen minus one sprite is compressed: the total is capped and the
		// spacing is spread over count-1 gaps.
		if (survivorSpacingTotal > Futile.screen.width - survivorSpriteWidth) {
			survivorSpacingTotal = Futile.screen.width - survivorSpriteWidth;
			survivorSpacing = (survivorSpacingTotal - survivorSpriteWidth) / (_survivorIds.Count - 1);
			survivorX = -survivorSpacingTotal * 0.5f + survivorSpriteWidth * 0.5f;
		}
		foreach (string survivorId in _survivorIds) {
			Survivor s = _survivors.GetObject();
			s.Reset(NMRandom.Float(0.5f), survivorId);
			s.playSound = true;
			s.baseScale = 0.5f;
			// 0 2 4 6 7 5 3 1

			if (i % 2 == 0) {
				s.x = survivorX + i * survivorSpacing;
			} else {
				s.x = survivorX + (_survivorIds.Count - i - (_survivorIds.Count % 2)) * survivorSpacing;
			}

			s.y = _baseBig.height * 0.5f;
			s.baseY = s.y;

			_spacer.AddStaticChild(s);
			i ++;
		}

		_survivorDelay = delay;
		// Moves the logo and medal in front of the newly added survivors.
		_logo.MoveToFront();
		if (_medal != null) {
			_medal.MoveToFront();
		}
	}

	/// <summary>
	/// The click eater is created once and reused; the coins are credited only when Update's
	/// FreeGift state reaches progress 1.
	/// </summary>
	public void GiveFreeGift()
	{
		if (_buttonClickEater == null) {
			_buttonClickEater = new FButton("Blank");
			_buttonClickEater.alpha = 0;
			_buttonClickEater.sprite.width = Futile.screen.width * 2;
			_buttonClickEater.sprite.height = Futile.screen.height * 2;
		}

		AddChild(_buttonClickEater);

		_activeButtonExtraX = _activeButtonExtra.x;
		_activeButtonExtraY = _activeButtonExtra.y;

		SoundPlayer.instance.PlaySound("Drumroll");
		_state = LogoStates.FreeGift;
		_progress = 0;
	}

	/// <summary>
	/// Credits the coins at once and swaps in the gift button at scale 1 at the old button's spot,
	/// without the grow tween the free gift uses.
	/// </summary>
	public void GiveVideoGift()
	{
		_activeButtonExtraX = _activeButtonExtra.x;
		_activeButtonExtraY = _activeButtonExtra.y;
		int amount = Defines.COINS_PER_VIDEO;
		Stats.instance.coinsBalance += amount;
		Stats.instance.Save();
		_activeButtonExtra.RemoveFromContainer();
		_activeButtonExtra = _buttonGift;
		_buttonGift.x = _activeButtonExtraX;
		_buttonGift.y = _activeButtonExtraY;
		_buttonGift.scale = 1f;
		_buttonGift.UpdateText("+" + amount);
		AddChild(_buttonGift);
		SoundPlayer.instance.PlaySound("Pop");
		SoundPlayer.instance.PlaySound("Collect");
		SpawnCoins();
		FiredUpMain.instance.Flash();

		Stats.instance.lastToGoDisplayedAt = Stats.instance.coinsBalance;

		// Reaching the per-character coin price flags that an unlock button is needed.
		if (Stats.instance.coinsBalance >= Defines.COINS_PER_CHARACTER) {
			Stats.instance.unlockButtonNeeded = true;
		}
	}

	public void RemoveExtraButton()
	{
		if (_activeButtonExtra != null) {
			// Tweens scaleY to 0 and removes the button afterwards; the field is cleared at once
			// so Update stops driving its scale.
			Go.to(_activeButtonExtra, 0.3f, new TweenConfig()
				.floatProp("scaleY", 0, false)
				.removeWhenComplete());
			_activeButtonExtra = null;
		}
	}

	private void ShakeExtraButton()
	{
		if (_activeButtonExtra != null) {
			_activeButtonExtra.x = _activeButtonExtraX + NMRandom.Range(-2, 2);
			_activeButtonExtra.y = _activeButtonExtraY + NMRandom.Range(-2, 2);
		}
	}

	private void AskToEnableReminders()
	{
	}

	private void SpawnCoins()
	{
		// The first 15 coins take angles in [0, PI), so they launch upward; the other 15 take any
		// direction, with vertical speed boosted by 1.25. The coins are added to stageGui, so they
		// outlive this container.
		for (int i = 0; i < 30; i ++) {
			GravitySprite c = new GravitySprite("Medal_Window");
			c.x = _activeButtonExtraX;
			c.y = y + _activeButtonExtraY;
			float startA = NMRandom.Float(Mathf.PI * 2);
			if (i < 15) {
				startA = NMRandom.Float(Mathf.PI);
			}
			float startSpeed = NMRandom.Range(100, 400);
			c.Move(Mathf.Cos(startA) * startSpeed, Mathf.Sin(startA) * startSpeed * 1.25f, NMRandom.Range(-100, 100), NMRandom.Range(0f, 0.1f));
			FiredUpMain.stageGui.AddChild(c);
		}
	}
	
	public void Update(float time)
	{
		if (_activeButtonExtra != null) {
			_activeButtonExtra.Update(time);
		}

		// The delay runs out first, then Merge eases the progress with a factor of 15*time; Opened
		// needs exact equality with the target, so it relies on Merge landing exactly on 1.
		if (_openProgress != _openProgressDest) {
			if (_openProgressDelay > 0) {
				_openProgressDelay -= time;
			} else {
				_openProgress = NMMath.Merge(_openProgress, _openProgressDest, 15 * time);
				_baseBig.alpha = _openProgress;

				if (_openProgress == _openProgressDest && _openProgress >= 1 && Opened != null) {
					Opened();
				}
			}
		}

		// Logo, shadows and score blend between the small and big layouts; for example, at
		// progress 0.5 the score spacer sits at y -3, midway between -16 and 10.
		_logo.y = NMMath.Lerp(_baseSmall.height * 0.5f - _baseSmall.headerHeight, _baseBig.height * 0.5f - _baseBig.headerHeight, _openProgress);

		_baseShadowTop.y = NMMath.Lerp(_baseSmall.y + _baseSmall.height * 0.5f, _baseBig.y + _baseBig.height * 0.5f, _openProgress);
		_baseShadowBottom.y = NMMath.Lerp(_baseSmall.y - _baseSmall.height * 0.5f, _baseBig.y - _baseBig.height * 0.5f, _openProgress);

		_scoreSpacer.y = NMMath.Lerp(-16, 10, _openProgress);
		if (_activeButtonExtra != null) {
			// The extra button grows with the opening, from flat at 0 to full height at 1.
			_activeButtonExtra.scaleY = NMMath.Lerp(0, 1, _openProgress);
		}
		_scoreStartupSpacer.y = _scoreSpacer.y;
		if (_medal != null) {
			_medal.y = _scoreSpacer.y + _labelScore.y;
		}

		switch (_state)
		{
			case LogoStates.Idle:
			if (_blinkRecordText) {
				if (_blinkRecordTextDelay > 0) {
					_blinkRecordTextDelay -= time;
					_labelRecord.color = Defines.TEXT_HIGHSCORE_COLOR;
					_labelRecord.scale = _labelRecordScale;
					if (_blinkRecordTextDelay <= 0) {
						_recordTextBlinkProgress = 0;
					}
				} else {
					_recordTextBlinkProgress += time * 5;
					// The progress grows by 5 per second. Color.Lerp clamps its t, so during the
					// negative half of the sine the color holds the base color while the scale
					// dips up to 0.025 below base.
					_labelRecord.color = Color.Lerp(Defines.TEXT_HIGHSCORE_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR, Mathf.Sin(_recordTextBlinkProgress));
					_labelRecord.scale = _labelRecordScale + Mathf.Sin(_recordTextBlinkProgress) * 0.025f;
				}
			} else {
				_labelRecord.color = Defines.TEXT_HIGHSCORE_COLOR;
				_labelRecord.scale = _labelRecordScale;
			}
			break;
		case LogoStates.Disappearing:
			// At 1.5 per second the slide-out takes about 0.67 s. The background and shadows fade
			// over the first half, while the spacer slides right by a full screen width with
			// in-out-back easing.
			_progress += time * 1.5f;
			_progress = Mathf.Clamp01(_progress);
			_baseBig.alpha = NMMath.Lerp(1, 0, _progress * 2);
			_baseSmall.alpha = 0;
			_baseShadowTop.alpha = _baseBig.alpha;
			_baseShadowBottom.alpha = _baseBig.alpha;
			_spacer.x = NMMath.Lerp_clamp_ease(0, Futile.screen.width, _progress, EaseMethods.easeMethodInOutBack);
			if (_activeButtonExtra != null) {
				_activeButtonExtra.scaleY = NMMath.Lerp_clamp_ease(1, 0, _progress * 2, EaseMethods.easeMethodOutCubic);
			}
			if (_progress >= 1) {
				RemoveMedal();
				if (_activeButtonExtra != null) {
					_activeButtonExtra.RemoveFromContainer();
					_activeButtonExtra = null;
				}
				// Returns every survivor to the pool; the loop relies on PutObject taking each one
				// out of objects.
				while (_survivors.objects.Count > 0) {
					Survivor survivor = _survivors.objects[0];
					survivor.RemoveFromContainer();
					_survivors.PutObject(survivor);
				}
				_baseBig.alpha = 0;
				_baseSmall.alpha = 0;
				_state = LogoStates.Done;
				_progress = 0;
			}
			break;
		case LogoStates.Done:
			break;
		case LogoStates.FreeGift:
			// At 0.7 per second this lasts about 1.43 s: the button shrinks from 1 to 0.8 over the
			// first half and swells to 1.2 over the second, shaking all the while.
			_progress += time * 0.7f;
			if (_progress < 1f) {
				ShakeExtraButton();
				if (_progress < 0.5f) {
					_activeButtonExtra.scale = NMMath.Lerp_ease(1f, 0.8f, _progress * 2, EaseMethods.easeMethodOutSine);
				} else {
					_activeButtonExtra.scale = NMMath.Lerp_ease(0.8f, 1.2f, (_progress - 0.5f) * 2, EaseMethods.easeMethodInQuart);
				}
			} else {
				// Restores the button's exact position before the gift button takes its place.
				_activeButtonExtra.x = _activeButtonExtraX;
				_activeButtonExtra.y = _activeButtonExtraY;
			}
			if (_progress >= 1f) {
				int amount = FreeGiftManager.instance.GetGiftAmount();
				Stats.instance.coinsBalance += amount;
				Stats.instance.Save();
				FreeGiftManager.instance.GiftOpened();
				Stats.instance.lastToGoDisplayedAt = Stats.instance.coinsBalance;

				if (Stats.instance.coinsBalance >= Defines.COINS_PER_CHARACTER) {
					Stats.instance.unlockButtonNeeded = true;
				}

				_activeButtonExtra.RemoveFromContainer();
				_activeButtonExtra = _buttonGift;
				_buttonGift.x = _activeButtonExtraX;
				_buttonGift.y = _activeButtonExtraY;
				// The gift button starts at the swollen 1.2 scale and tweens back to 1 after 0.1
				// s, which continues the swell.
				_buttonGift.scale = 1.2f;
				_buttonGift.UpdateText("+" + amount);
				AddChild(_buttonGift);
				SoundPlayer.instance.PlaySound("Pop");
				SoundPlayer.instance.PlaySound("Collect");
				Go.to(_buttonGift, 0.5f, new TweenConfig()
					.setDelay(0.1f)
					.floatProp("scale", 1, false)
					.setEaseType(EaseType.SineOut));
				SpawnCoins();
				FiredUpMain.instance.Flash();

				_buttonClickEater.RemoveFromContainer();

				if (FreeGiftManager.instance.nrOfGiftsClaimed == 3 && !Settings.instance.remindersOn) {
					AskToEnableReminders();
				}
	
				_state = LogoStates.Idle;
				_progress = 0;
			}
			break;
		}

		_survivorDelay -= time;

		foreach (Survivor s in _survivors.objects) {
			// Survivors ride the background's top edge as it opens or closes, and animate only
			// after _survivorDelay has elapsed.
			s.y = NMMath.Lerp(_baseSmall.height * 0.5f, _baseBig.height * 0.5f, _openProgress);
			s.baseY = s.y;
			if (_survivorDelay <= 0)
				s.Update(time);
		}
	}

	public bool HasSurvivors()
	{
		return _survivorIds.Count > 0;
	}

	public bool SurvivorsDone()
	{
		// Also returns true when no survivors are shown.
		foreach (Survivor s in _survivors.objects) {
			if (s.state != SurvivorStates.Idle) {
				return false;
			}
		}
		return true;
	}

	public void UpdateScoreLabels(bool showGameResult, bool startOpen)
	{
		// Detaches all three score children first, so the spacer can be rebuilt from scratch in
		// either mode.
		_scoreSpacer.RemoveFromContainer();
		_scoreStartupSpacer.RemoveFromContainer();
		_bottomPadding.RemoveFromContainer();
		_blinkRecordText = false;
		_recordTextBlinkProgress = 0;
		_blinkRecordTextDelay = 0;

		if (!showGameResult) {
			_scoreStartupSpacer.UpdatePositions();
			_spacer.AddChild(_scoreStartupSpacer);
			_scoreSpacer.UpdatePositions();
		} else {
			_spacer.AddChild(_scoreSpacer);
			_labelScore.text = Stats.instance.scoreLast.ToString("#,##0");
			// Picks the all-time, then the daily, then the session record text. Each one needs a
			// previous record above 0, so a first-ever score does not claim a record.
			if (Stats.instance.scoreLast >= Stats.instance.scoreRecord && Stats.instance.scorePrevious > 0) {
				_labelRecord.text = string.Format(TextManager.GetInstance().GetText("NEW_RECORD"));
				_blinkRecordText = true;
			} else if (Stats.instance.scoreLast >= Stats.instance.scoreDailyRecord && Stats.instance.scoreDailyRecordPrevious > 0) {
				_labelRecord.text = string.Format(TextManager.GetInstance().GetText("DAILY_RECORD"));
				_blinkRecordText = true;
			} else if (Stats.instance.scoreLast >= Stats.instance.scoreSessionRecord && Stats.instance.scoreSessionRecordPrevious > 0) {
				_labelRecord.text = string.Format(TextManager.GetInstance().GetText("SESSION_RECORD"));
				_blinkRecordText = true;
			} else {
				_labelRecord.text = string.Format(TextManager.GetInstance().GetText("BEST_SCORE"), Stats.instance.scoreRecord.ToString("#,##0"));
			}
			// Resets the scale before fitting, so an earlier shrink does not compound.
			_labelRecord.scale = 1f;
			Effects.ScaleToFitWidth(_labelRecord, Futile.screen.width - Defines.GUI_SPACING * 4);
			_labelRecordScale = _labelRecord.scale;
			_scoreSpacer.UpdatePositions();
		}

		_spacer.AddChild(_bottomPadding);
		_spacer.UpdatePositions();

		// The lift is applied after UpdatePositions, so it offsets the fresh layout; the score
		// spacers move 4 units more than the logo.
		float liftY = 19;
		_logo.y += liftY;
		_scoreStartupSpacer.y += liftY + 4;
		_scoreSpacer.y += liftY + 4;

		// The backgrounds are sized only on the first call, from the spacer height at that time: a
		// height of 200 gives big 180 and small 120, and later calls do not resize them. Moving
		// small to the back last leaves it behind big.
		if (_baseBig == null) {
			_baseBig = new DialogBackground((int)(Futile.screen.width + 2), (int)(_spacer.height * 0.9f));
			AddChild(_baseBig);
			_baseSmall = new DialogBackground((int)(Futile.screen.width + 2), (int)(_spacer.height * 0.6f));
			AddChild(_baseSmall);
			_baseBig.MoveToBack();
			_baseSmall.MoveToBack();
		}

		_openHeight = _baseBig.height;
		_closeHeight = _baseSmall.height;

		// Sets both progress and target, so Update starts in a settled layout with nothing to
		// animate.
		if (startOpen) {
			_openProgress = 1;
			_openProgressDest = 1;
			_baseBig.alpha = 1;
			_baseSmall.alpha = 1;
		} else {
			_openProgress = 0;
			_openProgressDest = 0;
			_baseSmall.alpha = 1;
			_baseBig.alpha = 0;
		}
	}

	public LogoStates state
	{
		get {return _state;}
	}

	/// <summary>
	/// Always reports the open background height, even while the panel is closed.
	/// </summary>
	public float height
	{
		get {return _openHeight;}
	}

	public bool blinkRecordText
	{
		get {return _blinkRecordText;}
	}

	public Medal medal
	{
		get {return _medal;}
	}
}
