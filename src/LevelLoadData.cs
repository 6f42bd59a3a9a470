/*
 * Keys every stored value by the level's ID: the level tag holds a bit set of completion flags,
 * and the same tag with a suffix holds the high score, the seen flag and the perfect-boost flag.
 * The completion setters read the stored int, change one bit and write it back, so the three flags
 * never overwrite each other. GetExperienceToAdd prices a result and also records the one-time
 * perfect boost.
 */
using System;
using UnityEngine;

/// <summary>
/// A level's settings, and the player's progress on it kept in SecurePlayerPrefsiCloud: completion and
/// perfect flags, high score and whether its unlock has been seen. The first level is unlocked, each
/// later one once the one before it is complete.
/// </summary>
[Serializable]
public class LevelLoadData
{
	/// <summary>
	/// For level ID 3 the tag is "PprefsLevel3", and its high score is kept under
	/// "PprefsLevel3_Score".
	/// </summary>
	private const string PLAYER_PREFS_LEVEL_PREFIX = "PprefsLevel";
	public const string PLAYER_PREFS_SCORE_SUFFIX = "_Score";
	public const string PLAYER_PREFS_BEEN_SEEN_SUFFIX = "_BeenSeen";
	public const string PLAYER_PREFS_PERFECT_BOOST_SUFFIX = "_PerfectBoostGained";

	// Experience for each wave before the one being played (zero-based), for a win, and once a level
	// for its first perfect win.
	private const float EXPERIENCE_PER_WAVE = 50;
	private const float EXPERIENCE_FOR_WIN = 250;
	private const float EXPERIENCE_PERFECT_BOOST = 500;

	// Bits of the completion value stored under the level's own tag.
	private const int COMPLETE = 1;
	private const int COMPLETE_PERFECT_EASY = 2;
	private const int COMPLETE_PERFECT_HARD = 4;

	public string m_SceneToLoad;
	public string m_LevelNameTag;
	public string m_LevelImageName;
	public int m_LevelID;
	public int m_LevelIndex;
	public bool m_IsEndless;

	public string m_GooglePlayGamesLeaderboardID;
	public string m_GameCenterLeaderboardID;
	public string m_GameCenterGroupLeaderboardID;
	public int m_GameCenterGroupLeaderboardIndex;

	public float m_EasyModeHealthMultiplier = 1;
	public float m_EasyModeSpeedMultiplier = 1;
	public float m_EasyModeWaveGoldMultiplier = 1;
	public float m_HardModeHealthMultiplier = 1;
	public float m_HardModeSpeedMultiplier = 1;
	public float m_HardModeWaveGoldMultiplier = 1;

	public static string GetSecurePlayerPrefsTagForLevelID(int a_LevelID)
	{
		return PLAYER_PREFS_LEVEL_PREFIX + a_LevelID;
	}

	public string LevelName
	{
		get { return I18nManager.GetTranslatedString(m_LevelNameTag); }
	}

	private static bool HasCompletion(int a_LevelID, int a_Bit)
	{
		return (SecurePlayerPrefsiCloud.GetInt(GetSecurePlayerPrefsTagForLevelID(a_LevelID), 0, false) & a_Bit) != 0;
	}

	/// <summary>
	/// Example: with 1 stored (complete), setting the hard perfect flag writes 1 | 4 = 5; clearing
	/// COMPLETE afterwards writes 5 &amp; ~1 = 4.
	/// </summary>
	private void SetCompletion(int a_Bit, bool a_Value)
	{
		string l_Tag = GetSecurePlayerPrefsTagForLevelID(m_LevelID);
		int l_Completion = SecurePlayerPrefsiCloud.GetInt(l_Tag, 0, false);
		SecurePlayerPrefsiCloud.SetInt(l_Tag, a_Value ? (l_Completion | a_Bit) : (l_Completion & ~a_Bit));
	}

	public bool LevelIsUnlocked
	{
		// IDs of 0 or below are always unlocked; any other level checks the COMPLETE bit of ID
		// minus one, so the unlock order follows m_LevelID, not m_LevelIndex.
		get { return m_LevelID <= 0 || HasCompletion(m_LevelID - 1, COMPLETE); }
	}

	public bool LevelIsComplete
	{
		get { return HasCompletion(m_LevelID, COMPLETE); }
		set { SetCompletion(COMPLETE, value); }
	}

	public bool LevelIsCompletePerfectEasy
	{
		get { return HasCompletion(m_LevelID, COMPLETE_PERFECT_EASY); }
		set { SetCompletion(COMPLETE_PERFECT_EASY, value); }
	}

	public bool LevelIsCompletePerfectHard
	{
		get { return HasCompletion(m_LevelID, COMPLETE_PERFECT_HARD); }
		set { SetCompletion(COMPLETE_PERFECT_HARD, value); }
	}

	public bool LevelHasBeenSeen
	{
		get { return SecurePlayerPrefsiCloud.GetInt(GetSecurePlayerPrefsTagForLevelID(m_LevelID) + PLAYER_PREFS_BEEN_SEEN_SUFFIX, 0, false) == 1; }
		set { SecurePlayerPrefsiCloud.SetInt(GetSecurePlayerPrefsTagForLevelID(m_LevelID) + PLAYER_PREFS_BEEN_SEEN_SUFFIX, value ? 1 : 0); }
	}

	public int LevelHighScore
	{
		get { return SecurePlayerPrefsiCloud.GetInt(GetSecurePlayerPrefsTagForLevelID(m_LevelID) + PLAYER_PREFS_SCORE_SUFFIX, 0, false); }
		set { SecurePlayerPrefsiCloud.SetInt(GetSecurePlayerPrefsTagForLevelID(m_LevelID) + PLAYER_PREFS_SCORE_SUFFIX, value); }
	}

	public float GetExperienceToAdd (bool a_GameWon, int a_PlayerLife, int a_RoundStartPlayerLife, int a_CurrentWave, int a_TotalWaves)
	{
		// A wave past a_TotalWaves counts as a_TotalWaves. Example: the first win at wave 4 of 10
		// with no life lost gives 50 * 4 + 250 + 500 = 950, and a later identical win gives 450.
		float l_Experience = EXPERIENCE_PER_WAVE * Mathf.Min(a_CurrentWave, a_TotalWaves);
		if (a_GameWon)
		{
			l_Experience += EXPERIENCE_FOR_WIN;
			string l_BoostTag = GetSecurePlayerPrefsTagForLevelID(m_LevelID) + PLAYER_PREFS_PERFECT_BOOST_SUFFIX;
			// The boost needs a win with no life lost since the round started, and it is given
			// once per level ID: the flag is written here, so calling this method is never
			// read-only.
			if (a_PlayerLife == a_RoundStartPlayerLife && SecurePlayerPrefsiCloud.GetInt(l_BoostTag, 0, false) == 0)
			{
				l_Experience += EXPERIENCE_PERFECT_BOOST;
				SecurePlayerPrefsiCloud.SetInt(l_BoostTag, 1);
			}
		}
		return l_Experience;
	}
}
