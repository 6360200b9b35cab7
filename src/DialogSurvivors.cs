/*
 * Shows a scrollable grid of every survivor, two per row, with a live coin counter and a close
 * button pinned near the top of the screen. Each row holds SurvivorView cells whose buy and share
 * events are handled here. A purchase spends coins, saves the unlock and swaps in an animated
 * unlocked cell. A share opens a DialogSurvivorUnlocked and polls SocialManager until it goes
 * idle, then hides that dialog. Scrolling uses an RXScroller driven by single-touch drags. The
 * scroll position is stored in a static field, so the next instance reopens at the same place.
 */
using UnityEngine;

public class DialogSurvivors : Dialog, FCapturedTouchableInterface, FSingleTouchableInterface
{
	private FLabelShadow _header;
	
	private DialogBackground _background;
	
	private FButtonScale _buttonClose;
	private FSprite _headerBar;
	/// <summary>
	/// Shared across instances. float.MaxValue means never closed yet; the constructor clamps it to
	/// boundsMax, which shows the top of the list.
	/// </summary>
	private static float _lastScrollPosition = float.MaxValue;
	/// <summary>
	/// Resting y of the close button, level with the header. Update never lets the button rise
	/// above it.
	/// </summary>
	private float _maxButtonCloseY;
	
	private FSpacer _coinsSpacer;
	private FLabelShadow _labelCoins;
	/// <summary>
	/// Balance currently shown by the label. Update steps it toward Stats.instance.coinsBalance
	/// instead of jumping, giving a counting effect.
	/// </summary>
	int _displayedCoinsBalance;
	
	private RXScroller _scroller;
	private float _scrollSpeed;
	private float _scrollStartX;
	private float _scrollStartY;
	private float _scrollPreviousY;
	private float _boundsMin;
	private float _boundsMax;
	
	// Share
	private bool _sharing;
	private DialogSurvivorUnlocked _dialogShare;
	
	public DialogSurvivors() : base("DialogSurvivors")
	{		
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		// Presumably lets taps on the darkened area pass through to the scroll handling.
		_darkenConsumesClicks = false;
		
		FSpacer vSpacer = new FSpacer(FSpacerType.Vertical, false);
		vSpacer.spacing = Defines.GUI_SPACING * 2.0f;
		vSpacer.marginTop = Defines.GUI_SPACING * 2.0f;
		vSpacer.marginBottom = Defines.GUI_SPACING * 2.0f;
		vSpacer.marginLeft = Defines.GUI_SPACING * 7;
		vSpacer.marginRight = Defines.GUI_SPACING * 7;
		// Children are added one by one and positioned with a single UpdatePositions call once all
		// are in.
		vSpacer.autoUpdate = false;
		AddChild(vSpacer);
		
		float lineWidth = Futile.screen.width - Defines.GUI_SPACING * 8;
		
		// Header
		_header = Effects.CreateHeader(TextManager.GetInstance().GetText("SURVIVORS"));
		vSpacer.AddStaticChild(_header);
		
		// Survivors unlocked 
		string survivorsUnlocked = TextManager.GetInstance().GetText("SURVIVORS_UNLOCKED") + " " + SurvivorData.instance.CountUnlockedSurvivors() + "/" + SurvivorData.instance.GetSurvivorCount();
		FLabel survivorsUnlockedLabel = new FLabel("Font", survivorsUnlocked);
		survivorsUnlockedLabel.color = Defines.TEXT_COLOR;
		Effects.ScaleToFitWidth(survivorsUnlockedLabel, lineWidth);
		vSpacer.AddChild(survivorsUnlockedLabel);
		
		SurvivorInfo survivor1 = null;
		SurvivorInfo survivor2 = null;
		
		// Steps by two so each row gets survivors i and i+1. With an odd count, the last row gets
		// a null second slot, e.g. 5 survivors give rows (0,1), (2,3), (4,null).
		for (int i = 0; i < SurvivorData.instance.GetSurvivorCount(); i +=2)
		{
			survivor1 = SurvivorData.instance.GetSurvivorInfo(i);
			if (i + 1 < SurvivorData.instance.GetSurvivorCount())
			{
				survivor2 = SurvivorData.instance.GetSurvivorInfo(i + 1);
			}
			else
			{
				survivor2 = null; 
			}
			
			AddSurvivorsToSpacer(vSpacer, lineWidth, survivor1, survivor2);
		}
		
		// Blank ----
		FSprite bigSkipDown = new FSprite("Blank");
		bigSkipDown.height = 10;
		bigSkipDown.alpha = 0.0f;
		vSpacer.AddChild(bigSkipDown);
		
		
		vSpacer.UpdatePositions();
		
		// Background
		_background = new DialogBackground((int)vSpacer.width, (int)vSpacer.height);
		AddChild(_background);
		_background.MoveToBack();
		
		// Scrolling exists only when the dialog is taller than the screen. Otherwise _scroller
		// stays null, and touch handling is never hooked up in HandleAddedToStage.
		if (_background.height > Futile.screen.height)
		{
			// Bounds are chosen so that scroll position p places the dialog at y = -p. For
			// example, with a half screen height of 240 and a background of 800, the bounds are
			// -160 - 2s and 160 + 2s, with s = GUI_SPACING. At the upper bound the background's
			// top sits 2s below the screen top; at the lower bound its bottom sits 2s above the
			// screen bottom.
			_scroller = new RXScroller(0.0f, (Futile.screen.halfHeight - _background.height * 0.5f - Defines.GUI_SPACING * 2), 
										(-Futile.screen.halfHeight + _background.height * 0.5f + Defines.GUI_SPACING * 2));
										
			float position = _lastScrollPosition;
			position = Mathf.Min(position, _scroller.boundsMax);
										
			_scroller.SetPos(position);
		}
		
		vSpacer.y -= _background.headerHeight * 0.5f;
		_header.y = _background.height * 0.5f;
		
		_headerBar = new FSprite("Blank");
		_headerBar.color = Color.black;
		// Only an initial value; Update recomputes the bar's alpha every frame from how far the
		// close button has moved.
		_headerBar.alpha = _scroller == null ? 0 : 0.3f;
		_headerBar.width = Futile.screen.width * 2;
		_headerBar.height = (_header.textRect.height * _header.scale) + 10;
		_headerBar.y = _header.y;
		vSpacer.AddStaticChild(_headerBar);
		
		// Close Button
		_buttonClose = new FButtonScale("Button_Close", 10.0f);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3);
        _buttonClose.data = "Close";
		_buttonClose.x = _background.width * 0.5f - _buttonClose.sprite.width * 0.75f;
		_buttonClose.y = _header.y;
		_maxButtonCloseY = _buttonClose.y;
		vSpacer.AddStaticChild(_buttonClose);
		
		_coinsSpacer = new FSpacer(FSpacerType.Horizontal, false);
		_coinsSpacer.spacing = 0.0f;
		
		FSprite coin = new FSprite("Medal");
        _coinsSpacer.AddChild(coin);

		_labelCoins = new FLabelShadow("Font", "x" + Stats.instance.coinsBalance.ToString("#,##0"));
		_labelCoins.shadowOffsetX = 2.0f;
		_labelCoins.shadowOffsetY = -2.0f;
		_displayedCoinsBalance = Stats.instance.coinsBalance;
		_labelCoins.color = Defines.TEXT_HIGHSCORE_COLOR;
		_coinsSpacer.AddChild(_labelCoins);

		_coinsSpacer.UpdatePositions();
		vSpacer.AddStaticChild(_coinsSpacer);
		// Aligns the coin group's left edge to 2 spacing units from the screen's left edge;
		// recomputed in Update whenever the text width changes.
		_coinsSpacer.x = - Futile.screen.halfWidth + _coinsSpacer.width * 0.5f + Defines.GUI_SPACING * 2;
		_coinsSpacer.y = _buttonClose.y;
		
		_header.MoveToFront();
		// Space left for the title between the close-button areas. If the header is wider, only
		// its horizontal scale is reduced, so its height stays unchanged.
		float width = _background.width - _buttonClose.sprite.width * 2.0f - _buttonClose.sprite.width * 0.75f;
		if (_header.width > width)
		{
			_header.scaleX = width / _header.width;
		}
	}
	
	/// <summary>
	/// Builds one horizontal row of up to two cells and wires each cell's buy and share events to
	/// this dialog. Null survivors are skipped, so a row can hold a single cell.
	/// </summary>
	private void AddSurvivorsToSpacer(FSpacer spacer, float lineWidth, SurvivorInfo survivor1, SurvivorInfo survivor2)
	{
		FSpacer hSpacer = new FSpacer(FSpacerType.Horizontal, false);	
		
		if (survivor1 != null)
		{
			SurvivorView SurvivorView1 = new SurvivorView(survivor1);
			hSpacer.AddChild(SurvivorView1);
			SurvivorView1.SurvivorBought += SurvivorBought;
			SurvivorView1.SurvivorShared += SurvivorShared;
		}
		
		if (survivor2 != null)
		{
			SurvivorView SurvivorView2 = new SurvivorView(survivor2);
			hSpacer.AddChild(SurvivorView2);
			SurvivorView2.SurvivorBought += SurvivorBought;
			SurvivorView2.SurvivorShared += SurvivorShared;
		}
		
		hSpacer.UpdatePositions();
		spacer.AddChild(hSpacer);
	}
	
	private void SurvivorBought(SurvivorView survivorView)
	{
		SurvivorInfo survivorInfo = survivorView.survivorInfo;
		
		// Buying needs a balance at least equal to the price. The clamp below keeps the stored
		// balance from going negative, and Stats is saved before the unlock is recorded.
		if (survivorInfo.price <= Stats.instance.coinsBalance)
		{
			Stats.instance.coinsBalance -= survivorInfo.price;
			if (Stats.instance.coinsBalance < 0)
			{
				Stats.instance.coinsBalance = 0;
			}
			
			Stats.instance.Save();

			survivorInfo.unlocked = true;
			SurvivorData.instance.UpdateUnlockedSurvivorsList();
			SurvivorData.instance.Save();
					
			// The unlocked replacement is added as a child of the old locked cell, so it takes the
			// same spot in the row. It is created with the share button enabled, and only its
			// share event is wired.
			SurvivorView SurvivorViewNew = new SurvivorView(survivorInfo, true);
			SurvivorViewNew.SurvivorShared += SurvivorShared;
			survivorView.AddChild(SurvivorViewNew);	
			
			// Hides the old cell's background and shrinks away its buy button, then starts rays,
			// sound and the pose reset on the new cell.
			survivorView.Bought();
			SurvivorViewNew.DoUnlockAnimation();
		}
		else
		{			
			// Passing null for the no text makes DialogYesNo build a single button labelled with
			// the OK text.
			DialogYesNo dialogYesNo = new DialogYesNo(TextManager.GetInstance().GetText("COINS"), TextManager.GetInstance().GetText("COINS_TEXT"), TextManager.GetInstance().GetText("OK"), null);
			// Offsetting by -y cancels the scroll offset of this dialog, so the child dialog
			// appears centred on the screen.
			dialogYesNo.y = - y;
			dialogYesNo.Show(DialogAnimations.GrowShrinkAlpha);
			AddChild(dialogYesNo);	
		}
	}
	
	private void SurvivorShared(SurvivorView survivorView)
	{		
		_dialogShare = new DialogSurvivorUnlocked(survivorView.survivorInfo);
		_dialogShare.y = - y;
		_dialogShare.Show(DialogAnimations.GrowShrinkAlpha);
		AddChild(_dialogShare);	
		
		string shareText = TextManager.GetInstance().GetText("SHARE_TEXT_RESIDENT"); 
		// Set before sharing starts. The share dialog stays up until Update sees SocialManager
		// return to Idle.
		Stats.instance.skipNextSessionReset = true;
		SocialManager.instance.Share(shareText);
		_sharing = true;
	}
	
	/// <summary>
	/// Builds a row of a text-coloured badge sprite followed by a label at 0.7 scale, then appends
	/// it to the given spacer.
	/// </summary>
	private void AddLegendLineToSpacer(FSpacer spacer, string badgeElement, string text)
	{
		FSpacer hSpacer = new FSpacer(FSpacerType.Horizontal, false);
		hSpacer.spacing = Defines.GUI_SPACING;
		
		FSprite badge = new FSprite(badgeElement);
		badge.color = Defines.TEXT_COLOR;
		hSpacer.AddChild(badge);
		
		FLabel label = new FLabel("Font", text);
		label.scale = 0.7f;
		label.color = Defines.TEXT_COLOR;
		hSpacer.AddChild(label);
		
		hSpacer.UpdatePositions();
		spacer.AddChild(hSpacer);
	}
	
	public override void Show(DialogAnimations animation)
	{
		base.Show(animation);
	}
	
	/// <summary>
	/// Touch input is enabled only when a scroller exists, which keeps the touch handlers from
	/// using a null _scroller.
	/// </summary>
	public override void HandleAddedToStage()
	{
		if (_scroller != null)
		{
			EnableSingleTouch();
		}
		ListenForUpdate(Update);

        _buttonClose.SignalRelease += HandleButtonRelease;

        base.HandleAddedToStage();
    }
	
    /// <summary>
    /// Only the close button closes the dialog. Closing saves the scroll position for the next
    /// instance and stops touch and update handling. Because updates stop, further Escape presses
    /// do not call this again.
    /// </summary>
    private void HandleButtonRelease(FButton button)
    {
        if (button == _buttonClose)
        {
            Hide(DialogAnimations.GrowShrinkAlpha);
            _lastPressedButtonData = button.data;
			
			if (_scroller != null)
			{
	        	_lastScrollPosition = _scroller.GetPos();
				
				DisableSingleTouch();
			}
			
			RemoveListenForUpdate();
			
            _buttonClose.SignalRelease -= HandleButtonRelease;
        }        
    }
	
	public void Update()
	{		
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            HandleButtonRelease(_buttonClose);
        }
	
		if (_scroller != null)
		{
			_scroller.Update();
					
			// Moving the whole dialog by the negated scroll position is what scrolls the content.
			x = 0;
			y = -_scroller.GetPos();
		}
		
		// Targets the spot just under the screen top, expressed in scrolled coordinates. Taking
		// the minimum with the resting y means the button rides with the header until the header
		// would leave the screen, then sticks.
		_buttonClose.y = -y + Futile.screen.halfHeight - _buttonClose.sprite.height * 0.5f + Defines.GUI_SPACING;
		_buttonClose.y = Mathf.Min(_buttonClose.y, _maxButtonCloseY);
		
		if (Stats.instance.coinsBalance != _displayedCoinsBalance)
		{
			if (_displayedCoinsBalance < Stats.instance.coinsBalance)
			{
				// Moves 5 per frame while more than 5 away, then 1 per frame. For example, going
				// from 100 to 112 shows 105, 110, 111, 112.
				if (_displayedCoinsBalance < Stats.instance.coinsBalance - 5)
				{
					_displayedCoinsBalance += 5;
				}
				else 
				{
					_displayedCoinsBalance++;
				}
			}
			else
			{
				if (_displayedCoinsBalance > Stats.instance.coinsBalance + 5)
				{
					_displayedCoinsBalance -= 5;
				}
				else 
				{
					_displayedCoinsBalance--;
				}
			}
			
			_labelCoins.text = "x" + _displayedCoinsBalance.ToString("#,##0");
			
			_coinsSpacer.UpdatePositions();
			_coinsSpacer.x = - Futile.screen.halfWidth + _coinsSpacer.width * 0.5f + Defines.GUI_SPACING * 2;
		}
		
		_coinsSpacer.y = _buttonClose.y;
		
		_header.y = _buttonClose.y;
		_headerBar.y = _buttonClose.y;
		// Bar opacity grows linearly over the first 50 units the button has dropped below its rest
		// position. A drop of 25 units gives 0.175, and 50 or more gives the full 0.35.
		_headerBar.alpha = NMMath.Lerp(0.0f, 0.35f, Mathf.Clamp01((_maxButtonCloseY - _buttonClose.y) / 50));
		
		// Sharing
		if (_sharing)
		{
			// SocialManager is ticked from here only while a share is pending.
			SocialManager.instance.Update(FiredUpMain.time);
			
			if (SocialManager.instance.state == SocialManagerStates.Idle)
			{
				_sharing = false;
				_dialogShare.Hide(DialogAnimations.GrowShrinkAlpha);
			}
		}
	}
	
    /// <summary>
    /// Returning true claims the touch so that moved and ended events come to this dialog.
    /// </summary>
    public bool HandleSingleTouchBegan(FTouch touch)
    {	
    	_scroller.BeginDrag(touch.position.y);
    	
		return true;
	}
	
	public void HandleSingleTouchMoved(FTouch touch)
	{
    	_scroller.UpdateDrag(touch.position.y);
	}
	
	public void HandleSingleTouchEnded(FTouch touch)
	{
    	_scroller.EndDrag(touch.position.y);
	}
	
	/// <summary>
	/// A cancelled touch ends the drag the same way a release does.
	/// </summary>
	public void HandleSingleTouchCanceled(FTouch touch)
	{
		HandleSingleTouchEnded(touch);
	}
}
