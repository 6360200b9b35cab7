// Stands in for Futile's FAtlasManager and FAtlasElement. An atlas here is a plain text file under
// Resources/ listing "name width height" (points) per line; a font is a table of character advances.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class FAtlasElement
{
	public string name;
	/// <summary>Size in points, at the origin.</summary>
	public Rect sourceRect;
	public Vector2 sourceSize;

	public FAtlasElement(string name, float width, float height)
	{
		this.name = name;
		sourceRect = new Rect(0, 0, width, height);
		sourceSize = new Vector2(width, height);
	}
}

public class FAtlasManager
{
	private Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();
	private Dictionary<string, FFont> _fonts = new Dictionary<string, FFont>();

	internal FAtlasElement AddElement(string name, float width, float height)
	{
		FAtlasElement element = new FAtlasElement(name, width, height);
		_elements[name] = element;
		return element;
	}

	// The resolution suffix is tried first (Atlases/Game_Scale2), then the plain name.
	private static string[] ReadLines(string path)
	{
		TextAsset asset = Resources.Load(path + Futile.resourceSuffix, typeof(TextAsset)) as TextAsset;
		if (asset == null) asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null) throw new FutileException("Couldn't find the atlas or font data at Resources/" + path);
		List<string> lines = new List<string>();
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length > 0 && !line.StartsWith("#")) lines.Add(line);
		}
		return lines.ToArray();
	}

	private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Each line: element name, width, height (points).</summary>
	public void LoadAtlas(string atlasPath)
	{
		foreach (string line in ReadLines(atlasPath))
		{
			string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			AddElement(parts[0], Number(parts[1]), Number(parts[2]));
		}
	}

	/// <summary>An element of the texture's size, named name.</summary>
	public void LoadAtlasFromTexture(string name, Texture texture)
	{
		AddElement(name, texture.width / Futile.resourceScale, texture.height / Futile.resourceScale);
	}

	/// <summary>The config file: "lineHeight N", then "code advance" per character. The rest only matters to drawing.</summary>
	public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY, FTextParams textParams)
	{
		FFont font = new FFont();
		foreach (string line in ReadLines(configPath))
		{
			string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (parts[0] == "lineHeight") font.lineHeight = Number(parts[1]);
			else font.advances[(char)int.Parse(parts[0], CultureInfo.InvariantCulture)] = Number(parts[1]);
		}
		_fonts[name] = font;
	}

	public FAtlasElement GetElementWithName(string elementName)
	{
		FAtlasElement element;
		if (elementName != null && _elements.TryGetValue(elementName, out element)) return element;
		throw new FutileException("Couldn't find element named '" + elementName + "'. Make sure the atlas is loaded.");
	}

	public FFont GetFontWithName(string fontName)
	{
		FFont font;
		if (fontName != null && _fonts.TryGetValue(fontName, out font)) return font;
		throw new FutileException("Couldn't find font named '" + fontName + "'. Make sure it is loaded.");
	}
}

public class FutileException : Exception
{
	public FutileException(string message) : base(message) { }
}
