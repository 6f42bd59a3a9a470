/*
 * Offers the same get, set and delete calls as SecurePlayerPrefs, each forwarding to its internal
 * methods with this class's own PlayerPrefs entry name, so the two stores never share keys.
 */
using UnityEngine;

/// <summary>
/// The prefs store meant to follow the player across devices; kept here like SecurePlayerPrefs, in
/// its own PlayerPrefs entry.
/// </summary>
public static class SecurePlayerPrefsiCloud
{
	private const string STORE_KEY = "SecurePlayerPrefsiCloud";

	public static bool HasKey(string a_Key) { return SecurePlayerPrefs.HasKey(STORE_KEY, a_Key); }
	public static void DeleteKey(string a_Key) { SecurePlayerPrefs.DeleteKey(STORE_KEY, a_Key); }
	/// <summary>
	/// Removes only this store's entry; SecurePlayerPrefs and plain PlayerPrefs keys stay.
	/// </summary>
	public static void DeleteAll() { PlayerPrefs.DeleteKey(STORE_KEY); }
	public static string GetString(string a_Key, string a_Default = "", bool a_Unused = false) { return SecurePlayerPrefs.GetString(STORE_KEY, a_Key, a_Default); }
	public static void SetString(string a_Key, string a_Value) { SecurePlayerPrefs.Set(STORE_KEY, a_Key, a_Value); }
	public static int GetInt(string a_Key, int a_Default = 0, bool a_Unused = false) { return SecurePlayerPrefs.GetInt(STORE_KEY, a_Key, a_Default); }
	public static void SetInt(string a_Key, int a_Value) { SecurePlayerPrefs.Set(STORE_KEY, a_Key, a_Value); }
	public static float GetFloat(string a_Key, float a_Default = 0.0f, bool a_Unused = false) { return SecurePlayerPrefs.GetFloat(STORE_KEY, a_Key, a_Default); }
	/// <summary>
	/// Floats go in as double to match what SecurePlayerPrefs.GetFloat reads first.
	/// </summary>
	public static void SetFloat(string a_Key, float a_Value) { SecurePlayerPrefs.Set(STORE_KEY, a_Key, (double)a_Value); }
}
