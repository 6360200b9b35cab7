/*
 * Holds user settings in a lazily created singleton. Load replaces it with settings read as JSON
 * under the "Settings" key and falls back to defaults when no data exists or parsing throws. Reset
 * replaces it with defaults and saves them.
 */
using UnityEngine;
using System;
using JsonFx.Json;

public class Settings {

	const string _key = "Settings";
	static private Settings _instance;

	public bool remindersOn;
	public bool soundFxOn = true;
	public bool musicOn = true;
	public QualityLevel qualityLevel = QualityLevel.High;
	public string language = string.Empty;
	public int splatterColor;

	public Settings ()
	{
	}

	public void Load ()
	{
		SavedData data = SavedData.Load(_key);
		
		// If data found, load from it
		if(data != null) {
			try {
				_instance = JsonReader.Deserialize<Settings>(data.decryptedData);
			}
			catch (System.Exception e) {
				Debug.Log(string.Empty + e);
				_instance = new Settings();
			}
		}
		// If data not found, just create a new one
		else {
			_instance = new Settings();
		}

		musicOn = false;
	}
	public void Save()
	{
		SavedData.Save(this, _key);
	}
	public void Reset()
	{
		_instance = new Settings();
		_instance.Save();
	}

	/// <summary>
	/// Creates defaults without reading saved data; Load must run to restore them.
	/// </summary>
	static public Settings instance
	{
		get {
			if (_instance == null)
			{
				_instance = new Settings();
			}
			return _instance;
		}
	}
}
