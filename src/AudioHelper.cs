/*
 * Stores the music and effect volumes in PlayerPrefs, clamped to 0 to 1 on write, with 1 returned
 * when nothing is stored yet.
 */
using UnityEngine;

/// <summary>
/// The player's music and sound effect volumes, kept in prefs.
/// </summary>
public static class AudioHelper
{
	private const string PLAYER_PREFS_MUSIC_VOLUME = "PPrefsMusicVolume";
	private const string PLAYER_PREFS_SFX_VOLUME = "PPrefsSFXVolume";

	public static float MusicVolume
	{
		get { return PlayerPrefs.GetFloat(PLAYER_PREFS_MUSIC_VOLUME, 1.0f); }
		// For example, 1.5 is stored as 1 and -0.2 is stored as 0.
		set { PlayerPrefs.SetFloat(PLAYER_PREFS_MUSIC_VOLUME, Mathf.Clamp01(value)); }
	}

	public static float SFXVolume
	{
		get { return PlayerPrefs.GetFloat(PLAYER_PREFS_SFX_VOLUME, 1.0f); }
		set { PlayerPrefs.SetFloat(PLAYER_PREFS_SFX_VOLUME, Mathf.Clamp01(value)); }
	}

	public static bool SFXIsMuted
	{
		// Effects count as muted only at volume 0.
		get { return SFXVolume <= 0.0f; }
	}
}
