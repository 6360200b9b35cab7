// Stands in for the GoKit tween library (Go, TweenConfig, EaseType, Tween) and Futile's
// removeWhenComplete addition to it: tweens named float properties or fields of a target, frame
// by frame, from a hidden GameObject that the engine loop updates.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum EaseType
{
	Linear,
	SineOut,
	BackOut
}

public class TweenConfig
{
	public class FloatProp
	{
		public string name;
		public float value;
		public bool isRelative;
	}

	public List<FloatProp> props = new List<FloatProp>();
	public float delay;
	public EaseType easeType = EaseType.Linear;
	public bool removeTargetWhenComplete;

	public TweenConfig floatProp(string propName, float endValue, bool isRelative = false)
	{
		props.Add(new FloatProp { name = propName, value = endValue, isRelative = isRelative });
		return this;
	}

	public TweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public TweenConfig setEaseType(EaseType type)
	{
		easeType = type;
		return this;
	}

	/// <summary>
	/// When the tween ends, the target (an FNode) is taken out of its container.
	/// </summary>
	public TweenConfig removeWhenComplete()
	{
		removeTargetWhenComplete = true;
		return this;
	}
}

public class Tween
{
	public readonly object target;
	public readonly float duration;
	public readonly TweenConfig config;
	public bool isComplete { get; private set; }

	float _elapsed;
	bool _started;
	float[] _from;
	float[] _to;

	public Tween(object target, float duration, TweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
	}

	/// <summary>
	/// Start values are read when the delay is over.
	/// </summary>
	public void Advance(float dt)
	{
		_elapsed += dt;
		float t = _elapsed - config.delay;
		if (t < 0) return;
		int count = config.props.Count;
		if (!_started)
		{
			_started = true;
			_from = new float[count];
			_to = new float[count];
			for (int i = 0; i < count; i++)
			{
				TweenConfig.FloatProp prop = config.props[i];
				_from[i] = GetValue(prop.name);
				_to[i] = prop.isRelative ? _from[i] + prop.value : prop.value;
			}
		}
		float p = duration <= 0 ? 1 : Math.Min(1f, t / duration);
		float eased = Ease(config.easeType, p);
		for (int i = 0; i < count; i++)
		{
			SetValue(config.props[i].name, _from[i] + (_to[i] - _from[i]) * eased);
		}
		if (p >= 1)
		{
			isComplete = true;
			if (config.removeTargetWhenComplete && target is FNode)
			{
				((FNode)target).RemoveFromContainer();
			}
		}
	}

	/// <summary>
	/// The most derived public property or field of that name (a "new" member hides the base's).
	/// </summary>
	MemberInfo Member(string name)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			MemberInfo[] found = type.GetMember(name, MemberTypes.Property | MemberTypes.Field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (found.Length > 0) return found[0];
		}
		throw new ArgumentException("GoKit: " + target.GetType().Name + " has no property " + name);
	}

	float GetValue(string name)
	{
		MemberInfo member = Member(name);
		object value = member is PropertyInfo ? ((PropertyInfo)member).GetValue(target) : ((FieldInfo)member).GetValue(target);
		return Convert.ToSingle(value);
	}

	void SetValue(string name, float value)
	{
		MemberInfo member = Member(name);
		if (member is PropertyInfo) ((PropertyInfo)member).SetValue(target, value);
		else ((FieldInfo)member).SetValue(target, value);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.SineOut: return (float)Math.Sin(t * Math.PI * 0.5);
			case EaseType.BackOut:
				const float s = 1.70158f;
				t -= 1;
				return t * t * ((s + 1) * t + s) + 1;
		}
		return t;
	}
}

public static class Go
{
	static readonly List<Tween> _tweens = new List<Tween>();
	static GoUpdater _updater;

	public static Tween to(object target, float duration, TweenConfig config)
	{
		// A new updater (and no old tweens) after the engine has been reset, as between tests.
		if (_updater == null || !Engine.behaviours.Contains(_updater))
		{
			_tweens.Clear();
			_updater = new GameObject("GoKit").AddComponent<GoUpdater>();
		}
		Tween tween = new Tween(target, duration, config);
		_tweens.Add(tween);
		return tween;
	}

	/// <summary>
	/// Runs every tween once per frame, in the order they were made; finished ones are dropped.
	/// </summary>
	public static void Update(float dt)
	{
		foreach (Tween tween in _tweens.ToArray())
		{
			tween.Advance(dt);
			if (tween.isComplete) _tweens.Remove(tween);
		}
	}
}

public class GoUpdater : MonoBehaviour
{
	void Update()
	{
		Go.Update(Time.deltaTime);
	}
}
