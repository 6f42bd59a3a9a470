using UnityEngine;

/// <summary>
/// The tutorials' seen flags, kept in prefs.
/// </summary>
public static class TutorialHelper
{
	public const string PLAYER_PREFS_TUTORIALS_SEEN = "PprefsTutorialsSeen";

	public static void ResetTutorials ()
	{
		Debug.Log("Resetting all tutorials.");
		PlayerPrefs.DeleteKey(PLAYER_PREFS_TUTORIALS_SEEN);
	}
}
