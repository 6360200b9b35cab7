/*
 * A droplet sprite thrown in a random direction at 120 to 200 units per second, pulled down at 500
 * units per second squared while spinning.
 */
using UnityEngine;

public class Drop : FSprite 
{
	public bool obsolete;
	
	private float _progress;
	
	private Vector2 _vel;
	
	private float _rotationSpeed;
	
	private float _baseScale;
	
	public Drop() : base("Drop")
	{
	}
	
	public void Reset(float startX, float startY)
	{
		float angle = NMRandom.Float(2.0f * Mathf.PI);
		_vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		_vel *= NMRandom.Range(120.0f, 200.0f);
		
		x = startX;
		y = startY;
		rotation = NMRandom.Float(360);
		_rotationSpeed = NMRandom.Range(-300, 300);
		
		_baseScale = NMRandom.Range(0.7f, 1.0f);
		
		_progress = 0;
		
		obsolete = false;
	}
	
	/// <summary>
	/// _progress reaches 1 after 0.4 s; scale eases from _baseScale to 0 over that time, then
	/// obsolete stops updates.
	/// </summary>
	public void Update(float time)
	{	
		if(!obsolete)
		{
			_progress += time * 2.5f;

			rotation += _rotationSpeed * time;

			_vel.y -= 500.0f * time;
			x += _vel.x * time;
			y += _vel.y * time;
			
			scale = NMMath.Lerp(_baseScale, 0, NMMath.EaseInQuad(_progress));
			
			if(_progress >= 1)
			{
				obsolete = true;
			}
		}
	}
}
