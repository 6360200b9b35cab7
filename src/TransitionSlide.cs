using UnityEngine;

public class TransitionSlide : Transition
{
	protected float						_fromPageStartY;
	protected float						_fromPageEndY;
	protected float						_toPageStartY;
	protected float						_toPageEndY;

	protected TransitionSlide(Page fromPage, Page toPage)
		: base(fromPage, toPage)
	{
	}

	/// <summary>
	/// Pages slide while progress is below 1. On the first update at or past 1 the new page snaps
	/// to its end position, Begin is called and the transition is marked done.
	/// </summary>
	public override void Update(float time)
	{
		// Use the super's method to get a smooth 0.0 - 1.0 curve.
		base.Update(time);

		// Update pages while transition isn't done yet.
		if( _progress < 1.0f )
		{
			// Update pages' position.
			if( _fromPage != null ) 
			{ 
				_fromPage.y = NMMath.Lerp_clamp_ease(_fromPageStartY, _fromPageEndY, _progress, EaseMethods.easeMethodInOutSine); 
			}
			_toPage.y = NMMath.Lerp_clamp_ease(_toPageStartY, _toPageEndY, _progress, EaseMethods.easeMethodInOutSine);
		}
		// Start & done!
		else
		{
			// Last position update.
			_toPage.y = _toPageEndY;

			// Start toPage for real!
			_toPage.Begin();

			// Transition ended.
			_done = true;
		}
		
		// Destroy old page but after check to ensure the first update and progress has fully managed.
		if( _done && _fromPage != null ) { _fromPage.Destroy(); _fromPage.RemoveFromContainer(); _fromPage = null; }
	}
}
