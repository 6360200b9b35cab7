using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts by key from Resources/Languages/&lt;language&gt;.txt: one "KEY = text" a line, # starts a
/// comment line, \n in a text is a line break.
/// </summary>
public class TextManager {

	private const string _defaultLanguage = "English";
	static private TextManager _instance;

	private Dictionary<string, string> _texts = new Dictionary<string, string>();

	public TextManager ()
	{
		LoadLanguage(_defaultLanguage);
	}

	/// <summary>
	/// An unknown language keeps the texts already loaded.
	/// </summary>
	public void LoadLanguage(string language)
	{
		TextAsset textAsset = (TextAsset)Resources.Load("Languages/" + language, typeof(TextAsset));
		if(textAsset == null) {
			Debug.Log("Language not found: " + language);
			return;
		}

		_texts.Clear();
		foreach(string line in textAsset.text.Split('\n')) {
			int separator = line.IndexOf('=');
			if(line.StartsWith("#") || separator < 0) {
				continue;
			}
			_texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// Gives the key itself when the text is missing.
	/// </summary>
	public string GetText(string key)
	{
		string text;
		if(_texts.TryGetValue(key, out text)) {
			return text;
		}
		return key;
	}

	static public TextManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new TextManager();
		}
		return _instance;
	}
}
