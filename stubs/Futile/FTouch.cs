// Stands in for Futile's touch handling: FTouch, FTouchManager and the touchable interfaces. Each
// frame the manager reads UnityEngine.Input.touches (pixels, origin bottom-left), converts them to
// points around the screen centre, offers a new touch to the single-touch targets front-most first
// and sends the rest of that touch to the first target that took it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTouch
{
	public int fingerId;
	/// <summary>Global points, origin at the screen centre, y up.</summary>
	public Vector2 position;
	public TouchPhase phase;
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
	private Dictionary<int, FSingleTouchableInterface> _captured = new Dictionary<int, FSingleTouchableInterface>();

	public void AddSingleTouchTarget(FSingleTouchableInterface target)
	{
		if (!_targets.Contains(target)) _targets.Add(target);
	}

	public void RemoveSingleTouchTarget(FSingleTouchableInterface target)
	{
		_targets.Remove(target);
		foreach (int finger in new List<int>(_captured.Keys))
			if (_captured[finger] == target) _captured.Remove(finger);
	}

	public void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			FTouch t = new FTouch();
			t.fingerId = touch.fingerId;
			t.position = new Vector2((touch.position.x - Screen.width * 0.5f) / Futile.displayScale, (touch.position.y - Screen.height * 0.5f) / Futile.displayScale);
			t.phase = touch.phase;

			FSingleTouchableInterface owner;
			if (touch.phase == TouchPhase.Began)
			{
				_captured.Remove(t.fingerId);
				foreach (FSingleTouchableInterface target in TargetsFrontFirst())
				{
					if (_targets.Contains(target) && target.HandleSingleTouchBegan(t))
					{
						_captured[t.fingerId] = target;
						break;
					}
				}
			}
			else if (_captured.TryGetValue(t.fingerId, out owner))
			{
				if (touch.phase == TouchPhase.Moved) owner.HandleSingleTouchMoved(t);
				else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					_captured.Remove(t.fingerId);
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
		Dictionary<FNode, int> depth = new Dictionary<FNode, int>();
		int i = 0;
		foreach (FNode node in Futile.NodesInDrawOrder()) depth[node] = i++;
		List<KeyValuePair<int, FSingleTouchableInterface>> ordered = new List<KeyValuePair<int, FSingleTouchableInterface>>();
		for (int r = 0; r < _targets.Count; r++)
		{
			FNode node = _targets[r] as FNode;
			int d;
			if (node == null || !depth.TryGetValue(node, out d)) d = r - _targets.Count;
			ordered.Add(new KeyValuePair<int, FSingleTouchableInterface>(d, _targets[r]));
		}
		ordered.Sort((a, b) => b.Key.CompareTo(a.Key));
		List<FSingleTouchableInterface> result = new List<FSingleTouchableInterface>();
		foreach (KeyValuePair<int, FSingleTouchableInterface> pair in ordered) result.Add(pair.Value);
		return result;
	}
}
