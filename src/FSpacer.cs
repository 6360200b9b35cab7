using System.Collections.Generic;
using UnityEngine;

public enum FSpacerType
{
	Horizontal,
	Vertical
}

/// <summary>
/// Lays its children out in a row or a column, centred on its origin, with spacing between them
/// and margins around them. Static children are kept but not laid out. Width and height come from
/// the last layout and can be set by hand while autoUpdate is off.
/// </summary>
public class FSpacer : FContainer
{
	public float spacing;
	public float marginTop;
	public float marginBottom;
	public float marginLeft;
	public float marginRight;
	/// <summary>
	/// When on, every AddChild lays the children out again.
	/// </summary>
	public bool autoUpdate;

	private FSpacerType _type;
	private float _width;
	private float _height;
	private List<FNode> _staticChildren = new List<FNode>();

	public FSpacer(FSpacerType type, bool autoUpdate = true)
	{
		_type = type;
		this.autoUpdate = autoUpdate;
	}

	public new void AddChild(FNode node)
	{
		base.AddChild(node);

		if (autoUpdate)
		{
			UpdatePositions();
		}
	}

	/// <summary>
	/// Adds a child that keeps the position it is given and takes no room in the layout.
	/// </summary>
	public void AddStaticChild(FNode node)
	{
		_staticChildren.Add(node);
		base.AddChild(node);
	}

	/// <summary>
	/// Places the laid-out children one after another (left to right, or top to bottom), each
	/// centred across the row, and sizes the spacer to them plus the margins. E.g. a column of two
	/// children 20 and 30 high with spacing 5 and margins 10 is 75 high.
	/// </summary>
	public void UpdatePositions()
	{
		float length = 0f;
		float across = 0f;
		int count = 0;

		for (int i = 0; i < GetChildCount(); i++)
		{
			FNode child = GetChildAt(i);
			if (_staticChildren.Contains(child)) continue;

			Rect rect = GetScaledRect(child);
			length += _type == FSpacerType.Horizontal ? rect.width : rect.height;
			across = Mathf.Max(across, _type == FSpacerType.Horizontal ? rect.height : rect.width);
			count++;
		}

		length += spacing * Mathf.Max(0, count - 1);

		if (_type == FSpacerType.Horizontal)
		{
			_width = marginLeft + length + marginRight;
			_height = marginTop + across + marginBottom;
		}
		else
		{
			_width = marginLeft + across + marginRight;
			_height = marginTop + length + marginBottom;
		}

		// The centre of the area inside the margins.
		float centerX = (marginLeft - marginRight) * 0.5f;
		float centerY = (marginBottom - marginTop) * 0.5f;
		float cursor = _type == FSpacerType.Horizontal ? -_width * 0.5f + marginLeft : _height * 0.5f - marginTop;

		for (int i = 0; i < GetChildCount(); i++)
		{
			FNode child = GetChildAt(i);
			if (_staticChildren.Contains(child)) continue;

			Rect rect = GetScaledRect(child);
			if (_type == FSpacerType.Horizontal)
			{
				child.x = cursor - rect.xMin;
				child.y = centerY - rect.center.y;
				cursor += rect.width + spacing;
			}
			else
			{
				child.x = centerX - rect.center.x;
				child.y = cursor - rect.yMax;
				cursor -= rect.height + spacing;
			}
		}
	}

	/// <summary>
	/// A node's bounds in its own space, unscaled: a spacer's layout size, a sprite's or label's
	/// rect, and for other containers the union of their children. Rotation is not taken into
	/// account.
	/// </summary>
	public static Rect GetLocalRect(FNode node)
	{
		FSpacer spacer = node as FSpacer;
		if (spacer != null) return new Rect(-spacer._width * 0.5f, -spacer._height * 0.5f, spacer._width, spacer._height);
		if (node is FSprite) return ((FSprite)node).localRect;
		if (node is FLabel) return ((FLabel)node).textRect;
		if (node is FLabelShadow) return ((FLabelShadow)node).textRect;
		// A button takes the room of its background; badges on it may stick out.
		if (node is FButton) return GetRectInContainer(((FButton)node).sprite);

		FContainer container = node as FContainer;
		Rect result = new Rect(0f, 0f, 0f, 0f);
		if (container == null) return result;

		bool first = true;
		for (int i = 0; i < container.GetChildCount(); i++)
		{
			Rect rect = GetRectInContainer(container.GetChildAt(i));
			if (first)
			{
				result = rect;
				first = false;
			}
			else
			{
				result = Rect.MinMaxRect(Mathf.Min(result.xMin, rect.xMin), Mathf.Min(result.yMin, rect.yMin), Mathf.Max(result.xMax, rect.xMax), Mathf.Max(result.yMax, rect.yMax));
			}
		}
		return result;
	}

	/// <summary>
	/// GetLocalRect with the node's own scale applied, still around the node's origin.
	/// </summary>
	private static Rect GetScaledRect(FNode node)
	{
		Rect rect = GetLocalRect(node);
		float x1 = rect.xMin * node.scaleX;
		float x2 = rect.xMax * node.scaleX;
		float y1 = rect.yMin * node.scaleY;
		float y2 = rect.yMax * node.scaleY;
		return Rect.MinMaxRect(Mathf.Min(x1, x2), Mathf.Min(y1, y2), Mathf.Max(x1, x2), Mathf.Max(y1, y2));
	}

	private static Rect GetRectInContainer(FNode node)
	{
		Rect rect = GetScaledRect(node);
		rect.x += node.x;
		rect.y += node.y;
		return rect;
	}

	public float width
	{
		get { return _width; }
		set { _width = value; }
	}

	public float height
	{
		get { return _height; }
		set { _height = value; }
	}

	/// <summary>
	/// The unscaled layout area measured from its lower-left corner: (0, 0) to (width, height).
	/// ScoresGraph tests touches moved to that corner against it.
	/// </summary>
	public Rect bounds
	{
		get { return new Rect(0f, 0f, _width, _height); }
	}
}
