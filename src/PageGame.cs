/*
 * Runs the game screen as one loop of title/game-over menu, play and game-over transition, driven
 * by a small state machine of integer states and events. HandleUpdate is called every frame. It
 * advances the current state with FiredUpMain.time, and when a timer or game condition is met it
 * fires an event. The StateMachine maps each event and state pair to one of the Action methods.
 * Each Action sets the next state and usually resets _progress. Dialogs opened from the menu
 * buttons pause the game while _dialog is set, and are wrapped by PrepDialogOpen and
 * HandleDialogClosed. Score, coin and save counters on screen step toward the Stats values a
 * little each frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Registers itself as a single-touch target only while on stage. The touch callbacks just set
/// _touched or fire the Touch event, and HandleUpdate acts on them.
/// </summary>
public class PageGame : Page, FCapturedTouchableInterface, FSingleTouchableInterface {
	
	// Screenshot
	protected const string _screenshotName = "preview.png";
	
	// State machine
	class GamePageStates {
		/// <summary>
		/// These values index the StateMachine, which is sized with nrOfStates, so they must stay
		/// consecutive from 0 and below nrOfStates.
		/// </summary>
		public const int Idle 			= 0;
		public const int Starting 		= 1;
		public const int Playing 		= 2;
		public const int Tutorial 		= 3;
		public const int Ending 		= 4;
		public const int NewSurvivor 	= 5;
		public const int Sharing 		= 6;
		
		public const int nrOfStates		= 7;
	}
	
	class GamePageEvents {
		/// <summary>
		/// Like the states, events are indices below nrOfEvents into the StateMachine's handler
		/// table.
		/// </summary>
		public const int Touch          = 0;
		public const int Done           = 1;
		public const int Game_Over      = 2;
		public const int Share			= 3;
		public const int Dialog_Closed	= 4;
		
		public const int nrOfEvents     = 5;
	}
	
	// StateMachine
	protected StateMachine _stateMachine;
	
	// State machine general
	protected float _progress;
	
	/// <summary>
	/// Makes the game-over screen flash run once per game; Action1 clears it when a new game
	/// starts.
	/// </summary>
	protected bool _flashDone;
	
	// Game
	private Game _game;

	// Menu items
	protected Dialog _dialog;
	protected Logo _logo;
	
	/// <summary>
	/// Full-screen black sprite at 110% of the screen size, so its edges stay off screen. It is
	/// faded in during Ending to hide the reset of the game.
	/// </summary>
	protected FSprite _cover;
	
	// Buttons
	protected FContainer _buttonsContainer;
	
	/// <summary>
	/// Each spacer has an X position where it sits just outside the screen (hide) and one where it
	/// rests on screen (show). ShowButtons recomputes the show positions to fit the share button.
	/// </summary>
	protected FSpacer _buttonsLeft;
	protected float _buttonsLeftHidePosX;
	protected float _buttonsLeftShowPosX;
	protected FSpacer _buttonsRight;
	protected float _buttonsRightHidePosX;
	protected float _buttonsRightShowPosX;
	
	protected FButtonScale _buttonSettings;
	protected FButtonScale _buttonStats;
	protected GooglePlayButtonsTray _googlePlayButtonsTray;
	protected FButtonScale _buttonMedal;
	protected FSliceButton _buttonShare;
	protected FButtonScale _buttonGooglePlay;
	protected FButtonScale _buttonLeaderboards;
	protected FButtonScale _buttonAchievements;
	protected bool _buttonLeaderboardsEnabled;
	protected string _buttonLeaderboardsElementName;
	protected string _buttonLeaderboardsDisabledElementName;
	protected FButtonScale _buttonRate;
	protected FButtonScale _buttonSurvivors;
	
	protected bool 	_buttonsEnabled;
	/// <summary>
	/// Slide progress from 0 to 1, shared by the show and hide animations. _buttonsEnabled chooses
	/// which way HandleUpdate moves the spacers.
	/// </summary>
	protected float _buttonsProgress;
	protected float _buttonShareProgress;
	protected float _unlockableBadgeProgress;
	
	/// <summary>
	/// Seconds HandleUpdate waits before it starts sliding the buttons in.
	/// </summary>
	protected float _buttonShowDelay;
	
	protected bool _bounceButtonShare;
	
	protected Screenshot _screenshot;
	
	// Tap to play
	protected FLabelShadow _labelTapToPlay;
	/// <summary>
	/// Countdown that toggles the "tap to play" label every 0.5 s while Idle, which makes it blink.
	/// </summary>
	protected float _tapToPlayMessageProgress;
	
	// Touch
	bool 	_touched;
	Vector2 _touchStartPos;
	
	// Game Over items
	FLabelShadow _labelScore;
	/// <summary>
	/// Lags behind Stats.scoreGame so the score label counts up instead of jumping.
	/// </summary>
	int _displayedScore;
	/// <summary>
	/// Highest building layer already turned into score; only layers above it add points.
	/// </summary>
	int _processedMaxReachedLayer;
	FSpacer _coinsSpacer;
	FLabelShadow _labelCoins;
	/// <summary>
	/// Shown coin balance, stepped toward Stats.coinsBalance each frame.
	/// </summary>
	int _displayedCoinsBalance;
	FSpacer _savesSpacer;
	FSprite _rays1;
	FSprite _rays2;
	FLabelShadow _labelSaves;
	/// <summary>
	/// Shown saves count. It can run ahead of Stats while the helicopter is on its way; see
	/// HandleUpdate.
	/// </summary>
	int _displayedSaves;
	FSprite _savesBadge;
	FSprite _savesBadgeShadow;
	bool _savesShining;
	/// <summary>
	/// Seconds since the rays shine started: fade in over 0 to 1, hold until 2, fade out until 3.
	/// </summary>
	float _savesShineProgress;
	
	// Misc
	bool _showGameResult;
	
	/// <summary>
	/// Delay in seconds after the logo's survivors finish, before AddScreenshot runs.
	/// </summary>
	bool 	_checkForScreenshot;
	float 	_checkForScreenshotTime;
	bool 	_animateScreenshot;
	/// <summary>
	/// Time since the screenshot appeared; it drives the fly-to-share-button animation.
	/// </summary>
	float 	_screenshotAnimationTimer;
	float 	_screenshotStartX;
	float 	_screenshotStartY;
	float 	_screenshotStartScale;
	float 	_screenshotEndScale;
	
	/// <summary>
	/// Queue of survivors whose unlock dialogs are still to be shown, first in first out.
	/// </summary>
	List<SurvivorInfo> _newlyUnlockedSurvivors;
	
	FSprite _unlockableBadge;
	
	/// <summary>
	/// Sets up all the display objects and wires the transitions. HandleEvent(e) in state s runs
	/// the action registered here for that pair, for example Touch in Idle runs Action1.
	/// </summary>
	public PageGame() : base(PageTypes.GamePage) {
		
		_stateMachine = new StateMachine (GamePageStates.nrOfStates, GamePageEvents.nrOfEvents);
		
		_stateMachine.AddEventHandler(GamePageEvents.Touch,			GamePageStates.Idle, 			Action1);
		_stateMachine.AddEventHandler(GamePageEvents.Done, 			GamePageStates.Starting, 		Action2);
		_stateMachine.AddEventHandler(GamePageEvents.Game_Over, 	GamePageStates.Playing, 		Action3);
		_stateMachine.AddEventHandler(GamePageEvents.Touch,			GamePageStates.Tutorial, 		Action5);
		_stateMachine.AddEventHandler(GamePageEvents.Done, 			GamePageStates.Ending, 			Action4);
		_stateMachine.AddEventHandler(GamePageEvents.Share,			GamePageStates.Idle, 			Action6);
		_stateMachine.AddEventHandler(GamePageEvents.Done,			GamePageStates.Sharing, 		Action7);
		_stateMachine.AddEventHandler(GamePageEvents.Dialog_Closed,	GamePageStates.NewSurvivor,		Action8);
		
		// Game
		_game = new Game();
		// Each survivor saved in the game is also added to the logo, which shows it on the
		// game-over screen.
		_game.SurvivorSaved += HandleSurvivorSaved;
		
		// When the helicopter is summoned, the label is shown as full, for example 10/10, and the
		// rays start shining. The drop back to the reset Stats count is held off in HandleUpdate
		// until the helicopter finishes.
		_game.HelicopterSummoned += () =>
		{
			_displayedSaves = Stats.instance.peopleSavedForHelicopterNeeded;
			UpdateSavesLabel();
			
			_savesShining = true;
			_savesShineProgress = 0;
		};
		
		// Add to scene
		AddChild(_game);
		
		// Logo
		_logo = new Logo();
		_logo.y = 60;
		// Once the logo is open, the invisible medal button is placed over the logo's medal so
		// tapping the medal opens stats. With no medal it is parked far off screen.
		_logo.Opened += () =>
		{
			if(_logo.medal != null)
			{
				Vector2 pos = _logo.GetMedalPosition();
				_buttonMedal.x = pos.x;
				_buttonMedal.y = pos.y;
			}
			else
			{
				_buttonMedal.x = -10000;
			}
		};
		// Opens the survivors dialog only when no other dialog is open.
		_logo.UnlockPressed += () =>
		{
			if(_dialog == null){
				
				PrepDialogOpen();
				
				_dialog = new DialogSurvivors();
				
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				FiredUpMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};
		
		// Touch to play
		_labelTapToPlay = new FLabelShadow("Font", TextManager.GetInstance().GetText("TAP_TO_PLAY"));
		_labelTapToPlay.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelTapToPlay.shadowOffsetX = 2;
		_labelTapToPlay.shadowOffsetY = -2;
		
		// The cover is added to the GUI stage right away. Start enters Ending halfway, so the page
		// opens through the same cover fade as a game over.
		_cover = new FSprite("Blank");
		_cover.color = Color.black;
		_cover.width 	= Futile.screen.width 	* 1.1f;
		_cover.height 	= Futile.screen.height 	* 1.1f;
		FiredUpMain.stageGui.AddChild(_cover);
		
		// Game Over
		_labelScore = new FLabelShadow("Font_Big", "0");
		_labelScore.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelScore.anchorX = 0.5f;
		_labelScore.anchorY = 1;
		_labelScore.x = 0;
		// Anchored at its top-centre, two GUI spacings below the top edge of the screen.
		_labelScore.y = Futile.screen.halfHeight - Defines.GUI_SPACING * 2;
		_labelScore.shadowOffsetX = 2;
		_labelScore.shadowOffsetY = -2;
		AddChild(_labelScore);
		
		// Coins
		_coinsSpacer = new FSpacer(FSpacerType.Horizontal, false);
		_coinsSpacer.spacing = 0;
		FSprite coin = new FSprite("Medal");
		_coinsSpacer.AddChild(coin);
		// Formats with thousands separators; for example 12345 becomes "x12,345", though the
		// separator depends on culture.
		_labelCoins = new FLabelShadow("Font", "x"+Stats.instance.coinsBalance.ToString("#,##0"));
		_labelCoins.shadowOffsetX = 2;
		_labelCoins.shadowOffsetY = -2;
		_displayedCoinsBalance = Stats.instance.coinsBalance;
		_labelCoins.color = Defines.TEXT_HIGHSCORE_COLOR;
		_coinsSpacer.AddChild(_labelCoins);
		
		_coinsSpacer.alpha = 0;
		_coinsSpacer.UpdatePositions();
		AddChild(_coinsSpacer);
		// Coins fade in one second after construction.
		Go.to(_coinsSpacer,	0.3f, new TweenConfig().setDelay(1).floatProp("alpha", 1f, false));
		
		// Keeps the spacer's right edge two spacings from the right of the screen and its top
		// three spacings from the top. HandleUpdate repeats this after each change in the text.
		_coinsSpacer.x = Futile.screen.halfWidth - _coinsSpacer.width * 0.5f - Defines.GUI_SPACING * 2;
		_coinsSpacer.y = Futile.screen.halfHeight - _coinsSpacer.height * 0.5f - Defines.GUI_SPACING * 3;
		
		// Saves
		_savesSpacer = new FSpacer(FSpacerType.Horizontal, false);
		_savesSpacer.spacing = 0;
		_savesBadge = new FSprite("Unlock_Badge_Saves");
		_savesBadge.color = Defines.TEXT_HIGHSCORE_COLOR;
		_savesSpacer.AddChild(_savesBadge);
		// Shows progress toward the helicopter as "saved/needed".
		_labelSaves = new FLabelShadow("Font", ""+Stats.instance.peopleSavedForHelicopter+"/"+Stats.instance.peopleSavedForHelicopterNeeded);
		_labelSaves.shadowOffsetX = 2;
		_labelSaves.shadowOffsetY = -2;
		_displayedSaves = Stats.instance.peopleSavedForHelicopter;
		_labelSaves.color = Defines.TEXT_HIGHSCORE_COLOR;
		_savesSpacer.AddChild(_labelSaves);
		
		_savesSpacer.alpha = 0;
		_savesSpacer.UpdatePositions();
		AddChild(_savesSpacer);
		
		// The two ray sprites sit behind the badge and label and start invisible. HandleUpdate
		// rotates them in opposite directions and fades them during a shine.
		_rays1 = new FSprite("Rays");
		_rays1.shader = FShader.Additive;
		_savesSpacer.AddStaticChild(_rays1);
		_rays1.MoveToBack();
		_rays1.alpha = 0;
		
		_rays2 = new FSprite("Rays");
		_rays2.shader = FShader.Additive;
		_savesSpacer.AddStaticChild(_rays2);
		_rays2.MoveToBack();
		_rays2.alpha = 0;
		
		// Saves badge shadow
		_savesBadgeShadow = new FSprite("Unlock_Badge_Saves");
		_savesBadgeShadow.color = _labelSaves.shadowColor;
		_savesBadgeShadow.alpha = _labelSaves.shadowAlpha;
		_savesSpacer.AddStaticChild(_savesBadgeShadow);
		_savesBadgeShadow.MoveToBack();
		
		UpdateSavesLabel();
		
		CreateButtons();
		
		// Parked off screen until ShowButtons places it at the centre.
		if(_buttonShare != null)
		{
			_buttonShare.x = -1000;
		}
		
		_screenshot = new Screenshot();
		// Width is measured at scale 1, then the target scale is set so the screenshot covers 40%
		// of the screen width. For example, a 640 wide screen and a 320 wide image give scale 0.8.
		// It grows from 0 with a BackOut tween. The start values and an end scale of 20% of the
		// share button's width feed the fly-over animation in HandleUpdate.
		_screenshot.ScreenshotReady += () =>
		{
			_screenshot.scale = 1;
			float screenshotWidth = _screenshot.width;
			float screenshotEndScale = Futile.screen.width / screenshotWidth * 0.4f;
			_screenshot.scale = 0;
			_screenshot.y = _logo.y + _logo.height * 0.3f;
			_screenshot.MoveToFront();
			
			Go.to(_screenshot, 0.3f, new TweenConfig().setDelay(0.1f).floatProp("scale", screenshotEndScale, false).setEaseType(EaseType.BackOut));
			
			_screenshotStartX = _screenshot.x;
			_screenshotStartY = _screenshot.y;
			_screenshotStartScale = screenshotEndScale;
			
			_screenshotEndScale = _buttonShare.sprite.width / screenshotWidth * 0.2f;
			
			_animateScreenshot = true;
			_screenshotAnimationTimer = 0.0f;
			
			FiredUpMain.instance.Flash();
		};
		
		// A finished rewarded video hands the logo a gift.
		AdsManager.instance.IncentivizedAdSuccess += () =>
		{
			_logo.GiveVideoGift();
		};
	}
	
	/// <summary>
	/// Must be called after _displayedSaves changes. It rebuilds the text, lays out the spacer
	/// again and pins it to the top-left corner, then moves the badge shadow by the label's shadow
	/// offset.
	/// </summary>
	private void UpdateSavesLabel()
	{
		_labelSaves.text = ""+_displayedSaves+"/"+Stats.instance.peopleSavedForHelicopterNeeded;
		_savesSpacer.UpdatePositions();
		_savesSpacer.x = -Futile.screen.halfWidth + _savesSpacer.width * 0.5f + Defines.GUI_SPACING * 2;
		_savesSpacer.y = Futile.screen.halfHeight - _savesSpacer.height * 0.5f - Defines.GUI_SPACING * 3;
		
		_savesBadgeShadow.x = _savesBadge.x + _labelSaves.shadowOffsetX;
		_savesBadgeShadow.y = _savesBadge.y + _labelSaves.shadowOffsetY;
	}
	
	private void HandleSurvivorSaved(Survivor survivor)
	{
		_logo.AddSurvivor(survivor);
	}
	
	/// <summary>
	/// Entering Ending at 0.5 means the first frames cross the 0.75 mark almost at once, which
	/// shows the logo as a title. The Done event at 1.0 then runs Action4 and lands in Idle.
	/// </summary>
	public override void Start () {
		
		_stateMachine.state = GamePageStates.Ending;
		
		// Set progress to end until game over items are removed
		_progress = 0.5f;
		
		base.Start ();

	}
	
	public override void Begin (){
		
		base.Begin ();
		
	}
	
	public override void Destroy(){
		
		base.Destroy ();
		
	}
	
	public override void HandleAddedToStage() {
		// Touch input is only taken while the page is on stage and is released again on removal.
		Futile.touchManager.AddSingleTouchTarget(this);
		
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage() {
		Futile.touchManager.RemoveSingleTouchTarget(this);
		
		base.HandleRemovedFromStage();
	}
	
	/// <summary>
	/// Does nothing without social features. Otherwise the old capture at the same path is deleted
	/// and a new screenshot is requested under the same name. _screenshot is then reset to that
	/// path and added once; its ScreenshotReady handler does the rest.
	/// </summary>
	public void AddScreenshot() {
		if(!SocialManager.instance.areSocialFeaturesAvailable)
		{
			return;
		}
		
		_screenshot.scale = 0;
		
		string pathToImage = Path.Combine(Application.persistentDataPath, _screenshotName);
		Debug.Log("pathToImage: " + pathToImage);
		if(File.Exists(pathToImage))
		{
			File.Delete(pathToImage);
		}
		Application.CaptureScreenshot(_screenshotName);
		
		_screenshot.Reset(pathToImage);
		// Added only when not already on stage, so repeated captures reuse one node.
		if(_screenshot.stage == null){
			AddChild(_screenshot);
		}
	}
	
	/// <summary>
	/// The left group holds stats and survivors and the right group holds the tray button and
	/// settings; each is laid out and pinned to a bottom corner. The hide positions put each group
	/// just past the screen edge. For example, with halfWidth 320 and a left group 200 wide, the
	/// hide X is -420, so its right edge meets the left screen edge.
	/// </summary>
	private void CreateButtons()
	{
		_buttonsContainer = new FContainer();
		FiredUpMain.stageGui.AddChild(_buttonsContainer);
		
		_buttonsLeft = new FSpacer(FSpacerType.Horizontal, false);
		
		_buttonStats = new FButtonScale("Button_Stats", 10);
		_buttonsLeft.AddChild(_buttonStats);
		_buttonSurvivors = new FButtonScale("Button_Survivors", 10);
		_buttonsLeft.AddChild(_buttonSurvivors);
		
		// Unlockable badge
		_unlockableBadge = new FSprite("Unlockable_Badge");
		// Places the badge on the survivors button's top-right corner, 40% of its width and height
		// from the centre.
		_unlockableBadge.x = _buttonSurvivors.sprite.width * 0.4f;
		_unlockableBadge.y = _buttonSurvivors.sprite.height * 0.4f;
		_buttonSurvivors.AddChild(_unlockableBadge);
		
		_buttonsLeft.UpdatePositions ();
		
		_buttonsLeft.x 	= -Futile.screen.halfWidth 	+ _buttonsLeft.width * 0.5f + Defines.GUI_SPACING;
		_buttonsLeft.y 	= -Futile.screen.halfHeight + _buttonsLeft.height * 0.5f + Defines.GUI_SPACING;
		
		_buttonsRight = new FSpacer(FSpacerType.Horizontal, false);
		
		_buttonLeaderboardsElementName = "Button_Leaderboards";
		_buttonLeaderboardsDisabledElementName = "Button_Leaderboards_Disabled";
		
		_buttonLeaderboardsElementName = "Button_Leaderboards_Google_Play";
		_buttonLeaderboardsDisabledElementName = "Button_Leaderboards_Google_Play_Disabled";
		_buttonGooglePlay = new FButtonScale(_buttonLeaderboardsElementName, 10);
		_buttonsRight.AddChild(_buttonGooglePlay);
		
		_buttonLeaderboards = new FButtonScale("Button_Leaderboards_Google_Play_Leaderboards", 10);
		_buttonAchievements = new FButtonScale("Button_Leaderboards_Google_Play_Achievements", 10);
		// The tray holds the leaderboards and achievements buttons. It sits behind the main button
		// at the same position, so it unfolds from it when opened.
		_googlePlayButtonsTray = new GooglePlayButtonsTray(_buttonLeaderboards, _buttonAchievements);
		_googlePlayButtonsTray.Reset();
		
		_buttonsRight.AddStaticChild(_googlePlayButtonsTray);
		_googlePlayButtonsTray.MoveToBack();
		_googlePlayButtonsTray.x = _buttonGooglePlay.x;
		_googlePlayButtonsTray.y = _buttonGooglePlay.y;

		_buttonSettings = new FButtonScale("Button_Settings", 10);
		_buttonsRight.AddChild(_buttonSettings);
		
		_buttonsRight.UpdatePositions();
		
		_buttonsRight.x = Futile.screen.halfWidth - _buttonsRight.width * 0.5f - Defines.GUI_SPACING;
		_buttonsRight.y = -Futile.screen.halfHeight + _buttonsRight.height * 0.5f + Defines.GUI_SPACING;
		
		_buttonsLeftHidePosX = -Futile.screen.halfWidth - _buttonsLeft.width * 0.5f;
		_buttonsLeftShowPosX = _buttonsLeft.x;
		_buttonsRightHidePosX = Futile.screen.halfWidth + _buttonsRight.width * 0.5f;
		_buttonsRightShowPosX = _buttonsRight.x;
		
		// Medal button
		_buttonMedal = new FButtonScale("Medal_Bronze", 10);
		_buttonMedal.x = -10000;
		_buttonMedal.alpha = 0;
		_buttonsContainer.AddChild(_buttonMedal);
		
		// The share button exists only with social features. Code that touches it checks for null,
		// except the screenshot paths, which AddScreenshot reaches only when the same check
		// passes.
		if(SocialManager.instance.areSocialFeaturesAvailable)
		{
			float width = Futile.screen.width - _buttonsLeft.width - _buttonsRight.width - Defines.GUI_SPACING * 6;
			float height = Futile.atlasManager.GetElementWithName("Button_Red").sourceRect.height;
			_buttonShare = new FSliceButton(width, height, "Button_Red", "Button_Red");
			_buttonShare.AddLabelA("Font", TextManager.GetInstance().GetText("SHARE"), 1.0f, 0, Color.white);
			// The final width follows the label: the text width plus four GUI spacings.
			_buttonShare.width = _buttonShare.labelA.textRect.width + Defines.GUI_SPACING * 4;
		}
		
		_buttonSettings.SignalRelease 	+= ButtonReleased;
		_buttonStats.SignalRelease 		+= ButtonReleased;
		_buttonMedal.SignalRelease 		+= ButtonReleased;
		if(_buttonShare != null)
		{
			_buttonShare.SignalRelease 		+= ButtonReleasedSlice;
		}
		if(_buttonGooglePlay != null)
		{
			_buttonGooglePlay.SignalRelease 		+= ButtonReleased;
		}
		_buttonLeaderboards.SignalRelease 	+= ButtonReleased;
		
		if(_buttonAchievements != null)
		{
			_buttonAchievements.SignalRelease 	+= ButtonReleased;
		}
		
		if(_buttonRate != null)
		{
			_buttonRate.SignalRelease 		+= ButtonReleased;
		}
		
		if(_buttonSurvivors != null)
		{
			_buttonSurvivors.SignalRelease 		+= ButtonReleased;
		}
	}
	
	/// <summary>
	/// When logged in, pressing share stops the bounce and fires Share, which only Idle handles
	/// (Action6). When not logged in it only starts the log-in, so the user presses again
	/// afterwards.
	/// </summary>
	private void ButtonReleasedSlice(FSliceButton button)
	{
		if(_buttonShare != null && button == _buttonShare)
		{
			if(SocialManager.instance.IsLoggedIn())
			{
				_bounceButtonShare = false;
				_buttonShare.scale = 1.0f;
				_stateMachine.HandleEvent(GamePageEvents.Share);
			}
			else
			{
				SocialManager.instance.LogIn();
			}
		}
	}
	
	/// <summary>
	/// Dispatches by button identity. Settings and stats open a dialog only when none is open, and
	/// the medal opens the same stats dialog. Each dialog goes through PrepDialogOpen and reports
	/// back through HandleDialogClosed.
	/// </summary>
	private void ButtonReleased(FButton button)
	{
		if(button == _buttonSettings)
		{
			
			if(_dialog == null){
				
				PrepDialogOpen();
				
				_dialog = new DialogSettings();
				
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				FiredUpMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
			
			return;
		}else if(button == _buttonStats || button == _buttonMedal){
			
			if(_dialog == null){
				
				PrepDialogOpen();
				
				_dialog = new DialogStats();
				
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				FiredUpMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
			
			return;
		}else if(button == _buttonGooglePlay){
			// Open or close Google Play buttons tray
			if(ScoresAndAchievementsManager.instance.connected)
			{
				// The tray toggles only when fully open or closed, and only while connected to the
				// scores service. Presses during its other states are ignored.
				if(_googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Closed)
				{
					_googlePlayButtonsTray.Open(_buttonGooglePlay.x, _buttonGooglePlay.y);
				}
				else if(_googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Open)
				{
					_googlePlayButtonsTray.Close();
				}
			}
			
			return;
			
		}else if(button == _buttonLeaderboards){
			
			// Sets Stats.skipNextSessionReset before showing the external leaderboard, as Action6
			// does before sharing.
			Stats.instance.skipNextSessionReset = true;
			
			ScoresAndAchievementsManager.instance.ShowLeaderboard(Leaderboards.Best_Score);
			
			return;
			
			
		}else if(_buttonAchievements != null && button == _buttonAchievements){
			
			ScoresAndAchievementsManager.instance.ShowAchievements();

		}
		
		if(button == _buttonRate){
			
			
			PrepDialogOpen();
			
			_dialog = new DialogYesNo("More Games", "Todo: open the more games dialog here!", "Ok");
			_dialog.Show(DialogAnimations.GrowShrinkAlpha);
			FiredUpMain.stageGui.AddChild(_dialog);
			_dialog.DialogClosed += HandleDialogClosed;
			
			return;
			
		}else if(button == _buttonSurvivors){
			
			
			PrepDialogOpen();
			
			_dialog = new DialogSurvivors();
			_dialog.Show(DialogAnimations.GrowShrinkAlpha);
			FiredUpMain.stageGui.AddChild(_dialog);
			_dialog.DialogClosed += HandleDialogClosed;
			
			return;
		}
		
	}
	
	/// <summary>
	/// Clearing _buttonsEnabled and resetting the progress makes HandleUpdate slide both groups
	/// from their show to their hide positions and remove them at 1. The screenshot and share
	/// button shrink to zero and are removed when the tween ends.
	/// </summary>
	private void HideButtons()
	{
		if(_googlePlayButtonsTray != null && _googlePlayButtonsTray.state == GooglePlayButtonsTrayStates.Open)
		{
			_googlePlayButtonsTray.Close();
		}
		
		_buttonsEnabled = false;
		_buttonsProgress = 0;
		
		_buttonMedal.x = -10000;
		
		if(_screenshot != null && _screenshot.stage != null){
			
			Go.to(_screenshot, 0.3f, new TweenConfig().floatProp("scale", 0, false).removeWhenComplete());
			
		}
		
		if(_buttonShare != null)
		{
			Go.to(_buttonShare, 0.3f, new TweenConfig().floatProp("scale", 0, false).removeWhenComplete());
		}
	}
	
	/// <summary>
	/// The share button is offered after a game, or whenever a best score exists. It bounces if the
	/// logo is blinking a new record. Groups not on stage are added at their hide positions, so
	/// they always slide in from off screen.
	/// </summary>
	private void ShowButtons(bool instant, float delay)
	{	
		bool buttonShareAvailable = false;
		if(_buttonShare != null)
		{
			if(_showGameResult || Stats.instance.scoreRecord > 0)
			{
				if(_buttonShare.container == null)
				{
					AddChild(_buttonShare);
				}
				
				if(_logo.blinkRecordText)
				{
					_buttonShareProgress = 0;
					_bounceButtonShare = true;
				}
				else
				{
					_bounceButtonShare = false;
				}
				
				_buttonShare.x = 0;
				_buttonShare.scale = 1;
				buttonShareAvailable = true;
			}
		}
		
		if(_buttonsLeft.stage == null){
			_buttonsContainer.AddChild(_buttonsLeft);
			_buttonsContainer.AddChild(_buttonsRight);
			
			_buttonsLeft.x = _buttonsLeftHidePosX;
			_buttonsRight.x = _buttonsRightHidePosX;
		}
		
		if(buttonShareAvailable)
		{
			// With a share button at x = 0, the groups sit on either side of it. For example,
			// share 200 wide, spacing 10 and a left group 160 wide give -100 - 10 - 80 = -190.
			// Without it, the groups meet at the centre. The share scale starts at 0 and grows
			// with _buttonsProgress.
			_buttonsLeftShowPosX = -_buttonShare.width * 0.5f - Defines.GUI_SPACING - _buttonsLeft.width * 0.5f;
			_buttonsRightShowPosX = _buttonShare.width * 0.5f + Defines.GUI_SPACING + _buttonsRight.width * 0.5f;
			_buttonShare.scale = 0;
		}
		else
		{
			_buttonsLeftShowPosX = -_buttonsLeft.width * 0.5f;
			_buttonsRightShowPosX = _buttonsRight.width * 0.5f;
		}
		
		_buttonsEnabled = true;
		_buttonsProgress = 0;
		
		if(_logo.medal != null)
		{
			Vector2 pos = _logo.GetMedalPosition();
			_buttonMedal.x = pos.x;
			_buttonMedal.y = pos.y;
		}
		else
		{
			_buttonMedal.x = -10000;
		}
		
		_buttonShowDelay = delay;
		
		// An instant show jumps to the end of the slide and to full share scale, and ignores the
		// delay.
		if(instant)
		{
			_buttonsProgress = 1;
			_buttonsLeft.x = _buttonsLeftShowPosX;
			_buttonsRight.x = _buttonsRightShowPosX;
			
			if(_buttonShare != null)
			{
				_buttonShare.scale = 1;
			}
		}
		
	}
	
	/// <summary>
	/// Must be paired with HandleDialogClosed. It blocks the rate prompt, drops the banner ad and
	/// hides the buttons while a dialog covers the screen.
	/// </summary>
	private void PrepDialogOpen()
	{
		AdsManager.instance.uniRatePromptAllowed = false;
		
		AdsManager.instance.DestroyBanner();
		
		HideButtons();
	}
	
	/// <summary>
	/// Undoes PrepDialogOpen, unsubscribes and clears _dialog. That lets the game update again and
	/// lets touches start a game. Some dialogs then need follow-up work, and Dialog_Closed is fired
	/// last; only the NewSurvivor state handles it.
	/// </summary>
	private void HandleDialogClosed(Dialog dialog)
	{

		ShowButtons(false, 0);
		
		AdsManager.instance.uniRatePromptAllowed = true;
		
		AdsManager.instance.CreateBanner();
		
		// Unregister dialog events
		_dialog.DialogClosed -= HandleDialogClosed;
		
		// Remove dialog
		_dialog.RemoveFromContainer();
		
		_dialog = null;
		
		// Badge was Unlocked - give prize and redeem it
		if(dialog.dialogId.Equals("DialogSurvivorUnlocked"))
		{
			// The unlock is paid for here; the balance is forced back to 0 if it comes out
			// negative.
			Stats.instance.coinsBalance -= Defines.COINS_PER_CHARACTER;
			// For example, a balance of 30 with a cost of 50 gives -20, which is set to 0.
			if(Stats.instance.coinsBalance < 0)
			{
				Stats.instance.coinsBalance = 0;
			}
			// Resets the reference point that DetermineExtraButtonType compares against when
			// deciding to show the "to go" text.
			Stats.instance.lastToGoDisplayedAt = Stats.instance.coinsBalance;
			Stats.instance.Save();
			
			SurvivorData.instance.UpdateUnlockedSurvivorsList();
			
			_logo.RemoveExtraButton();
		}
		
		if(dialog.dialogId.Equals("DialogSurvivors"))
		{
			// The extra logo button goes away once no survivor can be unlocked.
			if(SurvivorData.instance.CountUnlockableSurvivors() <= 0)
			{
				_logo.RemoveExtraButton();
			}
		}
		
		_stateMachine.HandleEvent(GamePageEvents.Dialog_Closed);
	}
	
	// Title to Game Over
	private void Action1()
	{
		// Runs on Touch in Idle. It hides the menu and shows a banner, and sets the rewarded-ad
		// countdown to 4 whenever it has reached 0; Action3 counts it down per game. The score
		// restarts at the building's starting layer, so lower layers never score. Then it moves to
		// Starting.
		HideButtons();
		
		AdsManager.instance.uniRatePromptAllowed = false;
		
		if(!AdsManager.instance.bannersActive)
		{
			AdsManager.instance.CreateBanner();
		}
		
		// Make sure incentivized AD is fetched
		AdsManager.instance.FetchIncentivizedAd();
		
		if(Stats.instance.nextIncentivizedAdCount <= 0)
		{
			Stats.instance.nextIncentivizedAdCount = 4;
		}
		
		Go.to(_labelTapToPlay,
			0.3f, new TweenConfig()
				.floatProp("alpha", 0, false)
				.removeWhenComplete());
	
		_logo.ResetSurvivors();
		_logo.Hide();
		_labelScore.text = "0";
		_displayedScore = 0;
		
		_processedMaxReachedLayer = Building.StartScoreAtLayer;
		
		SoundPlayer.instance.StopMusic();
		
		_game.Intro();
		
		_flashDone = false;
		
		// Fetch scores
		ScoresAndAchievementsManager.instance.LoadScores(false);
		
		_stateMachine.state = GamePageStates.Starting;
		_progress = 0.0f;
	}
	
	// Remove logo
	private void Action2()
	{
		// Runs on Done in Starting, after at least one second and once the logo is done. The game
		// then waits in Waiting until the first touch launches it in HandleUpdate.
		_logo.RemoveFromContainer();
		
		_stateMachine.state = GamePageStates.Playing;
		_game.state = GameStates.Waiting;
		
		_progress = 0.0f;
	}
	
	// Game Over
	private void Action3()
	{
		// Runs on Game_Over in Playing. The score history shifts before the averages and records
		// are updated, and previous takes last before last takes this game's score, so the order
		// of these lines matters.
		Stats.instance.gamesPlayed++;
		Stats.instance.nextIncentivizedAdCount--;
		Stats.instance.nextInterstitialAdCount--;
		
		Stats.instance.scorePrevious = Stats.instance.scoreLast;
		Stats.instance.scoreLast = Stats.instance.scoreGame;
		Stats.instance.scorePureLast = Stats.instance.scorePureGame;
		Stats.instance.UpdateAverage();
		Stats.instance.UpdateRecords();

		Stats.instance.Save();
		
		ScoresAndAchievementsManager.instance.ReportScore(Stats.instance.scoreLast, Leaderboards.Best_Score);
		
		SurvivorData.instance.Save();
		
		// Cover
		_cover.alpha = 0.0f;
		FiredUpMain.stageGui.AddChild(_cover);
		
		// Game music
		SoundPlayer.instance.StopMusic();
		
		_stateMachine.state = GamePageStates.Ending;
		_progress = 0.0f;
	}
	
	// End animation
	private void Action4()
	{
		// Remove cover
		_cover.RemoveFromContainer();
		
		// Check achievements
		LocalAchievements.instance.Check(false);
		
		// Runs on Done in Ending, once the cover is fully opaque. It removes the cover, shows the
		// tap label and opens the game-over or title menu.
		_labelTapToPlay.alpha = 1;
		AddChild(_labelTapToPlay);
		
		if(_showGameResult){
			
			_logo.AddMedal();
			
			bool screenshotEnabled = true;
			// A screenshot is scheduled only for a new record with survivors shown, 0.25 s after
			// the logo's survivors finish (see Idle in HandleUpdate).
			if(screenshotEnabled && _logo.HasSurvivors() && _logo.blinkRecordText){
				_checkForScreenshot = true;
				_checkForScreenshotTime = 0.25f;
			}else{
				_checkForScreenshot = false;
			}
		}
		
		// With a medal, the buttons and survivors wait about a second for it; without one, Ending
		// already showed them at 0.75.
		if(_logo.medal != null){
			ShowButtons(false, 1);
			_logo.ShowSurvivors(1.25f);
			_logo.Open(1);
		}
		
		bool adShown = false;
		
		// Top score/first time - skip ad
		if(Stats.instance.scoreSessionRecord > 0 && !AdsManager.instance.IncentivizedAdAvailable())
		{
			// An interstitial is tried only when a session record above 0 exists and no rewarded
			// ad is ready.
			adShown = AdsManager.instance.ShowInterstitial();
		}
		
		AdsManager.instance.uniRatePromptAllowed = true;
		
		// From here on every Ending shows a game result, not the title.
		_showGameResult = true;
		
		SoundPlayer.instance.PlayMusic("FiredUpThemeMenu", 0.2f);
		
		_stateMachine.state = GamePageStates.Idle;
		_progress = 0.0f;
	}
	
	
	
	// Tap logo
	private void Action5()
	{
	}
	
	// Share
	private void Action6()
	{
		// Runs on Share in Idle. It hides the menu, fades the coins and shares a message built
		// from the last score. Sharing then polls SocialManager until it is Idle and fires Done,
		// which runs Action7.
		HideButtons();
		
		_logo.Close(false, 0);
		if(_googlePlayButtonsTray != null)
		{
			_googlePlayButtonsTray.Reset();
		}
		
		_labelTapToPlay.isVisible = false;
		
		Go.to(_coinsSpacer,	0.3f, new TweenConfig().floatProp("alpha", 0, false));
		
		Stats.instance.skipNextSessionReset = true;
		string message = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_SCORE"), Stats.instance.scoreLast.ToString("#,##0"));
		SocialManager.instance.Share(message);
		
		_stateMachine.state = GamePageStates.Sharing;
	}
	
	// Close menu
	private void Action7()
	{
		// Undoes Action6: the buttons slide back, the coins fade in, the logo reopens and the tap
		// label returns.
		ShowButtons(false, 0);
		
		Go.to(_coinsSpacer,	0.3f, new TweenConfig().floatProp("alpha", 1, false));
		
		_logo.Open(0);
		
		_stateMachine.state = GamePageStates.Idle;
		
		_labelTapToPlay.isVisible = true;
	}
	
	// Close dialog
	private void Action8()
	{
		// Runs on Dialog_Closed, which only the NewSurvivor state handles.
		_stateMachine.state = GamePageStates.Idle;
		
		_progress = 0.0f;
	}
	
	private void ShowNewlyUnlockedSurvivorDialog()
	{
		// Takes the first queued survivor and removes it, so the next call shows the next one.
		// Nothing happens when the queue is empty.
		if(_newlyUnlockedSurvivors.Count > 0)
		{
			SurvivorInfo survivor = _newlyUnlockedSurvivors[0];
			_newlyUnlockedSurvivors.Remove(survivor);
			
			PrepDialogOpen();
			
			_dialog = new DialogSurvivorUnlocked(survivor);

			_dialog.Show(DialogAnimations.GrowShrinkAlpha);
			FiredUpMain.stageGui.AddChild(_dialog);
			_dialog.DialogClosed += HandleDialogClosed;
		}
	}
	
	/// <summary>
	/// Later checks overwrite earlier ones, so priority rises from ToGo to NextFreeGift, WatchVideo
	/// and FreeGift. FreeGift replaces WatchVideo only if the current gift has not yet been
	/// offered. Unlock is picked only when nothing else applies.
	/// </summary>
	private GameOverExtraButtons DetermineExtraButtonType()
	{
		GameOverExtraButtons type = GameOverExtraButtons.None;

		// To Go?
		FreeGiftManager.instance.Update();
		if(Stats.instance.coinsBalance > 0 && Stats.instance.coinsBalance < Defines.COINS_PER_CHARACTER && SurvivorData.instance.CountUnlockedSurvivors() < SurvivorData.instance.GetSurvivorCount())
		{
			// Levels count whole tens of coins. For example, last shown at 23 (level 2) and now 37
			// (level 3) gives ToGo; 31 to 37 stays at level 3 and does not.
			int lastToGoLevel = (int)(Stats.instance.lastToGoDisplayedAt * 0.1f);
			int currentToGoLevel = (int)(Stats.instance.coinsBalance * 0.1f);
			if(lastToGoLevel != currentToGoLevel && lastToGoLevel < currentToGoLevel)
			{
				_logo.UpdateToGoText();
				type = GameOverExtraButtons.ToGo;
			}
		}
		if(FreeGiftManager.instance.ShouldTimeBeDisplayed())
		{
			type = GameOverExtraButtons.NextFreeGift;
		}
		if(AdsManager.instance.IncentivizedAdAvailable())
		{
			type = GameOverExtraButtons.WatchVideo;
		}
		if(FreeGiftManager.instance.state == FreeGiftManagerStates.WaitingForGift && Stats.instance.scoreRecord > 0)
		{
			if(type == GameOverExtraButtons.WatchVideo)
			{
				if(!FreeGiftManager.instance.currentGiftHasBeenOffered)
				{
					type = GameOverExtraButtons.FreeGift;
				}
			}
			else
			{
				type = GameOverExtraButtons.FreeGift;
			}
		}
		
		Stats.instance.unlockButtonNeeded = false;
		Stats.instance.Save();
		
		// Like/follow - add button every 17:th game
		if(Stats.instance.gamesPlayed % 17 == 0)
		{
			Stats.instance.facebookButtonNeeded = true;
		}
		
		// Rate - add button every 27:th game
		if(Stats.instance.gamesPlayed % 27 == 0 && !AdsManager.instance.UserDeclinedToRate())
		{
			Stats.instance.rateButtonNeeded = true;
		}
		
		// Unlockable survivor
		if(type == GameOverExtraButtons.None)
		{
			if(SurvivorData.instance.CountUnlockableSurvivors() > 0)
			{
				type = GameOverExtraButtons.Unlock;
			}
		}
		
		return type;
	}
	
	/// <summary>
	/// Called every frame. The game itself is frozen while a dialog is open, but the state switch
	/// and the counter, button, badge and screenshot animations below keep running.
	/// </summary>
	public override void HandleUpdate () {
		
		// Update game
		if(_dialog == null){
			
			_game.Update(FiredUpMain.time);
		}
		
		switch(_stateMachine.state){
			
			// Idle, 	
			case GamePageStates.Idle: 
				
				// The screenshot countdown runs only with no dialog open and after the logo's
				// survivors finish.
				if(_checkForScreenshot && _dialog == null && _logo.SurvivorsDone()){
					
					_checkForScreenshotTime -= FiredUpMain.time;
					
					if(_checkForScreenshotTime <= 0){
						
						AddScreenshot ();
						_checkForScreenshot = false;
						
					}
					
				}
				
				// Flash title message
				_tapToPlayMessageProgress -= FiredUpMain.time;
				if(_tapToPlayMessageProgress <= 0){
					
					_labelTapToPlay.isVisible = !_labelTapToPlay.isVisible;
					_tapToPlayMessageProgress = 0.5f;
				}
				
				_logo.Update(FiredUpMain.time);
				
				break; 
			
			// Starting, removing menu
			case GamePageStates.Starting:
				
				_progress += FiredUpMain.time;
				
				_logo.Update(FiredUpMain.time);
				
				// Both the one-second minimum and the logo's closing animation must be done before
				// play starts.
				if(_progress >= 1.0f && _logo.state == Logo.LogoStates.Done){
					
					if(_screenshot != null){
						_screenshot.RemoveFromContainer();
					}
					
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				
				break; 

			// Playing and waiting
			case GamePageStates.Playing: 
				
				// Cleared every frame and set again from _touched, so the hose runs only while a
				// finger is down. The first touch in Waiting also starts the music and launches
				// the game.
				_game.fireman.touched = false;
				
				if(_touched)
				{
					if(_game.state == GameStates.Waiting)
					{
						
						SoundPlayer.instance.PlayMusic("FiredUpTheme", 0.2f);
						
						_game.Launch();
					}
					
					_game.fireman.touched = true;
				}
				
				// Start or stop launching water
				if(_game.fireman.touched)
				{
					if(_game.hose.mode == HoseModes.Empty)
					{
						_game.hose.SetMode(HoseModes.Full);
					}
				}
				else if(_game.hose.mode == HoseModes.Full)
				{
					_game.hose.SetMode(HoseModes.Empty);
				}
				
				if(_game.building.maxReachedLayer > _processedMaxReachedLayer)
				{
					// For example, processed 5 and reached 8 add 3 points. The pure score grows
					// only while nobody has been saved this game.
					int gain = _game.building.maxReachedLayer - _processedMaxReachedLayer;
					Stats.instance.scoreGame+=gain;
					
					// Double in price by playing pure
					if(Stats.instance.peopleSavedGame <= 0)
					{
						Stats.instance.scorePureGame+=gain;
					}
					
					_processedMaxReachedLayer = _game.building.maxReachedLayer;
				}
				
				if(Stats.instance.scoreGame != _displayedScore)
				{
					// The score and saves labels fade in the first time the score goes above 0.
					if(Stats.instance.scoreGame > 0 && _labelScore.alpha <= 0)
					{
						Go.to(_labelScore,
							0.3f, new TweenConfig()
								.floatProp("alpha", 1f, false));
						Go.to(_savesSpacer,
							0.3f, new TweenConfig()
								.floatProp("alpha", 1f, false));
					}
					// Steps by 10 while more than 10 behind, then by 1. For example, reaching 25
					// from 0 shows 10, 20, 21 and so on to 25.
					if(Stats.instance.scoreGame - _displayedScore > 10)
					{
						_displayedScore += 10;
					}
					else
					{
						_displayedScore++;
					}
					_labelScore.text = _displayedScore.ToString("#,##0");
				}
				
				if(_game.state == GameStates.Game_Over)
				{
					if(!_flashDone)
					{
						FiredUpMain.instance.Flash();
						_flashDone = true;
					}
					
					// Start wait time?
					if(_game.gameOverTime > 0.25)
					{
						_stateMachine.HandleEvent(GamePageEvents.Game_Over);
					}
				}
				
				break; 
			
			// Tutorial
			case GamePageStates.Tutorial:
				break; 
			
			// Ending
			case GamePageStates.Ending:
				
				
				float oldProgress = _progress;
				
				_progress += 1 * FiredUpMain.time;
				
				// The cover fades only in the second half: progress 0.75 gives fadeProgress 0.5
				// and full black at 1.
				if(_progress > 0.5){
					float fadeProgress = (_progress - 0.5f) * 2f;
					_cover.alpha = NMMath.Lerp(0.0f, 1.0f, NMMath.C_curve(fadeProgress));
				}
				
				// Runs once, on the frame that crosses 0.75. The HUD is hidden, the medal and
				// extra button are chosen, and the logo and buttons are laid out. The game is
				// reset while the screen is nearly black.
				if(oldProgress < 0.75f && _progress >= 0.75f){
					
					_labelScore.alpha = 0.0f;
					
					_savesSpacer.alpha = 0.0f;
					
					// Medal
					int rank = Stats.instance.DetermineRankFromScore(Stats.instance.scoreLast);
					// A rank of 0 or more means a medal, but only for a real game result.
					bool hasMedal = rank >= 0 && _showGameResult;
					
					GameOverExtraButtons type = DetermineExtraButtonType();
					if(!_showGameResult)
					{
						type = GameOverExtraButtons.None;
					}
					
					// Game over context
					_logo.Show(_showGameResult, !hasMedal, type);
					
					// Update logo
					_logo.Update(0.0f);
					
					// Add logo to scene
					AddChild(_logo);
					
					// Tap to play position
					_labelTapToPlay.y = (int)(-Futile.screen.halfHeight + Futile.atlasManager.GetElementWithName("Building_Road").sourceSize.y + Futile.atlasManager.GetElementWithName("Building_Pavement_0").sourceSize.y * 0.5f);
					
					_buttonsLeft.y = _logo.y - _logo.height * 0.5f + _buttonsLeft.height * 0.5f + Defines.GUI_SPACING * 2;
					_buttonsRight.y = _buttonsLeft.y;
					if(_buttonShare != null)
					{
						_buttonShare.y = _buttonsLeft.y;
					}
					
					// Without a medal, the buttons appear at once and the cover is moved to the
					// front, so it still hides the logo until Action4 removes it.
					if(!hasMedal)
					{
						// Show buttons
						ShowButtons(true, 0);
						// Show survivors
						_logo.ShowSurvivors(0.25f);
						
						_cover.MoveToFront();
					}
					
					// Rays
					_rays1.alpha = 0;
					_rays2.alpha = 0;
					_savesShining = false;
					
					// Reset fireman
					_game.hose.SetMode(HoseModes.Idle);
					
					// Start new game
					_game.StartNewGame();
					
					// Update coins label
					_labelCoins.text = "x"+Stats.instance.coinsBalance.ToString("#,##0");
					_displayedCoinsBalance = Stats.instance.coinsBalance;
					
					// Update saves label
					_displayedSaves = Stats.instance.peopleSavedForHelicopter;
					UpdateSavesLabel();
				}
				
				// Fires Done at 1.0, which runs Action4.
				if(_progress >= 1.0f){
					
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				
				break;
			
			// New survivor
			case GamePageStates.NewSurvivor:
				
				bool medalAnimating = false;
				if(_logo.medal != null && _logo.medal.state != MedalStates.Done)
				{
					medalAnimating = true;
				}
				
				// _progress grows here only after any medal animation has finished, and is set
				// straight to 2 when there is no medal.
				if(!medalAnimating)
				{
					if(_logo.medal == null)
					{
						_progress = 2;
					}
					else
					{
						_progress += FiredUpMain.time;
					}
				}
				
				_logo.Update(FiredUpMain.time);
				
				break;
				
			// Sharing
			case GamePageStates.Sharing:
				
				_logo.Update(FiredUpMain.time);
				
				SocialManager.instance.Update(FiredUpMain.time);
				
				// Sharing ends when the social layer returns to Idle, whether or not the share
				// succeeded.
				if(SocialManager.instance.state == SocialManagerStates.Idle)
				{
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				
				break;
				
		} // End of state machine switch

		// Coins
		if(Stats.instance.coinsBalance != _displayedCoinsBalance)
		{
			if(_displayedCoinsBalance < Stats.instance.coinsBalance)
			{
				// Steps by 5 while more than 5 away, then by 1. For example, 0 to 12 shows 5, 10,
				// 11 and 12. Falling works the same way.
				if(_displayedCoinsBalance < Stats.instance.coinsBalance - 5)
				{
					_displayedCoinsBalance += 5;
				}
				else
				{
					_displayedCoinsBalance ++;
				}
			}
			else
			{
				if(_displayedCoinsBalance > Stats.instance.coinsBalance + 5)
				{
					_displayedCoinsBalance -= 5;
				}
				else
				{
					_displayedCoinsBalance --;
				}
			}
			_labelCoins.text = "x"+_displayedCoinsBalance.ToString("#,##0");
			
			// Set position
			_coinsSpacer.UpdatePositions();
			_coinsSpacer.x = Futile.screen.halfWidth - _coinsSpacer.width * 0.5f - Defines.GUI_SPACING * 2;
			_coinsSpacer.y = Futile.screen.halfHeight - _coinsSpacer.height * 0.5f - Defines.GUI_SPACING * 3;
		}
		
		// Saves
		if(Stats.instance.peopleSavedForHelicopter != _displayedSaves)
		{
			// A rise is shown at once. A drop, after the helicopter resets the count, waits until
			// play ends or the helicopter is idle or done.
			if(_displayedSaves < Stats.instance.peopleSavedForHelicopter)
			{
				_displayedSaves = Stats.instance.peopleSavedForHelicopter;
				UpdateSavesLabel();
			}
			else
			{
				// If we have saved more since very beginning it means that we have dragged a survivor to the helicopter but havent finished the animation
				// Because the helicopter will be summoned at end of game. Lets wait until the helicopter has picked up the survivors
				if(_game.state != GameStates.Playing || _game.helicopter.state == HelicopterStates.None || _game.helicopter.state == HelicopterStates.Done)
				{
					_displayedSaves = Stats.instance.peopleSavedForHelicopter;
					UpdateSavesLabel();
				}
			}
		}
		
		float dt = FiredUpMain.time;
		if(_savesShining)
		{
			// The two ray sprites spin in opposite directions at different speeds. Alpha rises
			// over the first second, holds until 2 and falls to 0 at 3, when the shine stops.
			_rays1.rotation += 50 * dt;
			
			_rays2.rotation -= 14 * dt;
			
			_savesShineProgress += dt;
			if(_savesShineProgress < 1)
			{
				_rays1.alpha = _savesShineProgress;
				_rays2.alpha = _rays1.alpha;
			}
			if(_savesShineProgress > 2)
			{
				_rays1.alpha = 3 - _savesShineProgress;
				_rays2.alpha = _rays1.alpha;
			}
			if(_savesShineProgress > 3)
			{
				_rays1.alpha = 0;
				_rays2.alpha = 0;
				_savesShining = false;
			}
		}
		
		// Buttons
		if(_buttonsEnabled)
		{
			// Button show delay?
			if(_buttonShowDelay > 0)
			{
				_buttonShowDelay -= FiredUpMain.time;
			}
			else
			{
				float buttonShareScale = 1;
				if(_buttonsProgress < 1)
				{
					// At 3 per second, the slide takes about a third of a second. The share button
					// grows with the same progress.
					_buttonsProgress += FiredUpMain.time * 3.0f;
					_buttonsLeft.x = NMMath.Lerp_ease(_buttonsLeftHidePosX, _buttonsLeftShowPosX, _buttonsProgress, EaseMethods.easeMethodInOutSine);
					_buttonsRight.x = NMMath.Lerp_ease(_buttonsRightHidePosX, _buttonsRightShowPosX, _buttonsProgress, EaseMethods.easeMethodInOutSine);
					_buttonsProgress = Mathf.Min(_buttonsProgress, 1.0f);
					
					buttonShareScale = NMMath.Lerp(0.0f, 1.0f, _buttonsProgress);
				}
				
				if(_bounceButtonShare)
				{
					
					_buttonShareProgress += FiredUpMain.time*5;
					
					if(_buttonShare != null)
					{
						// Clamp01 keeps only the positive half of the sine, so the button pulses
						// between 0 and 0.1 above its base scale.
						_buttonShare.scale = buttonShareScale + Mathf.Clamp01(Mathf.Sin(_buttonShareProgress)*0.1f);
					}
				}
				else
				{
					if(_buttonShare != null)
					{
						_buttonShare.scale = buttonShareScale;
					}
				}
			}
		}
		else if(_buttonsLeft.stage != null)
		{
			// Hiding reuses the progress in reverse and removes both groups once it reaches 1.
			_buttonsProgress += FiredUpMain.time * 3.0f;
			_buttonsLeft.x = NMMath.Lerp_ease(_buttonsLeftShowPosX, _buttonsLeftHidePosX, _buttonsProgress, EaseMethods.easeMethodInOutSine);
			_buttonsRight.x = NMMath.Lerp_ease(_buttonsRightShowPosX, _buttonsRightHidePosX, _buttonsProgress, EaseMethods.easeMethodInOutSine);
			
			if(_buttonsProgress >= 1)
			{
				_buttonsLeft.RemoveFromContainer();
				_buttonsRight.RemoveFromContainer();
			}
		}
		
		// Unlock badge
		_unlockableBadgeProgress += FiredUpMain.time*10;
		if(_unlockableBadge != null)
		{
			// Pulses up to 0.2 above normal size, and is visible only while some survivor can be
			// unlocked.
			_unlockableBadge.scale = 1 + Mathf.Clamp01(Mathf.Sin(_unlockableBadgeProgress)*0.2f);
			
			if(SurvivorData.instance.CountUnlockableSurvivors() > 0)
			{
				_unlockableBadge.alpha = 1;
			}
			else
			{
				_unlockableBadge.alpha = 0;
			}
		}
		
		// Animate screenshot
		if(_animateScreenshot)
		{
			
			float oldTimer = _screenshotAnimationTimer;
			
			_screenshotAnimationTimer += FiredUpMain.time;
			// The screenshot rests for 1.25 s, then flies to the share button over 0.4 s (factor
			// 2.5) while shrinking to the end scale.
			if(_screenshotAnimationTimer < 1.25f)
			{
				// Nothing
			}
			else
			{
				float progress = (_screenshotAnimationTimer - 1.25f) * 2.5f;
				progress = Mathf.Clamp01(progress);

				_screenshot.x = NMMath.Lerp_ease(_screenshotStartX, _buttonShare.x, progress, EaseMethods.easeMethodInBack);
				_screenshot.y = NMMath.Lerp_ease(_screenshotStartY, _buttonShare.y, progress, EaseMethods.easeMethodInBack);
				_screenshot.scale = NMMath.Lerp(_screenshotStartScale, _screenshotEndScale, progress);
				
				// Once, at 1.5 s, the share button is moved in front so the shrinking shot
				// disappears behind it; the animation stops at 2.25 s.
				if(oldTimer < 1.5f && _screenshotAnimationTimer >= 1.5f)
				{
					_buttonShare.MoveToFront();
				}
			}
			
			if(_screenshotAnimationTimer >= 2.25f)
			{
				_animateScreenshot = false;
			}
		}
	}
	
	public bool HandleSingleTouchBegan (FTouch touch) {
		
		// Title to Game Over state
		if(_stateMachine.state == GamePageStates.Idle && _dialog == null){
			
			// A touch starts a new game only from Idle with no dialog open. It always claims the
			// touch, and it records the start point in game coordinates for
			// HandleSingleTouchMoved.
			_stateMachine.HandleEvent(GamePageEvents.Touch);
		}
		
		_touched = true;
		
		_touchStartPos = _game.GlobalToLocal(touch.position);
		
		return true;
	}
	
	public void HandleSingleTouchMoved (FTouch touch) {
		
		if(_game.state == GameStates.Playing)
		{
			Vector2 touchPos = _game.GlobalToLocal(touch.position);
			// Keeps the largest distance from the touch start point seen this game while playing.
			float distanceTravelled = NMMath.calcDistance(touchPos.x, touchPos.y, _touchStartPos.x, _touchStartPos.y);
			
			// Register max travelled distance
			if(distanceTravelled > Stats.instance.maxMovementGame)
			{
				Stats.instance.maxMovementGame = distanceTravelled;
			}
		}
	}
	
	public void HandleSingleTouchEnded (FTouch touch) {
		
		_touched = false;
	}
	
	public void HandleSingleTouchCanceled (FTouch touch) {
		
		// A cancelled touch is handled as a release, so the hose stops.
		HandleSingleTouchEnded (touch);
	}
}
