// Stands in for Futile's text: FFont (a table of character advances and a line height, loaded by
// FAtlasManager.LoadFont), FTextParams, FLabel (measures its text: textRect) and the add-on
// FPseudoHtmlText (word-wrapped lines of labels).
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTextParams
{
	public float lineHeightOffset;
	public float kerningOffset;
}

public class FFont
{
	public string name;
	public float lineHeight = 16;
	internal Dictionary<char, float> advances = new Dictionary<char, float>();
	public FTextParams textParams;

	public FFont(string name, FTextParams textParams)
	{
		this.name = name;
		this.textParams = textParams ?? new FTextParams();
	}

	/// <summary>Width of one line of text (no line breaks) in points.</summary>
	internal float MeasureLine(string line, FTextParams extra)
	{
		float width = 0;
		foreach (char c in line)
		{
			float advance;
			if (!advances.TryGetValue(c, out advance) && !advances.TryGetValue('?', out advance)) advance = lineHeight * 0.5f;
			width += advance + textParams.kerningOffset + (extra != null ? extra.kerningOffset : 0);
		}
		return width;
	}

	internal float LineHeight(FTextParams extra)
	{
		return lineHeight + textParams.lineHeightOffset + (extra != null ? extra.lineHeightOffset : 0);
	}
}

public class FLabel : FNode
{
	protected FFont _font;
	protected string _text;
	protected FTextParams _textParams;
	protected Color _color = Color.white;
	protected float _anchorX = 0.5f, _anchorY = 0.5f;
	protected Rect _textRect;

	public FLabel(string fontName, string text) : this(fontName, text, new FTextParams()) { }

	public FLabel(string fontName, string text, FTextParams textParams)
	{
		_font = Futile.atlasManager.GetFontWithName(fontName);
		_textParams = textParams;
		this.text = text;
	}

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; UpdateTextRect(); }
	}

	public Color color { get { return _color; } set { _color = value; } }
	public float anchorX { get { return _anchorX; } set { _anchorX = value; UpdateTextRect(); } }
	public float anchorY { get { return _anchorY; } set { _anchorY = value; UpdateTextRect(); } }

	/// <summary>The text's unscaled bounds in local space, anchors applied.</summary>
	public Rect textRect { get { return _textRect; } }

	private void UpdateTextRect()
	{
		string[] lines = _text.Split('\n');
		float width = 0;
		foreach (string line in lines) width = Math.Max(width, _font.MeasureLine(line, _textParams));
		float height = lines.Length * _font.LineHeight(_textParams);
		_textRect = new Rect(-_anchorX * width, -_anchorY * height, width, height);
	}

	internal override string Describe()
	{
		if (_text.Trim().Length == 0) return null;
		return "label \"" + _text.Replace("\n", "\\n") + "\" " + PositionText();
	}
}

public enum PseudoHtmlTextAlign { left, center, right }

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
				if (line.Length > 0 && font.MeasureLine(candidate, textParams) > maxWidth)
				{
					lines.Add(line);
					line = word;
				}
				else line = candidate;
			}
			lines.Add(line);
		}

		float lineHeight = font.LineHeight(textParams) + lineSpacingDelta;
		foreach (string line in lines) _width = Math.Max(_width, font.MeasureLine(line, textParams));
		_height = lines.Count * lineHeight;
		float anchorX = align == PseudoHtmlTextAlign.left ? 0 : align == PseudoHtmlTextAlign.center ? 0.5f : 1;
		for (int i = 0; i < lines.Count; i++)
		{
			FLabel label = new FLabel(fontName, lines[i], textParams);
			label.anchorX = anchorX;
			label.x = (anchorX - 0.5f) * _width;
			label.y = _height * 0.5f - lineHeight * (i + 0.5f);
			AddChild(label);
		}
	}

	public float width { get { return _width * _scaleX; } }
	public float height { get { return _height * _scaleY; } }
}
