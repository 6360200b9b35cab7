using UnityEngine;

public class TransitionSlideDown : TransitionSlide
{
	public TransitionSlideDown(Page fromPage, Page toPage, bool moveNewPageToBottom = false)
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
		// Mirror of the slide-up maths: the old page moves down and the new page comes in from
		// above.
		_fromPageEndY = -Futile.screen.height - (-Futile.screen.halfHeight - _toPage.bottomY) - (_fromPage.topY - Futile.screen.halfHeight);
		_toPageStartY = -_fromPageEndY;
		_toPageEndY = toPage.y;

		// Set start position of the new page.
		_toPage.y = _toPageStartY;
	}
}
