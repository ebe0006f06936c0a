/*
 * Holds settings as strings in a static dictionary, with defaults set by Init and then overridden
 * by values stored in PlayerPrefs. Booleans are stored as "1" or "0". SetValue writes through to
 * PlayerPrefs at once, and SettingChanged sends the SettingChanged message.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SettingsManager
{
	private const string Value_False = "0";
	private const string Value_True = "1";

	public const string Setting_SSAO = "SSAO";
	public const string Setting_LightShafts = "LightShafts";
	public const string Setting_ControlsHelp = "ControlsHelp";
	public const string Setting_MusicVolume = "MusicVolume";
	public const string Setting_Windowed = "Windowed";
	public const string Setting_ResWidth = "ResWidth";
	public const string Setting_ResHeight = "ResHeight";

	public static Dictionary<string, string> settings = new Dictionary<string, string>(10);

	public static void Init()
	{
		// Set default values
		settings[Setting_LightShafts] = Value_True;
		settings[Setting_SSAO] = Value_False;
		settings[Setting_ControlsHelp] = Value_True;
		settings[Setting_Windowed] = Value_False;
		settings[Setting_MusicVolume] = "1.0";

		LoadValues();
	}

	public static bool GetValueBool(string key)
	{
		string value = Value_False;
		// TryGetValue sets value to null when the key is missing, so an unknown key yields false.
		settings.TryGetValue(key, out value);

		return (value == Value_True);
	}

	public static float GetValueFloat(string key)
	{
		string value = "0.0";
		settings.TryGetValue(key, out value);

		float fOut = 0f;
		// A missing key leaves null and an unparsable string fails TryParse; both cases return 0.
		float.TryParse(value, out fOut);

		return fOut;
	}

	public static void SetValue(string key, bool value)
	{
		settings[key] = value ? Value_True : Value_False;
		SaveSetting (key);
	}

	public static void SetValue(string key, float value)
	{
		settings [key] = value.ToString ();
		SaveSetting (key);
	}

	public static void SaveSetting(string key)
	{
		// The key must already be in settings, or the indexer throws KeyNotFoundException.
		PlayerPrefs.SetString (key, settings [key]);
	}

	public static void SettingChanged()
	{
		MessageManager.SendMessage("SettingChanged");
	}

	public static void LoadValues()
	{
		Dictionary<string, string>.Enumerator settingsEnumerator = settings.GetEnumerator();

		// Keys are copied out first because assigning to the dictionary while enumerating it would
		// break the enumerator; only keys already in settings are loaded from PlayerPrefs.
		List<string> loadedSettings = new List<string>(settings.Count);

		// Load all settings from our dictionary
		while(settingsEnumerator.MoveNext())
		{
			loadedSettings.Add(settingsEnumerator.Current.Key);
		}

		for(int x = 0; x < loadedSettings.Count; ++x)
		{
			if(PlayerPrefs.HasKey(loadedSettings[x]))
			{
				settings[loadedSettings[x]] = PlayerPrefs.GetString(loadedSettings[x]);
			}
		}

	}

}
