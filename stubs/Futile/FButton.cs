// Stands in for Futile's FButton and the add-on FSliceButton: a sprite (and optional label) that
// takes single touches inside its hitRect (the button's space: the sprite's bounds unless set, grown
// by expansionAmount), swaps element or colour while held, and raises SignalPress on began and
// SignalRelease on an end inside.
using System;
using UnityEngine;

public class FButton : FContainer, FSingleTouchableInterface
{
	protected FSprite _sprite;
	protected FLabel _label;
	protected FAtlasElement _upElement, _downElement;
	protected bool _hasColors;
	protected Color _upColor = Color.white, _downColor = Color.white;
	protected bool _isTouchDown;

	private bool _hasHitRect;
	private Rect _hitRect;
	public float expansionAmount = 10;

	public event Action<FButton> SignalPress;
	public event Action<FButton> SignalRelease;
	public event Action<FButton> SignalReleaseOutside;

	public FButton(string upElementName) : this(new FSprite(upElementName), upElementName, null) { }

	protected FButton(FSprite sprite, string upElementName, string downElementName)
	{
		_sprite = sprite;
		_upElement = sprite.element;
		if (downElementName != null && downElementName != upElementName) _downElement = Futile.atlasManager.GetElementWithName(downElementName);
		AddChild(_sprite);
		EnableSingleTouch();
	}

	public FSprite sprite { get { return _sprite; } }

	/// <summary>The touch area in the button's space; until set, the sprite's current bounds.</summary>
	public Rect hitRect
	{
		get { return _hasHitRect ? _hitRect : Bounds(_sprite.localRect, _sprite.ToParent); }
		set { _hitRect = value; _hasHitRect = true; }
	}

	/// <summary>The upright rect around rect's corners moved by map.</summary>
	private static Rect Bounds(Rect rect, Func<Vector2, Vector2> map)
	{
		float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
		foreach (Vector2 corner in new Vector2[] { new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMax, rect.yMin), new Vector2(rect.xMin, rect.yMax), new Vector2(rect.xMax, rect.yMax) })
		{
			Vector2 p = map(corner);
			minX = Math.Min(minX, p.x); maxX = Math.Max(maxX, p.x);
			minY = Math.Min(minY, p.y); maxY = Math.Max(maxY, p.y);
		}
		return Rect.MinMaxRect(minX, minY, maxX, maxY);
	}

	public FLabel label { get { return _label; } }

	public FLabel AddLabel(string fontName, string text, Color color)
	{
		return _label = ReplaceLabel(_label, fontName, text, color);
	}

	protected FLabel ReplaceLabel(FLabel old, string fontName, string text, Color color)
	{
		if (old != null) old.RemoveFromContainer();
		FLabel label = new FLabel(fontName, text);
		label.color = color;
		AddChild(label);
		return label;
	}

	public void SetColors(Color upColor, Color downColor)
	{
		_hasColors = true;
		_upColor = upColor;
		_downColor = downColor;
		_sprite.color = _isTouchDown ? downColor : upColor;
	}

	private void ShowDown(bool down)
	{
		if (_downElement != null) _sprite.element = down ? _downElement : _upElement;
		if (_hasColors) _sprite.color = down ? _downColor : _upColor;
	}

	private bool Contains(FTouch touch)
	{
		Rect r = hitRect.CloneWithExpansion(expansionAmount);
		Vector2 p = GlobalToLocal(touch.position);
		return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax;
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		if (!IsAncestryVisible() || !Contains(touch)) return false;
		_isTouchDown = true;
		ShowDown(true);
		if (SignalPress != null) SignalPress(this);
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		ShowDown(Contains(touch));
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		_isTouchDown = false;
		ShowDown(false);
		if (Contains(touch)) RaiseRelease();
		else if (SignalReleaseOutside != null) SignalReleaseOutside(this);
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		_isTouchDown = false;
		ShowDown(false);
		if (SignalReleaseOutside != null) SignalReleaseOutside(this);
	}

	protected virtual void RaiseRelease()
	{
		if (SignalRelease != null) SignalRelease(this);
	}

	/// <summary>
	/// Describe exists only in this stub and feeds the text view of the screen. It reports the same
	/// expanded area that Contains tests, mapped to global points. For example, a 100 by 40 sprite
	/// with centred anchors, expansionAmount 10, and no transform on the button or its containers
	/// gives hit x -60..60 y -30..30.
	/// </summary>
	internal override string Describe()
	{
		Rect g = Bounds(hitRect.CloneWithExpansion(expansionAmount), LocalToGlobal);
		return "button " + _sprite.element.name + " " + PositionText() + " hit x " + Round(g.xMin) + ".." + Round(g.xMax) + " y " + Round(g.yMin) + ".." + Round(g.yMax);
	}
}

/// <summary>A button on a nine-slice sprite of a given size, with an optional scaled label.</summary>
public class FSliceButton : FButton
{
	private FLabel _labelA;

	public new event Action<FSliceButton> SignalRelease;

	public FSliceButton(float width, float height, string upElementName, string downElementName)
		: base(new FSliceSprite(upElementName, width, height, 10, 10, 10, 10), upElementName, downElementName) { }

	public FLabel labelA { get { return _labelA; } }

	public FLabel AddLabelA(string fontName, string text, float scale, float offsetY, Color color)
	{
		_labelA = ReplaceLabel(_labelA, fontName, text, color);
		_labelA.scale = scale;
		_labelA.y = offsetY;
		return _labelA;
	}

	/// <summary>The slice sprite's (unscaled) width.</summary>
	public float width
	{
		get { return _sprite.width; }
		set { _sprite.width = value; }
	}

	protected override void RaiseRelease()
	{
		base.RaiseRelease();
		if (SignalRelease != null) SignalRelease(this);
	}
}
