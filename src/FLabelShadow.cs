using UnityEngine;

/// <summary>
/// A label with a dark copy of itself behind it, shifted by shadowOffsetX/Y. Text, anchors and
/// measurements are the front label's.
/// </summary>
public class FLabelShadow : FContainer
{
	private FLabel _shadow;
	private FLabel _label;

	public FLabelShadow(string fontName, string text)
	{
		_shadow = new FLabel(fontName, text);
		_shadow.color = Color.black;
		_shadow.alpha = 0.5f;
		_shadow.x = 2f;
		_shadow.y = -2f;
		AddChild(_shadow);

		_label = new FLabel(fontName, text);
		AddChild(_label);
	}

	public string text
	{
		get { return _label.text; }
		set
		{
			_label.text = value;
			_shadow.text = value;
		}
	}

	public Color color
	{
		get { return _label.color; }
		set { _label.color = value; }
	}

	public Color shadowColor
	{
		get { return _shadow.color; }
		set { _shadow.color = value; }
	}

	public float shadowAlpha
	{
		get { return _shadow.alpha; }
		set { _shadow.alpha = value; }
	}

	public float shadowOffsetX
	{
		get { return _shadow.x; }
		set { _shadow.x = value; }
	}

	public float shadowOffsetY
	{
		get { return _shadow.y; }
		set { _shadow.y = value; }
	}

	public float anchorX
	{
		get { return _label.anchorX; }
		set
		{
			_label.anchorX = value;
			_shadow.anchorX = value;
		}
	}

	public float anchorY
	{
		get { return _label.anchorY; }
		set
		{
			_label.anchorY = value;
			_shadow.anchorY = value;
		}
	}

	/// <summary>
	/// The front label's unscaled text bounds.
	/// </summary>
	public Rect textRect
	{
		get { return _label.textRect; }
	}

	/// <summary>
	/// The text's width with this node's horizontal scale.
	/// </summary>
	public float width
	{
		get { return _label.textRect.width * scaleX; }
	}
}
