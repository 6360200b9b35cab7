using UnityEngine;

/// <summary>
/// Easing curves for NMMath.Lerp_ease and Lerp_clamp_ease; each maps progress 0..1 to 0..1.
/// Linear comes first, so an emitter field left unset eases linearly.
/// </summary>
public enum EaseMethods
{
	easeMethodLinear,
	easeMethodInCubic,
	easeMethodOutCubic,
	easeMethodInQuart,
	easeMethodOutQuint,
	easeMethodOutSine,
	easeMethodInOutSine,
	easeMethodInBack,
	easeMethodOutBack,
	easeMethodInOutBack
}

public static class NMMath
{
	public const float TWO_PI = Mathf.PI * 2.0f;

	private const float _back = 1.70158f;

	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	/// <summary>
	/// Not clamped: progress past 1 carries on along the curve.
	/// </summary>
	public static float Lerp_ease(float from, float to, float t, EaseMethods easeMethod)
	{
		return Lerp(from, to, Ease(t, easeMethod));
	}

	public static float Lerp_clamp_ease(float from, float to, float t, EaseMethods easeMethod)
	{
		return Lerp(from, to, Ease(Mathf.Clamp01(t), easeMethod));
	}

	private static float Ease(float t, EaseMethods easeMethod)
	{
		switch (easeMethod)
		{
			case EaseMethods.easeMethodInCubic:
				return EaseInCubic(t);
			case EaseMethods.easeMethodOutCubic:
				return 1 - Mathf.Pow(1 - t, 3);
			case EaseMethods.easeMethodInQuart:
				return t * t * t * t;
			case EaseMethods.easeMethodOutQuint:
				return 1 - Mathf.Pow(1 - t, 5);
			case EaseMethods.easeMethodOutSine:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseMethods.easeMethodInOutSine:
				return (1 - Mathf.Cos(t * Mathf.PI)) * 0.5f;
			case EaseMethods.easeMethodInBack:
				return t * t * ((_back + 1) * t - _back);
			case EaseMethods.easeMethodOutBack:
				t -= 1;
				return 1 + t * t * ((_back + 1) * t + _back);
			case EaseMethods.easeMethodInOutBack:
				float s = _back * 1.525f;
				if (t < 0.5f)
				{
					return 2 * t * t * ((s + 1) * 2 * t - s);
				}
				t = 2 * t - 2;
				return (t * t * ((s + 1) * t + s) + 2) * 0.5f;
			default:
				return t;
		}
	}

	public static float EaseInQuad(float t)
	{
		return t * t;
	}

	public static float EaseInCubic(float t)
	{
		return t * t * t;
	}

	/// <summary>
	/// Overshoots and wobbles around 1 before settling; 1 from t = 1 on.
	/// </summary>
	public static float EaseOutElastic(float t)
	{
		if (t <= 0)
		{
			return 0;
		}
		if (t >= 1)
		{
			return 1;
		}
		return Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * TWO_PI / 3) + 1;
	}

	/// <summary>
	/// Rises from 0 at t = 0 to 1 at t = 0.5 and falls back to 0 at t = 1 (t is clamped).
	/// </summary>
	public static float C_curve(float t)
	{
		return Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
	}

	/// <summary>
	/// Moves value toward target by at most step, never past it.
	/// </summary>
	public static float Merge(float value, float target, float step)
	{
		if (value < target)
		{
			return Mathf.Min(value + step, target);
		}
		return Mathf.Max(value - step, target);
	}

	public static float DegreesToRadians(float degrees)
	{
		return degrees * Mathf.PI / 180.0f;
	}

	public static float calcSquaredDistance(float x1, float y1, float x2, float y2)
	{
		return (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1);
	}

	public static float calcDistance(float x1, float y1, float x2, float y2)
	{
		return Mathf.Sqrt(calcSquaredDistance(x1, y1, x2, y2));
	}

	/// <summary>
	/// Centre of the circle through the three points (not defined when they lie on one line).
	/// </summary>
	public static Vector2 CalcCircleCenter(Vector2 a, Vector2 b, Vector2 c)
	{
		float d = 2 * (a.x * (b.y - c.y) + b.x * (c.y - a.y) + c.x * (a.y - b.y));
		float a2 = a.x * a.x + a.y * a.y;
		float b2 = b.x * b.x + b.y * b.y;
		float c2 = c.x * c.x + c.y * c.y;
		return new Vector2(
			(a2 * (b.y - c.y) + b2 * (c.y - a.y) + c2 * (a.y - b.y)) / d,
			(a2 * (c.x - b.x) + b2 * (a.x - c.x) + c2 * (b.x - a.x)) / d);
	}

	/// <summary>
	/// 0xRRGGBB to an opaque colour.
	/// </summary>
	public static Color GetColorFromHex(uint hex)
	{
		return new Color(((hex >> 16) & 0xFF) / 255.0f, ((hex >> 8) & 0xFF) / 255.0f, (hex & 0xFF) / 255.0f, 1.0f);
	}
}
