using UnityEngine;

/// <summary>
/// The player's experience, kept in prefs, and the levels it gives from a table of thresholds. Levels
/// count from 1; at level L, m_LevelUnlockables[L - 1] is what the next level unlocks.
/// </summary>
public class ExperienceManager : MonoBehaviour
{
	private const string PLAYER_PREFS_EXPERIENCE = "PprefsExperience";

	// The experience each level starts at.
	private static readonly float[] LEVEL_EXPERIENCE = { 0, 1000, 2500, 5000, 8000, 12000, 17000, 23000, 30000, 40000 };

	public static ExperienceManager m_Instance;

	public LevelUnlockables[] m_LevelUnlockables = new LevelUnlockables[0];

	private void Awake ()
	{
		m_Instance = this;
	}

	public static float CurrentExperience
	{
		get { return SecurePlayerPrefsiCloud.GetFloat(PLAYER_PREFS_EXPERIENCE, 0.0f, false); }
		set { SecurePlayerPrefsiCloud.SetFloat(PLAYER_PREFS_EXPERIENCE, value); }
	}

	public static int CurrentLevel
	{
		get { return GetLevelForExperience(CurrentExperience); }
	}

	public static int GetLevelForExperience (float a_Experience)
	{
		int l_Level = 1;
		while (l_Level < LEVEL_EXPERIENCE.Length && a_Experience >= LEVEL_EXPERIENCE[l_Level])
		{
			l_Level++;
		}
		return l_Level;
	}

	public static float GetMinExperienceForLevel (int a_Level)
	{
		return LEVEL_EXPERIENCE[Mathf.Clamp(a_Level - 1, 0, LEVEL_EXPERIENCE.Length - 1)];
	}

	/// <summary>
	/// Where the level ends; the last level is as long as the one before it.
	/// </summary>
	public static float GetMaxExperienceForLevel (int a_Level)
	{
		if (a_Level < LEVEL_EXPERIENCE.Length)
		{
			return LEVEL_EXPERIENCE[Mathf.Max(a_Level, 1)];
		}
		int l_Last = LEVEL_EXPERIENCE.Length - 1;
		return LEVEL_EXPERIENCE[l_Last] * 2 - LEVEL_EXPERIENCE[l_Last - 1];
	}
}
