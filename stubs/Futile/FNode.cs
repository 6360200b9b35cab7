// Stands in for Futile's scene graph: FNode, FContainer and FStage. Transforms, alpha, visibility,
// stage entry/exit, per-frame update handlers and child order work; nothing is rendered.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FNode
{
	protected float _x, _y, _scaleX = 1, _scaleY = 1, _rotation, _alpha = 1;
	protected bool _isVisible = true;
	private FContainer _container;
	private FStage _stage;
	private Action _updateHandler;
	private bool _isSingleTouchable;

	/// <summary>Anything the game wants to keep on the node (a button's answer, say).</summary>
	public object data;

	public float x { get { return _x; } set { _x = value; } }
	public float y { get { return _y; } set { _y = value; } }
	public float scaleX { get { return _scaleX; } set { _scaleX = value; } }
	public float scaleY { get { return _scaleY; } set { _scaleY = value; } }
	public float scale { get { return _scaleX; } set { _scaleX = value; _scaleY = value; } }
	/// <summary>Degrees, clockwise.</summary>
	public float rotation { get { return _rotation; } set { _rotation = value; } }
	public virtual float alpha { get { return _alpha; } set { _alpha = Math.Max(0, Math.Min(1, value)); } }
	public bool isVisible { get { return _isVisible; } set { _isVisible = value; } }
	public FContainer container { get { return _container; } }
	public FStage stage { get { return _stage; } }

	public Vector2 GetPosition() { return new Vector2(_x, _y); }
	public void SetPosition(Vector2 pos) { _x = pos.x; _y = pos.y; }

	public bool IsAncestryVisible()
	{
		for (FNode n = this; n != null; n = n._container)
			if (!n._isVisible) return false;
		return true;
	}

	// This node's own transform applied to a point in its local space, giving its container's space.
	internal Vector2 ToParent(Vector2 p)
	{
		float rad = -_rotation * Mathf.Deg2Rad;
		float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
		float sx = p.x * _scaleX, sy = p.y * _scaleY;
		return new Vector2(sx * cos - sy * sin + _x, sx * sin + sy * cos + _y);
	}

	private Vector2 FromParent(Vector2 p)
	{
		float rad = _rotation * Mathf.Deg2Rad;
		float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
		float dx = p.x - _x, dy = p.y - _y;
		float rx = dx * cos - dy * sin, ry = dx * sin + dy * cos;
		return new Vector2(_scaleX == 0 ? 0 : rx / _scaleX, _scaleY == 0 ? 0 : ry / _scaleY);
	}

	/// <summary>Local point to stage (global) points, origin at the screen centre.</summary>
	public Vector2 LocalToGlobal(Vector2 local)
	{
		for (FNode n = this; n != null; n = n._container) local = n.ToParent(local);
		return local;
	}

	public Vector2 GlobalToLocal(Vector2 global)
	{
		List<FNode> chain = new List<FNode>();
		for (FNode n = this; n != null; n = n._container) chain.Add(n);
		for (int i = chain.Count - 1; i >= 0; i--) global = chain[i].FromParent(global);
		return global;
	}

	/// <summary>Local point to screen pixels, origin bottom-left.</summary>
	public Vector2 LocalToScreen(Vector2 local)
	{
		Vector2 g = LocalToGlobal(local);
		return new Vector2((g.x + Futile.screen.halfWidth) * Futile.displayScale, (g.y + Futile.screen.halfHeight) * Futile.displayScale);
	}

	public void RemoveFromContainer()
	{
		if (_container != null) _container.RemoveChild(this);
	}

	public void MoveToFront() { if (_container != null) _container.PlaceChild(this, int.MaxValue); }
	public void MoveToBack() { if (_container != null) _container.PlaceChild(this, 0); }

	public void MoveInFrontOfOtherNode(FNode otherNode)
	{
		if (_container == null || otherNode._container != _container || otherNode == this) return;
		_container.PlaceChild(this, -1);
		_container.PlaceChild(this, _container.IndexOf(otherNode) + 1);
	}

	public void MoveBehindOtherNode(FNode otherNode)
	{
		if (_container == null || otherNode._container != _container || otherNode == this) return;
		_container.PlaceChild(this, -1);
		_container.PlaceChild(this, _container.IndexOf(otherNode));
	}

	internal void SetContainer(FContainer container) { _container = container; }

	public virtual void HandleAddedToStage()
	{
		_stage = this as FStage ?? (_container != null ? _container.stage : null);
		if (_updateHandler != null) Futile.RegisterUpdate(this);
		if (_isSingleTouchable && this is FSingleTouchableInterface) Futile.touchManager.AddSingleTouchTarget((FSingleTouchableInterface)this);
	}

	public virtual void HandleRemovedFromStage()
	{
		if (_isSingleTouchable && this is FSingleTouchableInterface) Futile.touchManager.RemoveSingleTouchTarget((FSingleTouchableInterface)this);
		Futile.UnregisterUpdate(this);
		_stage = null;
	}

	/// <summary>One handler per node; it runs each frame while the node is on a stage.</summary>
	public void ListenForUpdate(Action handler)
	{
		_updateHandler = handler;
		if (_stage != null) Futile.RegisterUpdate(this);
	}

	public void RemoveListenForUpdate()
	{
		_updateHandler = null;
		Futile.UnregisterUpdate(this);
	}

	internal void RunUpdate()
	{
		if (_updateHandler != null && _stage != null) _updateHandler();
	}

	/// <summary>Offers this node (an FSingleTouchableInterface) single touches while it is on a stage.</summary>
	public void EnableSingleTouch()
	{
		_isSingleTouchable = true;
		if (_stage != null && this is FSingleTouchableInterface) Futile.touchManager.AddSingleTouchTarget((FSingleTouchableInterface)this);
	}

	public void DisableSingleTouch()
	{
		_isSingleTouchable = false;
		if (this is FSingleTouchableInterface) Futile.touchManager.RemoveSingleTouchTarget((FSingleTouchableInterface)this);
	}

	/// <summary>The screen view's line for this node, or null for a node with no content of its own.</summary>
	internal virtual string Describe() { return null; }

	internal static string PointText(Vector2 p) { return "(" + Round(p.x) + ", " + Round(p.y) + ")"; }

	internal static int Round(float v) { return (int)Math.Round(v, MidpointRounding.AwayFromZero); }

	/// <summary>This node's origin in global points, rounded.</summary>
	internal string PositionText() { return PointText(LocalToGlobal(Vector2.zero)); }
}

public class FContainer : FNode
{
	protected List<FNode> _childNodes = new List<FNode>();

	/// <summary>An existing child is only moved to the front; a node from another container is re-parented.</summary>
	public void AddChild(FNode node)
	{
		if (node.container == this)
		{
			PlaceChild(node, int.MaxValue);
			return;
		}
		node.RemoveFromContainer();
		_childNodes.Add(node);
		node.SetContainer(this);
		if (stage != null) node.HandleAddedToStage();
	}

	public void RemoveChild(FNode node)
	{
		if (node.container != this) return;
		if (node.stage != null) node.HandleRemovedFromStage();
		_childNodes.Remove(node);
		node.SetContainer(null);
	}

	public int GetChildCount() { return _childNodes.Count; }
	public FNode GetChildAt(int index) { return _childNodes[index]; }
	internal int IndexOf(FNode node) { return _childNodes.IndexOf(node); }

	// index -1 only takes the node out of the list; the caller puts it back at once.
	internal void PlaceChild(FNode node, int index)
	{
		_childNodes.Remove(node);
		if (index < 0) return;
		_childNodes.Insert(Math.Min(index, _childNodes.Count), node);
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();
		foreach (FNode child in _childNodes.ToArray())
			if (child.container == this && child.stage == null) child.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();
		foreach (FNode child in _childNodes.ToArray())
			if (child.container == this && child.stage != null) child.HandleRemovedFromStage();
	}

	internal IEnumerable<FNode> children { get { return _childNodes; } }
}

public class FStage : FContainer
{
	/// <summary>The name is accepted and unused.</summary>
	public FStage(string name)
	{
		HandleAddedToStage();
	}

	public void HandleFacetsChanged() { }
}
