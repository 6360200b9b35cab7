// Stands in for Futile's text: FFont (a table of character advances and a line height, loaded by
// FAtlasManager.LoadFont), FTextParams, FLabel (measures its text: textRect) and the add-on
// FPseudoHtmlText (word-wrapped lines of labels).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The game sets no text parameter, so there is none to keep.</summary>
public class FTextParams
{
}

public class FFont
{
	public float lineHeight = 16;
	internal Dictionary<char, float> advances = new Dictionary<char, float>();

	/// <summary>Width of one line of text (no line breaks) in points.</summary>
	internal float MeasureLine(string line)
	{
		float width = 0;
		foreach (char c in line)
		{
			float advance;
			if (!advances.TryGetValue(c, out advance) && !advances.TryGetValue('?', out advance)) advance = lineHeight * 0.5f;
			width += advance;
		}
		return width;
	}
}

public class FLabel : FNode
{
	protected FFont _font;
	protected string _text;
	protected Color _color = Color.white;
	protected float _anchorX = 0.5f, _anchorY = 0.5f;

	public FLabel(string fontName, string text)
	{
		_font = Futile.atlasManager.GetFontWithName(fontName);
		this.text = text;
	}

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public Color color { get { return _color; } set { _color = value; } }
	public float anchorX { get { return _anchorX; } set { _anchorX = value; } }
	public float anchorY { get { return _anchorY; } set { _anchorY = value; } }

	/// <summary>The text's unscaled bounds in local space, anchors applied.</summary>
	public Rect textRect
	{
		get
		{
			string[] lines = _text.Split('\n');
			float width = 0;
			foreach (string line in lines) width = Math.Max(width, _font.MeasureLine(line));
			float height = lines.Length * _font.lineHeight;
			return new Rect(-_anchorX * width, -_anchorY * height, width, height);
		}
	}

	internal override string Describe()
	{
		if (_text.Trim().Length == 0) return null;
		return "label \"" + _text.Replace("\n", "\\n") + "\" " + PositionText();
	}
}

public enum PseudoHtmlTextAlign
{
	center
}

/// <summary>Text wrapped to maxWidth as a block of line labels centred on the origin.</summary>
public class FPseudoHtmlText : FContainer
{
	private float _width, _height;

	public FPseudoHtmlText(string fontName, string text, FTextParams textParams, float maxWidth, PseudoHtmlTextAlign align, float lineSpacingDelta, object actionsDelegate)
	{
		FFont font = Futile.atlasManager.GetFontWithName(fontName);
		List<string> lines = new List<string>();
		foreach (string paragraph in text.Split('\n'))
		{
			string line = "";
			foreach (string word in paragraph.Split(' '))
			{
				string candidate = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && font.MeasureLine(candidate) > maxWidth)
				{
					lines.Add(line);
					line = word;
				}
				else line = candidate;
			}
			lines.Add(line);
		}

		float lineHeight = font.lineHeight + lineSpacingDelta;
		foreach (string line in lines) _width = Math.Max(_width, font.MeasureLine(line));
		_height = lines.Count * lineHeight;
		for (int i = 0; i < lines.Count; i++)
		{
			FLabel label = new FLabel(fontName, lines[i]);
			label.y = _height * 0.5f - lineHeight * (i + 0.5f);
			AddChild(label);
		}
	}

	public float width { get { return _width * _scaleX; } }
	public float height { get { return _height * _scaleY; } }
}
