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

	public FButton(string upElementName) : this(upElementName, null, null, null) { }

	public FButton(string upElementName, string downElementName) : this(upElementName, downElementName, null, null) { }

	/// <summary>overElementName and clickSoundName are accepted and unused (no mouse, no sound here).</summary>
	public FButton(string upElementName, string downElementName, string overElementName, string clickSoundName)
		: this(new FSprite(upElementName), upElementName, downElementName) { }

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
		get
		{
			if (_hasHitRect) return _hitRect;
			Rect r = _sprite.localRect;
			float x1 = _sprite.x + r.xMin * _sprite.scaleX, x2 = _sprite.x + r.xMax * _sprite.scaleX;
			float y1 = _sprite.y + r.yMin * _sprite.scaleY, y2 = _sprite.y + r.yMax * _sprite.scaleY;
			return Rect.MinMaxRect(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
		}
		set { _hitRect = value; _hasHitRect = true; }
	}

	public FLabel label { get { return _label; } }

	public FLabel AddLabel(string fontName, string text, Color color)
	{
		if (_label != null) _label.RemoveFromContainer();
		_label = new FLabel(fontName, text);
		_label.color = color;
		AddChild(_label);
		return _label;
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
		Rect r = hitRect;
		Vector2 p = GlobalToLocal(touch.position);
		return p.x >= r.xMin - expansionAmount && p.x <= r.xMax + expansionAmount && p.y >= r.yMin - expansionAmount && p.y <= r.yMax + expansionAmount;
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

	internal override string Describe()
	{
		Rect r = hitRect;
		float e = expansionAmount;
		float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
		foreach (Vector2 corner in new Vector2[] { new Vector2(r.xMin - e, r.yMin - e), new Vector2(r.xMax + e, r.yMin - e), new Vector2(r.xMin - e, r.yMax + e), new Vector2(r.xMax + e, r.yMax + e) })
		{
			Vector2 g = LocalToGlobal(corner);
			minX = Math.Min(minX, g.x); maxX = Math.Max(maxX, g.x);
			minY = Math.Min(minY, g.y); maxY = Math.Max(maxY, g.y);
		}
		return "button " + _sprite.element.name + " " + PositionText() + " hit x " + Round(minX) + ".." + Round(maxX) + " y " + Round(minY) + ".." + Round(maxY);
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
		if (_labelA != null) _labelA.RemoveFromContainer();
		_labelA = new FLabel(fontName, text);
		_labelA.scale = scale;
		_labelA.y = offsetY;
		_labelA.color = color;
		AddChild(_labelA);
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
