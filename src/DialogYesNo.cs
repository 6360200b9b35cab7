/*
this is a small confirmation dialog usually displayed over other dialogs
*/
using System;
using UnityEngine;

/// <summary>
/// A modal dialog with a header, wrapped text and up to two buttons. The optional no button is
/// placed left of the yes button. It closes on either button or on Escape, and stores the pressed
/// button's data for the caller.
/// </summary>
public class DialogYesNo : Dialog
{
	private DialogBackground _background;
	
	private FLabelShadow _header;
	private FLabelWrap _text;
	private FButton _buttonNo;
	private FButton _buttonYes;
	
	public DialogYesNo(string header, string text, string yes, string no = null) : base("DialogYesNo")
	{		
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		
		FSpacer vSpacer = new FSpacer(FSpacerType.Vertical, false);
		vSpacer.spacing = Defines.GUI_SPACING * 2.0f;
		vSpacer.marginTop = Defines.GUI_SPACING * 0.0f;
		vSpacer.marginBottom = Defines.GUI_SPACING * 0.0f;
		vSpacer.marginLeft = Defines.GUI_SPACING * 7;
		vSpacer.marginRight = Defines.GUI_SPACING * 7;
		AddChild(vSpacer);	
		
		// Header
		_header = Effects.CreateHeader(header);
		vSpacer.AddStaticChild(_header);
		
		// Text
		_text = new FLabelWrap("Font", text, Futile.screen.width - Defines.GUI_SPACING * 8);
		_text.color = Defines.TEXT_COLOR;
		vSpacer.AddChild(_text);
		
		FSpacer hSpacer = new FSpacer(FSpacerType.Horizontal, false);
		hSpacer.spacing = Defines.GUI_SPACING;
		hSpacer.marginTop = Defines.GUI_SPACING;
		hSpacer.marginBottom = Defines.GUI_SPACING;
	
		vSpacer.AddChild(hSpacer);
		
		// A button is created only for a non-null, non-empty caption. Passing null or "" leaves
		// that field null, so every later use of the buttons checks for null first.
		if (no != null && !no.Equals(string.Empty))
		{
			_buttonNo = Effects.CreateBigButton("Button_Red", no);
			_buttonNo.data = "No";
			hSpacer.AddChild(_buttonNo);
		}
	
		if (yes != null && !yes.Equals(string.Empty))
		{
			_buttonYes = Effects.CreateBigButton("Button_Green", yes);
			_buttonYes.data = "Yes";
			hSpacer.AddChild(_buttonYes);
		}

		hSpacer.UpdatePositions();
		// The inner row must be laid out first so that its size is final when the outer spacer
		// stacks it.
		vSpacer.UpdatePositions();
		
		// Background
		_background = new DialogBackground((int)vSpacer.width, (int)vSpacer.height);
	
		AddChild(_background);
		_background.MoveToBack();
		
		vSpacer.y -= _background.headerHeight * 0.5f;
		_header.y = _background.height * 0.5f;
		
		// FitToScreen receives the content height, presumably to size the dialog for the screen.
		FitToScreen(vSpacer.height);
	}
	
	private void HandleButtonRelease(FButton button)
	{
		Hide(DialogAnimations.GrowShrinkAlpha);
		// With no button defined, the Escape path passes null and the stored data is null.
		_lastPressedButtonData = button != null ? button.data : null;
		
		if (_buttonYes != null)
		{
			_buttonYes.SignalRelease -= HandleButtonRelease;
		}
		
		if (_buttonNo != null)
		{
			_buttonNo.SignalRelease -= HandleButtonRelease;
		}
	}	
	
	/// <summary>
	/// Button handlers are attached only once the dialog has finished opening and are detached on
	/// the first release, so a button can close the dialog only once.
	/// </summary>
	public override void Opened()
	{
		if (_buttonYes != null)
		{
			_buttonYes.SignalRelease += HandleButtonRelease;
		}
		
		if (_buttonNo != null)
		{
			_buttonNo.SignalRelease += HandleButtonRelease;
		}
	
		base.Opened();
	}   
    
    public override void HandleUpdate()
    {
    	base.HandleUpdate();
		
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            HandleButtonRelease(_buttonNo);
        }
    }
}
