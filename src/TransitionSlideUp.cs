using UnityEngine;

public class TransitionSlideUp : TransitionSlide
{
	public TransitionSlideUp(Page fromPage, Page toPage, bool moveNewPageToBottom = false)
		: base(fromPage, toPage)
	{
		_addToStage.AddChild(_toPage);
		_addToStage.HandleFacetsChanged();
		if( moveNewPageToBottom )
		{
			_toPage.MoveToBack(); // Make sure the new page is behind the current as it now is added to the same layer.
		}
		_toPage.Start();
		
		_fromPageStartY = fromPage.y;
		// Moves the old page up far enough that its bottom clears the screen top, plus room for
		// the new page's top part above half height.
		_fromPageEndY = Futile.screen.height + (-Futile.screen.halfHeight - _fromPage.bottomY) + (_toPage.topY - Futile.screen.halfHeight);
		// The new page starts the mirrored distance below and slides up into its original y.
		_toPageStartY = -_fromPageEndY;
		_toPageEndY = toPage.y;

		// Set start position of the new page.
		_toPage.y = _toPageStartY;
	}
}
