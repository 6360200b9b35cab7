/*
 * Shows a non-interactive panel for one survivor, used as the picture behind a share action. The
 * constructor lays out a logo header, a window frame, the posed survivor and two additive ray
 * sprites, then sizes a full-width background to the content. Each frame, HandleUpdate animates
 * the survivor and spins the rays in opposite directions. It fades the rays in after a short delay
 * and fades them out later. The dialog closes through HandleButtonRelease, which Escape also
 * triggers.
 */
using UnityEngine;

public class DialogSurvivorUnlocked : Dialog
{
	private DialogBackground _background;
	
	/// <summary>
	/// Only read in this file, never assigned here. The Opened and HandleButtonRelease
	/// subscriptions therefore depend on it being set elsewhere.
	/// </summary>
	private FButton _buttonOke;
	
	private Survivor _survivor;
	
	private FSprite _shine1;
	private FSprite _shine2;
	
	/// <summary>
	/// Seconds counted up to 0.2 before the rays fade in; once reached, _shineProgress starts
	/// counting.
	/// </summary>
	private float _shineDelay;
	/// <summary>
	/// Seconds counted up to 1.2 after the delay, then the rays fade out. The rays are visible from
	/// about 0.2 s to 1.4 s after the first update.
	/// </summary>
	private float _shineProgress;
	
	public DialogSurvivorUnlocked(SurvivorInfo survivorInfo) : base("DialogSurvivorUnlocked")
	{		
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		
		FSpacer vSpacer = new FSpacer(FSpacerType.Vertical, false);
		vSpacer.spacing = Defines.GUI_SPACING;
		vSpacer.marginTop = Defines.GUI_SPACING * 0.0f;
		vSpacer.marginBottom = Defines.GUI_SPACING * 0.0f;
		vSpacer.marginLeft = Defines.GUI_SPACING * 7;
		vSpacer.marginRight = Defines.GUI_SPACING * 7;
		AddChild(vSpacer);	
		
		// Header
		FSprite header = new FSprite("Logo");				
		vSpacer.AddStaticChild(header);
		
		// Big skip
		FSprite bigSkipUp = new FSprite("Blank");
		bigSkipUp.alpha = 0.0f;
		bigSkipUp.height = 5;
		vSpacer.AddChild(bigSkipUp);
		
		_shine1 = new FSprite("Rays");
		_shine1.shader = FShader.Additive;
		_shine1.scale = 1.15f;
		_shine1.alpha = 0.0f;
		_shine1.rotation = -45.0f;
		// Static children are not stacked by the spacer; the rays and survivor are positioned by
		// hand after UpdatePositions.
		vSpacer.AddStaticChild(_shine1);
		
		_shine2 = new FSprite("Rays");
		_shine2.shader = FShader.Additive;
		_shine2.scale = 1.15f;
		_shine2.alpha = 0.0f;
		_shine2.rotation = -90.0f;
		vSpacer.AddStaticChild(_shine2);
		
		_survivor = new Survivor();
		_survivor.baseScale = 0.9f;
		_survivor.Reset(0.75f, survivorInfo.survivorId);
		_survivor.Finish();
		vSpacer.AddStaticChild(_survivor);
		
		FSprite windowSprite = new FSprite("Window_Unlock");
		vSpacer.AddChild(windowSprite);
		// Draws the window behind the first ray sprite, so both rays and the survivor added before
		// it render on top of the frame.
		windowSprite.MoveBehindOtherNode(_shine1);
		
		// Big skip
		FSprite bigSkipMiddle = new FSprite("Blank");
		bigSkipMiddle.alpha = 0.0f;
		bigSkipMiddle.height = 5;
		vSpacer.AddChild(bigSkipMiddle);
		
		// Must run before the placement below, because windowSprite.x/y are only valid once the
		// spacer has stacked its children.
		vSpacer.UpdatePositions();
		
		_survivor.x = windowSprite.x;
		// Stands the survivor 18 units above the window's bottom edge. The result is stored as
		// baseY.
		_survivor.y = windowSprite.y - windowSprite.height * 0.5f + 18;
		_survivor.baseY = _survivor.y;
		
		_shine1.x = windowSprite.x;
		_shine1.y = windowSprite.y;
		_shine2.x = windowSprite.x;
		_shine2.y = windowSprite.y;
		
		// Background spans the full screen width but only the stacked content height.
		_background = new DialogBackground((int)Futile.screen.width, (int)vSpacer.height);
	
		AddChild(_background);
		_background.MoveToBack();
		
		// Shifts content down by half the background's header strip, then pins the logo 3 units
		// below the background's top edge.
		vSpacer.y -= _background.headerHeight * 0.5f;
		header.y = _background.height * 0.5f - 3;
		
		FitToScreen(vSpacer.height);
	}
	
	private void HandleButtonRelease(FButton button)
	{
		Hide(DialogAnimations.GrowShrinkAlpha);
		// A null button, such as the Escape path passing an unset _buttonOke, records null as the
		// pressed data.
		_lastPressedButtonData = button != null ? button.data : null;
		
		if (_buttonOke != null)
		{
			_buttonOke.SignalRelease -= HandleButtonRelease;
		}
	}	
	
	public override void Opened()
	{
		if (_buttonOke != null)
		{
			_buttonOke.SignalRelease += HandleButtonRelease;
		}
	
		base.Opened();
	}   
    
    public override void HandleUpdate()
    {
    	base.HandleUpdate();
    	_survivor.Update(FiredUpMain.time);
		
    	// Two-phase timer. Phase one waits 0.2 s, then tweens both rays to full alpha over 0.1 s.
    	// Phase two then counts 1.2 s and fades them to zero over 0.2 s. After that, both counters
    	// stay at their limits and no further tweens start.
    	if (_shineDelay < 0.2f)
    	{    		
    		_shineDelay += FiredUpMain.time;
    		
    		if (_shineDelay >= 0.2f)
    		{
				Go.to(_shine1, 0.1f, new TweenConfig().floatProp("alpha", 1.0f, false));
				Go.to(_shine2, 0.1f, new TweenConfig().floatProp("alpha", 1.0f, false));
    		}
    	}
    	else 
    	{
    		if (_shineProgress < 1.2f)
    		{
    			_shineProgress += FiredUpMain.time;
    			
    			if (_shineProgress >= 1.2f)
    			{
					Go.to(_shine1, 0.2f, new TweenConfig().floatProp("alpha", 0.0f, false));
					Go.to(_shine2, 0.2f, new TweenConfig().floatProp("alpha", 0.0f, false));
    			}
    		}
    	}
    	
    	// Rotation keeps running even while the rays are invisible; the two different rates make
    	// the ray patterns drift against each other.
    	_shine1.rotation += 53.0f * FiredUpMain.time;
    	_shine2.rotation -= 23.0f * FiredUpMain.time;
    	
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            HandleButtonRelease(_buttonOke);
        }
    }
}
