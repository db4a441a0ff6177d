// Stand-in for the PlayerPrefsX plug-in (not available here): bools and string arrays kept in the engine's
// PlayerPrefs (a bool as the int 1 or 0, an array as the JSON text of its strings).
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
		return true;
	}

	public static bool GetBool(string name, bool defaultValue)
	{
		return PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name, 0) == 1 : defaultValue;
	}

	public static bool SetStringArray(string key, string[] stringArray)
	{
		PlayerPrefs.SetString(key, JsonSerializer.Serialize(stringArray ?? new string[0]));
		return true;
	}

	/// <summary>The array saved under the key; an empty one when there is none.</summary>
	public static string[] GetStringArray(string key)
	{
		if (!PlayerPrefs.HasKey(key)) return new string[0];
		try { return JsonSerializer.Deserialize<string[]>(PlayerPrefs.GetString(key, "")) ?? new string[0]; }
		catch (JsonException) { return new string[0]; }
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
}
