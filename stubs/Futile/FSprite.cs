// Stands in for Futile's sprites (FSprite, FSliceSprite, FWipeSprite, FRadialWipeSprite, FShader)
// and the add-ons FSubSprite, FDrawingSprite and FBicolorSprite. They keep element, size, anchors,
// colour and the shape parameters the game reads back; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FShader
{
	public static readonly FShader Basic = new FShader();
	public static readonly FShader Additive = new FShader();
	public static readonly FShader SolidColored = new FShader();

	private FShader() { }
}

public class FSprite : FNode
{
	protected FAtlasElement _element;
	protected Color _color = Color.white;
	protected float _anchorX = 0.5f, _anchorY = 0.5f;
	// Unscaled size in local points: the element's size unless a subclass sets it.
	protected float _localWidth, _localHeight;

	public FShader shader = FShader.Basic;

	public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName)) { }

	public FSprite(FAtlasElement element)
	{
		_element = element;
		HandleElementChanged();
	}

	public FAtlasElement element
	{
		get { return _element; }
		set { _element = value; HandleElementChanged(); }
	}

	public void SetElementByName(string elementName)
	{
		element = Futile.atlasManager.GetElementWithName(elementName);
	}

	public virtual void HandleElementChanged()
	{
		_localWidth = _element.sourceSize.x;
		_localHeight = _element.sourceSize.y;
	}

	public Color color { get { return _color; } set { _color = value; } }
	public float anchorX { get { return _anchorX; } set { _anchorX = value; } }
	public float anchorY { get { return _anchorY; } set { _anchorY = value; } }

	/// <summary>The unscaled bounds in local space, anchors applied.</summary>
	public Rect localRect { get { return new Rect(-_anchorX * _localWidth, -_anchorY * _localHeight, _localWidth, _localHeight); } }

	/// <summary>Scaled size; setting it sets the scale.</summary>
	public virtual float width
	{
		get { return _scaleX * _localWidth; }
		set { if (_localWidth != 0) _scaleX = value / _localWidth; }
	}

	public virtual float height
	{
		get { return _scaleY * _localHeight; }
		set { if (_localHeight != 0) _scaleY = value / _localHeight; }
	}

	internal override string Describe() { return "sprite " + _element.name + " " + PositionText(); }
}

/// <summary>Nine-slice sprite: width and height set its own (unscaled) size.</summary>
public class FSliceSprite : FSprite
{
	public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
		: base(elementName)
	{
		_localWidth = width;
		_localHeight = height;
	}

	public override void HandleElementChanged() { if (_localWidth == 0) base.HandleElementChanged(); }

	public override float width { get { return _localWidth; } set { _localWidth = value; } }
	public override float height { get { return _localHeight; } set { _localHeight = value; } }
}

/// <summary>Shows the element from the bottom up to wipeTopAmount and from the top down to wipeBottomAmount (0..1).</summary>
public class FWipeSprite : FSprite
{
	public float wipeTopAmount = 1, wipeBottomAmount = 1;

	public FWipeSprite(string elementName) : base(elementName) { }
}

/// <summary>Would show percentage (0..1) of the element as a pie from baseAngle (degrees); only drawing uses them.</summary>
public class FRadialWipeSprite : FSprite
{
	public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage) : base(elementName) { }
}

/// <summary>Part of an element: subRect in fractions of the element (x, y, width, height).</summary>
public class FSubSprite : FSprite
{
	private Rect _subRect;

	public FSubSprite(string elementName, Rect subRect) : base(elementName)
	{
		_subRect = subRect;
		HandleElementChanged();
	}

	public override void HandleElementChanged()
	{
		base.HandleElementChanged();
		_localWidth *= _subRect.width;
		_localHeight *= _subRect.height;
	}
}

/// <summary>A path of line segments drawn with the element as the line's texture.</summary>
public class FDrawingSprite : FSprite
{
	private float _thickness = 1;
	private List<Vector2> _points = new List<Vector2>();

	public FDrawingSprite(string elementName) : base(elementName)
	{
		_localWidth = 0;
		_localHeight = 0;
	}

	public override void HandleElementChanged() { }

	public void SetLineThickness(float thickness) { _thickness = thickness; }

	public void MoveTo(float px, float py)
	{
		_points.Clear();
		_points.Add(new Vector2(px, py));
	}

	public void LineTo(float px, float py) { _points.Add(new Vector2(px, py)); }

	internal override string Describe()
	{
		if (_points.Count < 2) return null;
		return "line " + _element.name + " from " + PointText(LocalToGlobal(_points[0])) + " to " + PointText(LocalToGlobal(_points[_points.Count - 1])) + " thickness " + Round(_thickness);
	}
}

/// <summary>A sprite shaded between two colours: the game only declares fields of it and builds none.</summary>
public class FBicolorSprite : FNode
{
}
