/*
 * Keeps a key-value store as a JSON object inside one PlayerPrefs string: each read loads and
 * parses the whole entry, and each write loads it, changes one key and writes the whole object
 * back. The internal methods take the entry name, so SecurePlayerPrefsiCloud reuses them with its
 * own entry. Nothing here calls PlayerPrefs.Save.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The device's own prefs store, kept apart from plain PlayerPrefs: all its values live in one
/// PlayerPrefs entry, so PlayerPrefs.Save() keeps them and DeleteAll clears only this store.
/// </summary>
public static class SecurePlayerPrefs
{
	private const string STORE_KEY = "SecurePlayerPrefs";

	public static bool HasKey(string a_Key) { return HasKey(STORE_KEY, a_Key); }
	public static void DeleteKey(string a_Key) { DeleteKey(STORE_KEY, a_Key); }
	public static void DeleteAll() { PlayerPrefs.DeleteKey(STORE_KEY); }
	/// <summary>
	/// The third argument is ignored by every getter.
	/// </summary>
	public static string GetString(string a_Key, string a_Default = "", bool a_Unused = false) { return GetString(STORE_KEY, a_Key, a_Default); }
	public static void SetString(string a_Key, string a_Value) { Set(STORE_KEY, a_Key, a_Value); }
	public static int GetInt(string a_Key, int a_Default = 0, bool a_Unused = false) { return GetInt(STORE_KEY, a_Key, a_Default); }
	public static void SetInt(string a_Key, int a_Value) { Set(STORE_KEY, a_Key, a_Value); }
	public static float GetFloat(string a_Key, float a_Default = 0.0f, bool a_Unused = false) { return GetFloat(STORE_KEY, a_Key, a_Default); }
	/// <summary>
	/// Floats are stored as double, the type GetFloat checks first.
	/// </summary>
	public static void SetFloat(string a_Key, float a_Value) { Set(STORE_KEY, a_Key, (double)a_Value); }

	/// <summary>
	/// A missing or empty entry gives an empty dictionary, so reads from an unused store return
	/// their defaults.
	/// </summary>
	private static Dictionary<string, object> Load(string a_Store)
	{
		string l_JSON = PlayerPrefs.GetString(a_Store, string.Empty);
		return string.IsNullOrEmpty(l_JSON) ? new Dictionary<string, object>() : JsonReader.Deserialize<Dictionary<string, object>>(l_JSON);
	}

	internal static bool HasKey(string a_Store, string a_Key)
	{
		return Load(a_Store).ContainsKey(a_Key);
	}

	internal static void DeleteKey(string a_Store, string a_Key)
	{
		Dictionary<string, object> l_Values = Load(a_Store);
		// The entry is rewritten only when the key was there, so deleting an absent key leaves
		// prefs untouched.
		if (l_Values.Remove(a_Key))
		{
			PlayerPrefs.SetString(a_Store, JsonWriter.Serialize(l_Values));
		}
	}

	internal static void Set(string a_Store, string a_Key, object a_Value)
	{
		Dictionary<string, object> l_Values = Load(a_Store);
		l_Values[a_Key] = a_Value;
		PlayerPrefs.SetString(a_Store, JsonWriter.Serialize(l_Values));
	}

	internal static string GetString(string a_Store, string a_Key, string a_Default)
	{
		object l_Value;
		return Load(a_Store).TryGetValue(a_Key, out l_Value) && l_Value is string ? (string)l_Value : a_Default;
	}

	internal static int GetInt(string a_Store, string a_Key, int a_Default)
	{
		object l_Value;
		// The stored value must already be an int: after SetString("k", "3"), GetInt("k", 0)
		// returns 0, because no conversion is tried.
		return Load(a_Store).TryGetValue(a_Key, out l_Value) && l_Value is int ? (int)l_Value : a_Default;
	}

	internal static float GetFloat(string a_Store, string a_Key, float a_Default)
	{
		object l_Value;
		if (!Load(a_Store).TryGetValue(a_Key, out l_Value))
		{
			return a_Default;
		}
		// Accepts a double or an int; any other stored type gives the default.
		if (l_Value is double)
		{
			return (float)(double)l_Value;
		}
		return l_Value is int ? (int)l_Value : a_Default;
	}
}
