using UnityEngine;

/// <summary>
/// A button that shrinks a little while it is held and returns to its size when let go. Releasing
/// it inside plays the "Button" sound.
/// </summary>
public class FButtonScale : FButton
{
	private const float PRESSED_SCALE = 0.9f;

	/// <summary>
	/// Extra content the owner adds on the button, e.g. a price row. The owner adds it as a child.
	/// </summary>
	public FNode content;

	private float _releasedScale = 1f;

	/// <summary>
	/// expansion widens the hit area on every side, in points.
	/// </summary>
	public FButtonScale(string elementName, float expansion) : base(elementName)
	{
		expansionAmount = expansion;

		SignalPress += HandlePress;
		SignalRelease += HandleRelease;
		SignalReleaseOutside += HandleReleaseOutside;
	}

	private void HandlePress(FButton button)
	{
		_releasedScale = scale;
		scale = _releasedScale * PRESSED_SCALE;
	}

	private void HandleRelease(FButton button)
	{
		scale = _releasedScale;
		SoundPlayer.instance.PlaySound("Button");
	}

	private void HandleReleaseOutside(FButton button)
	{
		scale = _releasedScale;
	}

	/// <summary>
	/// Stretches the background sprite to width and makes the hit area match it.
	/// </summary>
	public void UpdateWidth(float width)
	{
		_sprite.width = width;

		Rect rect = _sprite.localRect;
		hitRect = new Rect(rect.x * _sprite.scaleX, rect.y * _sprite.scaleY, rect.width * _sprite.scaleX, rect.height * _sprite.scaleY);
	}
}
