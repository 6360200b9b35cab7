using UnityEngine;

/// <summary>
/// The panel behind every dialog and the logo: width by height, centred on its origin, with a
/// band of headerHeight along its top edge for the title.
/// </summary>
public class DialogBackground : FContainer
{
	private static readonly Color PANEL_COLOR = NMMath.GetColorFromHex(0x3A2A24);
	private static readonly Color HEADER_COLOR = NMMath.GetColorFromHex(0x2A1E1A);

	private float _width;
	private float _height;
	private float _headerHeight = Defines.GUI_SPACING * 5f;

	public DialogBackground(int width, int height)
	{
		_width = width;
		_height = height;

		FSprite panel = new FSprite("Blank");
		panel.color = PANEL_COLOR;
		panel.width = _width;
		panel.height = _height;
		AddChild(panel);

		FSprite header = new FSprite("Blank");
		header.color = HEADER_COLOR;
		header.width = _width;
		header.height = _headerHeight;
		header.y = (_height - _headerHeight) * 0.5f;
		AddChild(header);
	}

	public float width
	{
		get { return _width; }
	}

	public float height
	{
		get { return _height; }
	}

	public float headerHeight
	{
		get { return _headerHeight; }
	}
}
