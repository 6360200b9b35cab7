/// <summary>
/// Builds a modal statistics dialog: a row of medals for four categories, a recent-scores graph, a
/// list of name and value rows and, when social features are available, a share button, all in one
/// vertical spacer that sizes the background. Button events are subscribed while the dialog is on
/// stage and dropped while a child dialog opened from an info button is showing, then restored when
/// that child closes. Pressing share fades the close and info buttons out, and the per-frame update
/// polls the social manager until it returns to idle, then fades them back in.
/// </summary>
public class DialogStats : Dialog
{
	private DialogBackground _background;
	
	private FButtonScale _buttonClose;
	private FButtonScale _buttonShare;
	private FButtonScale _buttonInfo;
	private FButtonScale _buttonSurvivors;
	
	/// <summary>
	/// True from a share press until the social manager reports Idle; HandleUpdate only drives the
	/// share flow while it is set.
	/// </summary>
	private bool _sharing = false;
	
	private FLabel _labelRankGlobal;
	private FLabel _labelRankFriends;
	private bool _rankUpdateNeeded;
	private float _rankUpdateTimer;
	
	public DialogStats() : base("DialogStats")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
		spacer.spacing = Defines.GUI_SPACING;
		spacer.marginTop = Defines.GUI_SPACING * 1.3f;
		spacer.marginBottom = Defines.GUI_SPACING * 1;
		spacer.marginLeft = Defines.GUI_SPACING * 7;
		spacer.marginRight = Defines.GUI_SPACING * 7;
		spacer.autoUpdate = false;
		AddChild(spacer);

		// Content width for rows, graph and medals; with a 640 screen and spacing 10 it is 640 -
		// 160 = 480.
		float width = Futile.screen.width - Defines.GUI_SPACING * 16;
		
		FLabelShadow labelTitle = Effects.CreateHeader(TextManager.GetInstance().GetText("STATS"));
		spacer.AddStaticChild(labelTitle);

			FSpacer spacerMedals = new FSpacer(FSpacerType.Horizontal, false);
			spacerMedals.spacing = Defines.GUI_SPACING * 2;
			spacerMedals.autoUpdate = false;
			
				// Set when any medal gets a banner, so extra space is reserved below the row.
				bool showBanner = false;
				
				// One medal per category 0 to 3; a collected count above zero adds a banner, and
				// one at or above the second rank state value also makes the medal sparkle.
				for(int i = 0; i < 4; i++)
				{
					int rankState = Stats.instance.DetermineRankState(i);
					
					Medal medal = new Medal(i, rankState);
					
					int medalBanner = Stats.instance.medalsCollected[i];
					
					if (medalBanner > 0)
					{
						medal.AddBanner(medalBanner, rankState);
						showBanner = true;
					}
					
					if (medalBanner >= Medal.rankStatesValues[1])
					{
						medal.Sparkle();
					}

					spacerMedals.AddChild(medal);
				}
				
				spacerMedals.UpdatePositions();
				// ScaleToFitWidth is applied to the whole row against the content width, after
				// layout so the row's width is known.
				Effects.ScaleToFitWidth(spacerMedals, width);
			spacer.AddChild(spacerMedals);

			if (showBanner)
			{
				FSprite spaceMedalBanner = new FSprite("Blank");
				spaceMedalBanner.alpha = 0f;
				// Invisible sprite half the banner image's height, leaving room for banners below
				// the medals.
				spaceMedalBanner.height = Futile.atlasManager.GetElementWithName("Medal_Banner").sourceRect.height * 0.5f;
				spacer.AddChild(spaceMedalBanner);
			}

			FSpacer spacerGraph = new FSpacer(FSpacerType.Vertical, false);
			spacerGraph.spacing = Defines.GUI_SPACING;
			spacerGraph.marginBottom = Defines.GUI_SPACING;
			
				FLabel labelGraph = new FLabel("Font", TextManager.GetInstance().GetText("STATS_RECENT_SCORES"));
				labelGraph.color = Defines.TEXT_COLOR;
				
				spacerGraph.AddChild(labelGraph);
				
				// Graph fills the content width and is 75 units tall.
				ScoresGraph graph = new ScoresGraph(width, 75f);
				
				spacerGraph.AddChild(graph);
				
				spacerGraph.UpdatePositions();
				
			spacer.AddChild(spacerGraph);
			
			FSpacer spacerStats = new FSpacer(FSpacerType.Vertical, false);
			// Negative spacing pulls the stat rows 3 units into each other for a tighter list.
			spacerStats.spacing = -3f;
			
			// Info buttons are created before the rows so AddLineToSpacer can place each one after
			// its row's name.
			_buttonInfo = new FButtonScale("Button_Info", 10f);
			_buttonInfo.SetColors(Defines.TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
			
			_buttonSurvivors = new FButtonScale("Button_Info", 10f);
			_buttonSurvivors.SetColors(Defines.TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
			
				// "N1" gives one decimal, so 45.26 shows as 45.3%; "#,##0" adds group separators
				// with no decimals, so 12345 shows as 12,345 in a culture using commas.
				FLabel labelCompletion = AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_GAME_COMPLETION"), LocalAchievements.instance.CalcCompletion().ToString("N1") + "%", width, _buttonInfo);
				FLabel labelBestScore = AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_BEST_SCORE"), Stats.instance.scoreRecord.ToString("#,##0"), width);
				FLabel labelBestScoreToday = AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_TODAYS_BEST"), Stats.instance.scoreDailyRecord.ToString("#,##0"), width);
				FLabel labelBestScoreSession = AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_SESSION_BEST"), Stats.instance.scoreSessionRecord.ToString("#,##0"), width);
				FLabel labelTotalScore = AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_TOTAL_SCORE"), Stats.instance.scoreTotal.ToString("#,##0"), width);
				FLabel labelPeopleSavedTotal = AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_PEOPLE_SAVED_TOTAL"), Stats.instance.peopleSavedTotal.ToString("#,##0"), width, _buttonSurvivors);
				FLabel labelPeopleSavedRecord = AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_PEOPLE_SAVED_RECORD"), Stats.instance.peopleSavedRecord.ToString("#,##0"), width);
				FLabel labelGamesPlayed = AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_GAMES_PLAYED"), Stats.instance.gamesPlayed.ToString("#,##0"), width);

				spacerStats.UpdatePositions();
				
			spacer.AddChild(spacerStats);

			if (SocialManager.instance.areSocialFeaturesAvailable)
			{
				FSprite space2 = new FSprite("Blank");
				space2.height = 2f;
				space2.alpha = 0f;
				spacer.AddChild(space2);
				
				_buttonShare = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("SHARE"));
				spacer.AddChild(_buttonShare);
			}
			
		spacer.UpdatePositions();

		// Background takes the spacer's size truncated to int, with no title-based minimum width.
		_background = new DialogBackground((int)spacer.width, (int)spacer.height);
		AddChild(_background);
		_background.MoveToBack();
	
		FitToScreen(spacer.height);
		
		_buttonClose = new FButtonScale("Button_Close", 10f);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3f);
		_buttonClose.data = "Close";
		// Close button sits in the top right corner, 0.75 of its width in from the edge and raised
		// by half the header height.
		_buttonClose.x = _background.width * 0.5f - _buttonClose.sprite.width * 0.75f;
		_buttonClose.y = _background.height * 0.5f - _buttonClose.sprite.height * 0.75f + _background.headerHeight * 0.5f;
		spacer.AddStaticChild(_buttonClose);
		
		// Title may use the background width less 2.75 close-button widths; with a 480 background
		// and a 40 button that is 370, so a 400-wide title gets scaleX 0.925.
		float maxTitleWidth = _background.width - _buttonClose.sprite.width * 2f - _buttonClose.sprite.width * 0.75f;
		if (labelTitle.width > maxTitleWidth)
		{
			labelTitle.scaleX = maxTitleWidth / labelTitle.width;
		}
		
		// Content moves down half a header height to clear the title area.
		spacer.y -= _background.headerHeight * 0.5f;
		
		labelTitle.y = _background.height * 0.5f;
	}
	
	public override void HandleAddedToStage()
	{
		StartListening();
		
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage()
	{
		StopListening();
		
		base.HandleRemovedFromStage();
	}
	
	/// <summary>
	/// Each StartListening must be matched by a StopListening, since adding the same handler twice
	/// would run it twice per press.
	/// </summary>
	private void StartListening()
	{
		if (_buttonShare != null) _buttonShare.SignalRelease += HandleButtonRelease;
		_buttonClose.SignalRelease += HandleButtonRelease;
		_buttonInfo.SignalRelease += HandleButtonRelease;
		_buttonSurvivors.SignalRelease += HandleButtonRelease;
	}
	
	private void StopListening()
	{
		if (_buttonShare != null) _buttonShare.SignalRelease -= HandleButtonRelease;
		_buttonClose.SignalRelease -= HandleButtonRelease;
		_buttonInfo.SignalRelease -= HandleButtonRelease;
		_buttonSurvivors.SignalRelease -= HandleButtonRelease;
	}
	
	/// <summary>
	/// Adds one row with the name left and the value right, returning the value label. If name,
	/// value and optional button together exceed lineWidth the row becomes two stacked lines, name
	/// raised and value lowered by half their heights, each fitted to lineWidth; otherwise both sit
	/// on one line at opposite ends. For example 200 + 150 + 30 = 380 against 360 stacks them.
	/// </summary>
	private FLabel AddLineToSpacer(FSpacer spacer, string left, string right, float lineWidth, FButtonScale button = null)
	{
		FLabel labelLeft = new FLabel("Font", left);
		labelLeft.color = Defines.TEXT_COLOR;
		labelLeft.anchorX = 0f;
		
		FLabel labelRight = new FLabel("Font", right);
		labelRight.color = Defines.TEXT_COLOR;
		labelRight.anchorX = 1f;
		
		float buttonWidth = 0f;
		
		if (button != null)
		{
			buttonWidth = button.sprite.width;
		}
		
		// This vertical spacer is replaced by a horizontal one when the row fits on one line.
		FSpacer spacerLine = new FSpacer(FSpacerType.Vertical);
		
		if (labelLeft.textRect.width + labelRight.textRect.width + buttonWidth > lineWidth)
		{
			spacerLine.autoUpdate = false;

			Effects.ScaleToFitWidth(labelLeft, lineWidth);
			labelLeft.x = -lineWidth * 0.5f;
			labelLeft.y = labelLeft.textRect.height * 0.5f;
			spacerLine.AddChild(labelLeft);
			
			Effects.ScaleToFitWidth(labelRight, lineWidth);
			labelRight.x = lineWidth * 0.5f;
			labelRight.y = -labelRight.textRect.height * 0.5f;
			spacerLine.AddChild(labelRight);
			
			spacerLine.width = lineWidth;
			spacerLine.height = labelLeft.textRect.height + labelRight.textRect.height;
			spacer.AddChild(spacerLine);
		}
		else
		{
			spacerLine = new FSpacer(FSpacerType.Horizontal);
			spacerLine.autoUpdate = false;
			
			labelLeft.x = -lineWidth * 0.5f;
			spacerLine.AddChild(labelLeft);
			
			labelRight.x = lineWidth * 0.5f;
			spacerLine.AddChild(labelRight);
			
			spacerLine.width = lineWidth;
			spacerLine.height = labelLeft.textRect.height;
			spacer.AddChild(spacerLine);
		}
		
		if (button != null)
		{
			// The name is left anchored at labelLeft.x, so the button's centre is placed half its
			// width past the name's right edge.
			button.x = labelLeft.x + labelLeft.textRect.width + button.sprite.width * 0.5f;
			button.y = labelLeft.y;
			spacerLine.AddStaticChild(button);
		}
		
		return labelRight;
	}
	
	private void HandleButtonRelease(FButton button)
	{
		if (button == _buttonClose)
		{
			Hide(DialogAnimations.GrowShrinkAlpha);
			
			_lastPressedButtonData = button.data;
			
			if (_buttonClose != null)
			{
				// Unsubscribing the close button straight away ignores further taps while the hide
				// animation runs.
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
		else if (button == _buttonInfo)
		{
			// Listening stops while the child dialog is open, so this dialog's buttons ignore
			// presses until the child closes and StartListening runs again.
			StopListening();
			
			Dialog dialog = new DialogAchievements();
			dialog.Show(DialogAnimations.GrowShrinkAlpha);
			
			dialog.DialogClosed += delegate(Dialog closedDialog)
			{
				StartListening();
				closedDialog.RemoveFromContainer();
			};
			
			// The child goes on the global GUI stage rather than under this dialog.
			FiredUpMain.stageGui.AddChild(dialog);
		}
		else if (button == _buttonSurvivors)
		{			
			StopListening();
			
			Dialog dialog = new DialogSurvivors();
			dialog.Show(DialogAnimations.GrowShrinkAlpha);
			
			dialog.DialogClosed += delegate(Dialog closedDialog)
			{
				StartListening();
				closedDialog.RemoveFromContainer();
			};
			
			FiredUpMain.stageGui.AddChild(dialog);
		}
		else if (button == _buttonShare)
		{
			string text = TextManager.GetInstance().GetText("SHARE_TEXT_STATS");

			_sharing = true;
			
			// The three small buttons fade to transparent over 0.2 seconds during sharing;
			// HandleUpdate fades them back once the social manager is idle.
			Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 0f));
			Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 0f));
			Go.to(_buttonSurvivors, 0.2f, new TweenConfig().floatProp("alpha", 0f));
			
			Stats.instance.skipNextSessionReset = true;
			
			SocialManager.instance.Share(text);
		}
	}
	
	public override void HandleUpdate()
	{
		if (_sharing)
		{
			// The social manager is ticked from here with the game time only while a share is in
			// progress.
			SocialManager.instance.Update(FiredUpMain.time);
			
			if (SocialManager.instance.state == SocialManagerStates.Idle)
			{
				_sharing = false;
				
				Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 1f));
				Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 1f));
				Go.to(_buttonSurvivors, 0.2f, new TweenConfig().floatProp("alpha", 1f));
			}
		}
		
		base.HandleUpdate();
	}
}
