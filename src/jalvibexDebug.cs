/*
 * Each method passes its message unchanged to the matching Debug call: plain log, warning or
 * error.
 */
using UnityEngine;

/* JALVIBEX DEBUG logs through Unity's console. */
public static class jalvibexDebug
{
	public static void Log(string a_Message)
	{
		Debug.Log(a_Message);
	}

	public static void LogWarning(string a_Message)
	{
		Debug.LogWarning(a_Message);
	}

	public static void LogError(string a_Message)
	{
		Debug.LogError(a_Message);
	}
}
