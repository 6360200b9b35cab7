using UnityEngine;
using System;
using System.Security.Cryptography;
using JsonFx.Json;
using System.Text;

/// <summary>
/// Use this to frustrate people's attempts to hack your save data
/// </summary>
public class SavedData
{
	private string _data;
	private string _check;
	private static bool useEncryption = true;

	public string data
	{
		get { return _data; }
		set { _data = value; }
	}

	public string check
	{
		get { return _check; }
		set { _check = value; }
	}

	public string decryptedData
	{
		get
		{
			if( useEncryption )
				return ObfuscateHelpers.Decode( _data );
			return _data;
		}
	}

	/// <summary>
	/// The check is computed over the encoded string, so editing either data or check makes this
	/// false.
	/// </summary>
	public bool isValid { get { return ObfuscateHelpers.CreateCheck( _data ).Equals( _check ); } }


	/// <summary>
	/// Lets the JSON reader build an instance before filling data and check.
	/// </summary>
	public SavedData()
	{}

	private SavedData( object obj )
	{
		if( useEncryption ) 
		{
			_data = ObfuscateHelpers.Encode( JsonWriter.Serialize( obj ) );
			_check = ObfuscateHelpers.CreateCheck( _data );
		}
		else
		{
			_data = JsonWriter.Serialize( obj );
			// Load skips isValid when encryption is off, so this empty check is never compared.
			_check = String.Empty;
		}
	}
	

	/// Loads the type from a JSON string that lives in prefs
	public static SavedData Load( string key )
	{
		// if the key doesnt exist just return out, otherwise we get a null json string for the deserializer
		if( !PlayerPrefs.HasKey( key ) )
			return null;
		
		try
		{
			var json = PlayerPrefs.GetString( key );
			var savedData = JsonReader.Deserialize<SavedData>( json );

			// ignore invalid data just to keep from a few issues. Extreme user cases!!
			if( useEncryption )
			{
				if( savedData.isValid )
					return savedData;

				// A tampered save looks the same to callers as a missing key.
				return null;
			}
			else
			{
				return savedData;
			}

		}
		catch( Exception e ) { Debug.Log( string.Empty + e ); }
		// Any exception while reading, such as malformed JSON, is logged and treated like a
		// missing key.
		return null;
	}


	/// Saves the passed in object as a JSON string in prefs
	public static void Save( object obj, string key )
	{
		var savedData = new SavedData( obj );
		savedData.Save( key );
	}


	/// Saves the passed in data. Check will be created based upon data argument
	public static void Save( string data, string key )
	{
		var savedData = new SavedData();

		if( useEncryption )
		{ 
			savedData.data = ObfuscateHelpers.Encode( data );
			savedData.check = ObfuscateHelpers.CreateCheck( savedData.data );
		}
		else
		{
			savedData.data = data;
			savedData.check = String.Empty;
		}

		savedData.Save( key );
	}


	public void Save( string key )
	{
		var json = JsonWriter.Serialize( this );

		PlayerPrefs.SetString( key, json );
		PlayerPrefs.Save();
	}
}
