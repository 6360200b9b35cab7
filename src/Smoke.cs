using UnityEngine;

/// <summary>
/// Smoke puffs that drift out along a direction, swell and fade. The base system moves and expires
/// them; Update sways a light wind across them.
/// </summary>
public class Smoke : FParticleSystem
{
	private FParticleDefinition _puff = new FParticleDefinition(Futile.whiteElement);
	private float _windTime;

	public Smoke(int maxParticleCount) : base(maxParticleCount)
	{
	}

	/// <summary>
	/// One puff at (x, y) heading along angle (radians, spread a little), tinted by color.
	/// </summary>
	public void AddSmoke(float x, float y, float angle, FAtlasElement element, Color color)
	{
		float direction = angle + NMRandom.Range(-0.3f, 0.3f);
		float speed = NMRandom.Range(20.0f, 40.0f);

		_puff.element = element;
		_puff.x = x;
		_puff.y = y;
		_puff.speedX = Mathf.Cos(direction) * speed;
		_puff.speedY = Mathf.Sin(direction) * speed;
		_puff.lifetime = NMRandom.Range(0.6f, 1.4f);
		_puff.startScale = 0.3f;
		_puff.endScale = 1.2f;
		_puff.startRotation = NMRandom.Float(360);
		_puff.endRotation = _puff.startRotation + NMRandom.Range(-90.0f, 90.0f);
		_puff.startColor = new Color(color.r, color.g, color.b, color.a * 0.6f);
		_puff.endColor = new Color(color.r, color.g, color.b, 0);

		AddParticle(_puff);
	}

	public void Update(float time)
	{
		_windTime += time;
		accelX = Mathf.Sin(_windTime * 0.5f) * 10.0f;
	}

	/// <summary>
	/// The wind starts calm again.
	/// </summary>
	public void Reset()
	{
		_windTime = 0;
		accelX = 0;
	}
}
