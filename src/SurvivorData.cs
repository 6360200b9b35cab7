/*
 * Holds the survivor catalog in static lists shared by every instance. Load reads the saved
 * survivors, then Init merges in the Data/Citizens resource, updating or adding entries by id.
 * Reset rebuilds the catalog from that resource alone and saves it. The unlocked and not-yet-saved
 * lists feed GetRandomUnlockedSurvivor, and UpdateUnlockedSurvivorsList rebuilds them after unlock
 * states change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class SurvivorData {
	const string _keySurvivorData = "Survivors";

	static SurvivorData _instance;
	/// <summary>
	/// This list and the dictionary below always hold the same SurvivorInfo objects, so a change
	/// made through one shows in the other.
	/// </summary>
	static List<SurvivorInfo> _survivors = new List<SurvivorInfo>();
	static Dictionary<string, SurvivorInfo> _survivorsById = new Dictionary<string, SurvivorInfo>();
	static List<string> _unlockedAndUnsavedSurvivorIds = new List<string>();
	/// <summary>
	/// Every unlocked id goes in with weight 1, so each draw picks among the unlocked survivors
	/// evenly.
	/// </summary>
	ShuffleBag<string> _unlockedSurvivorIds = new ShuffleBag<string>();

	public void Load() {
		SavedData loadedData = SavedData.Load(_keySurvivorData);
		if (loadedData != null) {
			try {
				// A bad payload, or a duplicate id that makes Dictionary.Add throw, ends in the
				// catch. Any entries added before the throw are cleared by Reset.
				SurvivorInfo[] deserializedSurvivors = JsonReader.Deserialize<SurvivorInfo[]>(loadedData.decryptedData);
				foreach (SurvivorInfo loadedSurvivor in deserializedSurvivors) {
					_survivors.Add(loadedSurvivor);	
					_survivorsById.Add(loadedSurvivor.survivorId, loadedSurvivor);
				}
			} catch (System.Exception e) {
				UnityEngine.Debug.Log("" + e);
				Reset();
			}
		} else {
			Reset();
		}

		// Init overwrites element, price and unlockable from the resource but keeps the saved
		// unlocked and saved values. Citizens that are new to the resource are appended.
		Init();
	}

	public void Save() {
		SavedData.Save(_survivors, _keySurvivorData);
	}

	// Load from JSON and save
	public void Reset() {
		// Reset calls Init through the static instance, so the object must first be created by the
		// instance property.
		_survivors.Clear();
		_survivorsById.Clear();
		// This removes the stored data under the same key that Load reads.
		PlayerPrefs.DeleteKey(_keySurvivorData);
		
		// Init survivors from JSON
		_instance.Init();

		// Survivors with a price <= 0 are unlocked by default
		foreach (SurvivorInfo survivor in _survivors) {
			if (survivor.price <= 0) {
				survivor.unlocked = true;
			}
		}
		
		// The save happens after the free survivors are unlocked, so those unlocks persist.
		Save();
	}

	/// <summary>
	/// Unlocked survivors with saved &lt;= 0 are also queued in list order.
	/// GetRandomUnlockedSurvivor serves them first, each once per rebuild.
	/// </summary>
	public void UpdateUnlockedSurvivorsList() {
		_unlockedSurvivorIds.Clear();
		_unlockedAndUnsavedSurvivorIds.Clear();
		foreach (SurvivorInfo survivor in _survivors) {
			if (survivor.unlocked) {
				_unlockedSurvivorIds.Add(survivor.survivorId, 1);
				if (survivor.saved <= 0) {
					_unlockedAndUnsavedSurvivorIds.Add(survivor.survivorId);
				}
			}
		}
	}



	/// <summary>
	/// Works as update-or-insert keyed by id. Calling Init twice updates the existing objects
	/// instead of adding duplicates.
	/// </summary>
	void AddSurvivorInfo(string survivorId, string element, int price, bool unlockable = true) {
		SurvivorInfo info = null;

		if (_survivorsById.ContainsKey(survivorId)) {
			info = _survivorsById[survivorId];
		} else {
			info = new SurvivorInfo();
			_survivors.Add(info);	
			_survivorsById.Add(survivorId, info);
		}

		info.survivorId = survivorId;
		info.element = element;
		info.price = price;
		info.unlockable = unlockable;
	}

	public void Init() {
		TextAsset citizensAsset = (TextAsset)Resources.Load("Data/Citizens", typeof(TextAsset));

		// Citizens.json
		Dictionary<string, object> dict = MiniJsonExtensions.dictionaryFromJson(citizensAsset.text); 
		Dictionary<string, object> citizens = (Dictionary<string, object>)dict["Citizens"];

		foreach (KeyValuePair<string, object> citizen in citizens) { 
			string survivorId = citizen.Key;

			IDictionary citizenInfo = (IDictionary)citizen.Value;
			string elementName = (string)citizenInfo["element"];
			// Going through ToString accepts a value whether the JSON parser boxed it as a string
			// or as a number. Text that is not a valid number or boolean throws FormatException.
			int price = int.Parse(citizenInfo["price"].ToString());
			bool unlockable = bool.Parse(citizenInfo["unlockable"].ToString());

			AddSurvivorInfo(survivorId, elementName, price, unlockable);
		}

		// Clean up
		Resources.UnloadAsset(citizensAsset);
	}

	/// <summary>
	/// An index out of range throws ArgumentOutOfRangeException.
	/// </summary>
	public SurvivorInfo GetSurvivorInfo(int idx) {
		return _survivors[idx];
	}

	/// <summary>
	/// An unknown id throws KeyNotFoundException and never returns null.
	/// </summary>
	public SurvivorInfo GetSurvivorInfo(string survivorId) {
		return _survivorsById[survivorId];
	}


	/// <summary>
	/// Only survivors that are still locked and marked unlockable can be drawn as a prize.
	/// </summary>
	public SurvivorInfo GetRandomPrizeSurvivor() {
		ShuffleBag<SurvivorInfo> survivorBag = new ShuffleBag<SurvivorInfo>();
		foreach (SurvivorInfo info in _survivors) {
			if (!info.unlocked && info.unlockable) {
				survivorBag.Add(info, 1);
			}
		}
		return survivorBag.Next();
	}

	/// <summary>
	/// The bag is built once, when it is first needed. Later unlocks are picked up only after
	/// UpdateUnlockedSurvivorsList is called again.
	/// </summary>
	public SurvivorInfo GetRandomUnlockedSurvivor() {
		if (_unlockedSurvivorIds.Size() <= 0) {
			UpdateUnlockedSurvivorsList();
		}
		if (_unlockedSurvivorIds.Size() <= 0) {
			return _survivors[0];
		}

		// If there are unlocked survivors that we haven't saved before, save that one first.
		// This is to make sure that once someone is unlocked, they will be in the scene and accessible ASAP.
		// The list becomes empty then switches to getting a random unlocked survivor
		if (_unlockedAndUnsavedSurvivorIds.Count > 0) {
			string survivorId = _unlockedAndUnsavedSurvivorIds[0];
			_unlockedAndUnsavedSurvivorIds.RemoveAt(0);

			return _survivorsById[survivorId];
		} else {
			// A null check comes after the dictionary lookup, but a missing id would throw before
			// it is reached.
			SurvivorInfo info = GetSurvivorInfo(_unlockedSurvivorIds.Next());
			if (info != null) {
				return info;
			} else {
				return _survivors[0];
			}
		}
	}

	public int GetSurvivorCount() {
		return _survivors.Count;
	}

	public int CountSurvivorsLeftToUnlock() {
		int count = 0;
		foreach (SurvivorInfo info in _survivors) {
			if (info.unlockable && !info.unlocked) {
				count++;
			}
		}
		return count;
	}

	public int CountUnlockedSurvivors() {
		int count = 0;
		foreach (SurvivorInfo info in _survivors) {
			if (info.unlocked) {
				count++;
			}
		}
		return count;
	}

	public int CountUnlockableSurvivors() {
		int count = 0;
		foreach (SurvivorInfo info in _survivors) {
            // The comparison is strict: a price of 100 against a balance of 100 is not counted.
            // The unlockable flag is not checked here.
            if (!info.unlocked && info.price < Stats.instance.coinsBalance) {
            	count++;
            }
		}
		return count;
	}

	/// <summary>
	/// The instance is created lazily on first access.
	/// </summary>
	public static SurvivorData instance {
	   get {
			if (_instance == null) {
				_instance = new SurvivorData();
			}
			return _instance;
	   }
	}
}
