using UnityEngine;

/// <summary>
/// Plays the game's sound effects.
/// </summary>
public static class AudioManager
{
	public static void PlaySound(AudioClip a_Clip, Vector3 a_Position, float a_Volume)
	{
		AudioSource.PlayClipAtPoint(a_Clip, a_Position, a_Volume);
	}
}
