// Stands in for Futile's RX helpers: RXMath.Mod, RXColor, RXRectExtensions, the List and Vector2
// extension methods, and RXScroller (drag with inertia, clamped to its bounds).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RXMath
{
	/// <summary>Modulo that is never negative for a positive divisor: Mod(-0.25, 1) = 0.75.</summary>
	public static float Mod(float dividend, float divisor)
	{
		float result = dividend % divisor;
		return result < 0 ? result + divisor : result;
	}
}

public static class RXColor
{
	/// <summary>0xRRGGBB to an opaque colour.</summary>
	public static Color GetColorFromHex(uint hex)
	{
		return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, 1);
	}

	/// <summary>Hue wraps around 0..1; saturation and luminance 0..1.</summary>
	public static Color ColorFromHSL(float hue, float saturation, float luminance)
	{
		hue = RXMath.Mod(hue, 1);
		if (saturation <= 0) return new Color(luminance, luminance, luminance, 1);
		float q = luminance < 0.5f ? luminance * (1 + saturation) : luminance + saturation - luminance * saturation;
		float p = 2 * luminance - q;
		return new Color(HueToChannel(p, q, hue + 1 / 3f), HueToChannel(p, q, hue), HueToChannel(p, q, hue - 1 / 3f), 1);
	}

	private static float HueToChannel(float p, float q, float t)
	{
		t = RXMath.Mod(t, 1);
		if (t < 1 / 6f) return p + (q - p) * 6 * t;
		if (t < 0.5f) return q;
		if (t < 2 / 3f) return p + (q - p) * (2 / 3f - t) * 6;
		return p;
	}
}

public static class RXRectExtensions
{
	public static Rect CloneAndOffset(this Rect rect, float offsetX, float offsetY)
	{
		return new Rect(rect.x + offsetX, rect.y + offsetY, rect.width, rect.height);
	}

	/// <summary>True when the rects overlap (touching edges do not count).</summary>
	public static bool CheckIntersect(this Rect rect, Rect otherRect)
	{
		return rect.xMax > otherRect.xMin && rect.xMin < otherRect.xMax && rect.yMax > otherRect.yMin && rect.yMin < otherRect.yMax;
	}

	/// <summary>The rect grown by expansionAmount on every side.</summary>
	public static Rect CloneWithExpansion(this Rect rect, float expansionAmount)
	{
		return new Rect(rect.x - expansionAmount, rect.y - expansionAmount, rect.width + expansionAmount * 2, rect.height + expansionAmount * 2);
	}
}

public static class RXListExtensions
{
	public static T GetLastItem<T>(this List<T> list)
	{
		return list[list.Count - 1];
	}
}

public static class RXVector2Extensions
{
	/// <summary>The vector's angle from the x axis, clockwise like node rotation, in radians.</summary>
	public static float GetRadians(this Vector2 vector)
	{
		return (float)Math.Atan2(-vector.y, vector.x);
	}
}

/// <summary>
/// A one-dimensional scroll position. A drag moves it against the finger (GetPos falls as the touch
/// rises) with rubber-banding past the bounds; after the drag it coasts, slows and settles back
/// inside [boundsMin, boundsMax]. Update runs once a frame.
/// </summary>
public class RXScroller
{
	private const float Friction = 0.92f;
	private const float Spring = 0.2f;

	private float _pos, _speed, _boundsMin, _boundsMax;
	private bool _isDragging;
	private float _dragStartTouch, _dragStartPos, _lastFramePos;

	public RXScroller(float pos, float boundsMin, float boundsMax)
	{
		_pos = pos;
		_boundsMin = boundsMin;
		_boundsMax = boundsMax;
	}

	public float boundsMax { get { return _boundsMax; } }

	public float GetPos() { return _pos; }

	public void SetPos(float pos)
	{
		_pos = pos;
		_speed = 0;
	}

	public void BeginDrag(float touchPos)
	{
		_isDragging = true;
		_dragStartTouch = touchPos;
		_dragStartPos = _pos;
		_lastFramePos = _pos;
		_speed = 0;
	}

	public void UpdateDrag(float touchPos)
	{
		float pos = _dragStartPos - (touchPos - _dragStartTouch);
		// Past a bound the content follows the finger at half speed.
		if (pos > _boundsMax) pos = _boundsMax + (pos - _boundsMax) * 0.5f;
		else if (pos < _boundsMin) pos = _boundsMin + (pos - _boundsMin) * 0.5f;
		_pos = pos;
	}

	public void EndDrag(float touchPos)
	{
		UpdateDrag(touchPos);
		_isDragging = false;
	}

	/// <summary>Returns true while the position is still moving.</summary>
	public bool Update()
	{
		if (_isDragging)
		{
			_speed = _pos - _lastFramePos;
			_lastFramePos = _pos;
			return true;
		}
		float before = _pos;
		_pos += _speed;
		_speed *= Friction;
		if (_pos > _boundsMax)
		{
			_speed *= 0.5f;
			_pos += (_boundsMax - _pos) * Spring;
			if (_pos - _boundsMax < 0.5f) _pos = _boundsMax;
		}
		else if (_pos < _boundsMin)
		{
			_speed *= 0.5f;
			_pos += (_boundsMin - _pos) * Spring;
			if (_boundsMin - _pos < 0.5f) _pos = _boundsMin;
		}
		if (Math.Abs(_speed) < 0.05f) _speed = 0;
		return _pos != before;
	}
}
