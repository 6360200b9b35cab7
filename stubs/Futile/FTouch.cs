// Stands in for Futile's touch handling: FTouch, FTouchManager and the touchable interfaces. Each
// frame the manager reads UnityEngine.Input.touches (pixels, origin bottom-left), converts them to
// points around the screen centre, offers a new touch to the single-touch targets front-most first
// and sends the rest of that touch to the first target that took it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTouch
{
	/// <summary>Global points, origin at the screen centre, y up.</summary>
	public Vector2 position;
}

public interface FCapturedTouchableInterface
{
}

public interface FSingleTouchableInterface : FCapturedTouchableInterface
{
	bool HandleSingleTouchBegan(FTouch touch);
	void HandleSingleTouchMoved(FTouch touch);
	void HandleSingleTouchEnded(FTouch touch);
	void HandleSingleTouchCanceled(FTouch touch);
}

public class FTouchManager
{
	private List<FSingleTouchableInterface> _targets = new List<FSingleTouchableInterface>();
	// The target that took the touch (the stand-in device has one finger).
	private FSingleTouchableInterface _captured;

	public void AddSingleTouchTarget(FSingleTouchableInterface target)
	{
		if (!_targets.Contains(target)) _targets.Add(target);
	}

	public void RemoveSingleTouchTarget(FSingleTouchableInterface target)
	{
		_targets.Remove(target);
		if (_captured == target) _captured = null;
	}

	public void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			FTouch t = new FTouch();
			t.position = new Vector2((touch.position.x - Screen.width * 0.5f) / Futile.displayScale, (touch.position.y - Screen.height * 0.5f) / Futile.displayScale);

			FSingleTouchableInterface owner = _captured;
			if (touch.phase == TouchPhase.Began)
			{
				_captured = null;
				foreach (FSingleTouchableInterface target in TargetsFrontFirst())
				{
					if (_targets.Contains(target) && target.HandleSingleTouchBegan(t))
					{
						_captured = target;
						break;
					}
				}
			}
			else if (owner != null)
			{
				if (touch.phase == TouchPhase.Moved) owner.HandleSingleTouchMoved(t);
				else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					_captured = null;
					if (touch.phase == TouchPhase.Ended) owner.HandleSingleTouchEnded(t);
					else owner.HandleSingleTouchCanceled(t);
				}
			}
		}
	}

	// Nodes by drawing order (later stage, later child in front); other targets behind all nodes,
	// the later registered in front.
	private List<FSingleTouchableInterface> TargetsFrontFirst()
	{
		List<FSingleTouchableInterface> result = new List<FSingleTouchableInterface>();
		foreach (FNode node in Futile.NodesInDrawOrder())
		{
			FSingleTouchableInterface target = node as FSingleTouchableInterface;
			if (target != null && _targets.Contains(target)) result.Insert(0, target);
		}
		for (int r = _targets.Count - 1; r >= 0; r--)
			if (!result.Contains(_targets[r])) result.Add(_targets[r]);
		return result;
	}
}
