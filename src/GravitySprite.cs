using UnityEngine;

/// <summary>
/// A sprite thrown by Move: after the delay it flies with the given velocity and spin, gravity
/// pulls it down, and it removes itself once it has fallen below the screen.
/// </summary>
public class GravitySprite : FSprite
{
	private const float _gravity = -800.0f;

	private float _velocityX;
	private float _velocityY;
	private float _spin;
	private float _delay;

	public GravitySprite(string elementName) : base(elementName)
	{
	}

	/// <summary>
	/// Velocity in points and spin in degrees, both a second; delay in seconds.
	/// </summary>
	public void Move(float velocityX, float velocityY, float spin, float delay)
	{
		_velocityX = velocityX;
		_velocityY = velocityY;
		_spin = spin;
		_delay = delay;

		ListenForUpdate(Update);
	}

	private void Update()
	{
		float time = FiredUpMain.time;

		if (_delay > 0)
		{
			_delay -= time;
			return;
		}

		_velocityY += _gravity * time;
		x += _velocityX * time;
		y += _velocityY * time;
		rotation += _spin * time;

		if (y + height * 0.5f < -Futile.screen.halfHeight)
		{
			RemoveListenForUpdate();
			RemoveFromContainer();
		}
	}
}
