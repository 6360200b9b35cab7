using UnityEngine;

/// <summary>
/// Draws the hose as an arc of the circle through the hydrant, a bent midpoint and the fireman. It
/// is rebuilt from scratch on every Update.
/// </summary>
public class Hose : FContainer
{
	HoseModes _mode;

	float _bubbleProgress;
	FDrawingSprite _line;

	Vector2 _firemanPos;
	Vector2 _fireHydrantPos;
	float _firemanVelocityY;

	float _hoseThickness;

	float _bendinessDest = 20;
	float _bendiness = 20;

	public Hose()
	{
		// Line thickness comes from the width of the "Hose" atlas element, so the drawn line
		// matches the texture.
		_hoseThickness = Futile.atlasManager.GetElementWithName("Hose").sourceRect.width;
	}

	public void Destroy()
	{
		if(_line != null)
		{
			_line.RemoveFromContainer();
			_line = null;
		}

		// Bendiness goes back to its resting 20 so the next use does not start from an old bend.
		_bendiness = 20;
		_bendinessDest = 20;
	}

	/// <summary>
	/// Idle hides the hose with alpha 0. Empty and Full both show it.
	/// </summary>
	public void SetMode(HoseModes mode)
	{
		_mode = mode;
		
		switch(mode)
		{
			case HoseModes.Idle:
				alpha = 0;
				break;
			case HoseModes.Empty:
				alpha = 1;
				break;
			case HoseModes.Full:
				alpha = 1;
				break;
		}
	}


	public void SetFiremanPosition(Vector2 firemanPos, Vector2 fireHydrantPos, float firemanVelocityY)
	{
		_firemanPos = firemanPos;
		_fireHydrantPos = fireHydrantPos;
		_firemanVelocityY = firemanVelocityY;
	}


	void DrawHose()
	{
		//find distance between two bros
		float distance = NMMath.calcDistance
				(
					_fireHydrantPos.x,
					_fireHydrantPos.y,
					_firemanPos.x,
					_firemanPos.y
				);

		// This is the chord between hydrant and fireman. It drives both the curve strength and the
		// arc angle.
		float flatdistance = distance;
		
		//center hose around distance
		Vector2 center = new Vector2
			(
				(_fireHydrantPos.x + _firemanPos.x) * 0.5f,
				(_fireHydrantPos.y + _firemanPos.y) * 0.5f
			);

		Vector2 diff = new Vector2
			(
				_fireHydrantPos.x - _firemanPos.x,
				_fireHydrantPos.y - _firemanPos.y
			);

		Vector2 perpDiff = new Vector2(
			diff.y,
			-diff.x).normalized;


        // A dot product with (1,0) is just diff.x, the hydrant x minus the fireman x.
        float dotProduct = Vector2.Dot(diff, new Vector2(1.0f, 0.0f));


		//increase curvature of hose when fireman is close
		float curveIntensity = flatdistance / 150.0f;
		// For example, a distance of 75 gives 0.5, and 150 or more gives the full 1.
		curveIntensity = Mathf.Clamp01(curveIntensity);

		//invert curvature direction when firehydrant is positioned to the left of the fireman
        float curveInvertValue = dotProduct / 150.0f;
        // This scales the bend as well as its sign. A diff.x of -75 gives -0.5, which halves the
        // bend and flips its side.
        curveInvertValue = Mathf.Clamp(curveInvertValue, -1f, 1.0f);
		
		float curveInvert = curveInvertValue < 0 ? -1:1;

		// A falling fireman bends the hose more. A velocity of -100 gives a destination of 20 + 20
		// = 40.
		if(_firemanVelocityY > 0)
		{
			_bendinessDest = 20;
		}
		else
		{
			_bendinessDest = 20 + Mathf.Abs(_firemanVelocityY * 0.2f);
		}

		// The merge step is scaled by frame time, so bendiness follows its destination over
		// several frames.
		_bendiness = NMMath.Merge(_bendiness, _bendinessDest, 100.0f * FiredUpMain.time);

		// perpDiff was normalized, so the midpoint offset is exactly bendiness * intensity *
		// invert.
		perpDiff *= _bendiness * curveIntensity * curveInvertValue;
		
		//center point of the hose with added curvature/bendiness
		Vector2 middle = center + perpDiff;

		//find the center of the circle between the two brothers
        //with the middle point as the origin
		Vector2 circleCenter = NMMath.CalcCircleCenter(_fireHydrantPos, middle, _firemanPos);
		
		//find the radius of the circle from the center of the circle
		float circleRadius = NMMath.calcDistance
			(
				_fireHydrantPos.x,
				_fireHydrantPos.y,

				circleCenter.x,
				circleCenter.y
			);
		
		//find virtual angle where the hose is drawn in the circle
		float virtualAngle = Mathf.Asin((flatdistance * 0.5f) / circleRadius) * 2.0f;

		//center after first point
		diff.x = circleCenter.x - _fireHydrantPos.x;
		diff.y = circleCenter.y - _fireHydrantPos.y;
		
		//angle of the vector pointing from the circleCenter to the start point in radians
		float startAngle = diff.GetRadians();
		
		//amount of angle steps to use for the hose
		int steps = 10;
		
		//angle portions
		float portions = virtualAngle / steps;
		
		//add new
		_line = new FDrawingSprite("Hose");
		_line.alpha = alpha;
		_line.SetLineThickness(_hoseThickness);
		// The path starts at the hydrant, the same point circleRadius was measured from.
		_line.MoveTo(_fireHydrantPos.x, _fireHydrantPos.y);
		
		// Each of the 10 steps advances virtualAngle/10 along the arc. The last step reaches the
		// full angle, the fireman's end.
		for(int i = 0; i < steps; i++)
		{
			if(curveInvert < 0)
			{
				// curveInvert sets which way round the circle the steps travel, matching the side
				// the midpoint bent to.
				float hoseAngle = startAngle + (portions * (i + 1)) * curveInvert;
	
				float tempX = circleCenter.x - Mathf.Cos(hoseAngle) * circleRadius;
				float tempY = circleCenter.y + Mathf.Sin(hoseAngle) * circleRadius;
	
				_line.LineTo(tempX, tempY);
			}
			else
			{
				float hoseAngle = startAngle + (portions * (i + 1)) * curveInvert;
	
				float tempX = circleCenter.x - Mathf.Cos(hoseAngle) * circleRadius;
				float tempY = circleCenter.y + Mathf.Sin(hoseAngle) * circleRadius;
	
				_line.LineTo(tempX, tempY);
			}
		}
		
		AddChild(_line);
	}


	public void Update(float time)
	{
		if(_line != null)
		{
			// The old line is removed before redrawing, so sprites do not pile up in the
			// container.
			_line.RemoveFromContainer();
			_line = null;
		}
		
		DrawHose();


		_bubbleProgress += time * 10;
		
		
		switch(_mode)
		{
			case HoseModes.Idle:
	
				break;
			
			case HoseModes.Empty:
				break;
			
			case HoseModes.Full:
				break;
		}
	}

	
	#region Getters/Setters

	public HoseModes mode
	{
		get { return _mode; }
	}


	#endregion
}

public enum HoseModes
{
	None,
	Idle,
	Empty,
	Full
}
