using UnityEngine;

public class TransitionCrossFade : Transition
{
	private FSprite						_overlay;

	public TransitionCrossFade(Page fromPage, Page toPage, Color color)
		: base(fromPage, toPage)
	{
		_overlay = new FSprite(Futile.whiteElement);
		_overlay.color = color;
		_overlay.alpha = 0;
		_overlay.width = Futile.screen.width;
		_overlay.height = Futile.screen.height;
		AddChild(_overlay);
	}

	public override void Update(float time)
	{
		float previous_progress = _progress;

		// Use the super's method to get a smooth 0.0 - 1.0 curve.
		base.Update(time);

		// Cross-fade transition.
		if (previous_progress < 0.5f && _progress >= 0.5f)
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
		}
		// Start & done!
		if (_progress >= 1.0f)
		{
			// Start toPage for real!
			_toPage.Begin();
			
			// Transition ended.
			_done = true;
		}

		// Update alpha of overlay.
		_overlay.alpha = Mathf.Lerp(0.0f, 1.0f, NMMath.C_curve(_progress));
	}
}
