/*
 * Swaps pages in a single Update call regardless of elapsed time: it destroys and detaches the old
 * page, then adds, starts and begins the new one.
 */
using UnityEngine;

public class TransitionInstant : Transition
{
	public TransitionInstant(Page fromPage, Page toPage)
		: base(fromPage, toPage)
	{
	}

	public override void Update(float time)
	{
		// Destroy old page.
		if (_fromPage != null)
		{
			_fromPage.Destroy();
			_fromPage.RemoveFromContainer();
			_fromPage = null;
		}

		// Start toPage.
		_addToStage.AddChild(_toPage);
		_toPage.Start();
		_toPage.Begin();
		
		// Transition ended.
		_done = true;
	}
}
