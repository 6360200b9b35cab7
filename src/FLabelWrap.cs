using System.Collections.Generic;

/// <summary>
/// A label whose text is broken into lines at spaces so that no line is wider than maxWidth. A
/// single word wider than that keeps a line of its own. Line breaks already in the text are kept.
/// </summary>
public class FLabelWrap : FLabel
{
	public FLabelWrap(string fontName, string text, float maxWidth) : base(fontName, text)
	{
		List<string> lines = new List<string>();

		foreach (string paragraph in text.Split('\n'))
		{
			string line = string.Empty;

			foreach (string word in paragraph.Split(' '))
			{
				string candidate = line.Length == 0 ? word : line + " " + word;
				// The label measures itself, so the candidate line is tried on it.
				this.text = candidate;

				if (line.Length > 0 && textRect.width > maxWidth)
				{
					lines.Add(line);
					line = word;
				}
				else
				{
					line = candidate;
				}
			}

			lines.Add(line);
		}

		this.text = string.Join("\n", lines.ToArray());
	}
}
