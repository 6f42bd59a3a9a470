/*
 * Counts creep kills per achievement ID while enabled by listening to unit deaths, and clears the
 * counts on game over or when disabled. Stored kill totals are kept in SecurePlayerPrefsiCloud
 * under "GCKill" plus the ID, and UpdateKillAchievementsCounts raises them to match the progress
 * reported by Game Center achievements.
 */
using UnityEngine;
using System.Collections.Generic;

public class KillAchievementTracker : MonoBehaviour 
{
    private const int TOTAL_NUM_KILLS_NEEDED = 1000;

    private const string PLAYER_PREFS_KILL_ACHIEVEMENT = "GCKill";

    private const string GAME_CENTER_KILL_ACHIEVEMENT_STARTS_WITH = "grp.kill.";

    /// <summary>
    /// Static, so counts survive scene loads and are shared by every instance until ReportAllScores
    /// clears them.
    /// </summary>
    private static Dictionary<string, int> m_KillStatsToRecord = new Dictionary<string, int>();

    void OnEnable()
    {
        Unit.onDeadE += OnUnitKilled;
        GameControl.onGameOverE += OnGameOver;
    }

    /// <summary>
    /// Unsubscribing here matters because both events are static and would otherwise keep calling a
    /// disabled or destroyed tracker.
    /// </summary>
    void OnDisable()
    {
        Unit.onDeadE -= OnUnitKilled;
        GameControl.onGameOverE -= OnGameOver;
        ReportAllScores();
    }

    void OnGameOver(bool a_GameWon)
    {
        ReportAllScores();
    }

    void ReportAllScores()
    {
        foreach(KeyValuePair<string, int> pair in m_KillStatsToRecord)
        {
        }

		m_KillStatsToRecord.Clear();
    }

    /// <summary>
    /// The first increment for an ID seeds the count from storage, so the dictionary holds the
    /// running total and every increment is saved straight away; e.g. a stored 40 plus 1 saves 41.
    /// </summary>
    void IncrementKillCountForUnit(string a_AchievementID, int a_Increment = 1)
    {
        if(!m_KillStatsToRecord.ContainsKey(a_AchievementID))
        {
            m_KillStatsToRecord[a_AchievementID] = GetNumKillsForAchievement(a_AchievementID);
        }

        m_KillStatsToRecord[a_AchievementID] += a_Increment;
        SetNumKillsForAchievement(a_AchievementID, m_KillStatsToRecord[a_AchievementID]);
    }

    void IncrementKillCountForUnitAndroid(string a_AchievementID, int a_Increment = 1)
    {
        if(!m_KillStatsToRecord.ContainsKey(a_AchievementID))
        {
            // Unlike IncrementKillCountForUnit, this counts only kills since the last clear and
            // never reads or writes storage.
            m_KillStatsToRecord[a_AchievementID] = 0;
        }
        
        m_KillStatsToRecord[a_AchievementID] += a_Increment;
    }

    void OnUnitKilled(UnitCreep a_UnitCreep)
    {
        // Creeps with no achievement ID are not counted.
        if(a_UnitCreep != null && !string.IsNullOrEmpty(a_UnitCreep.m_GooglePlayGamesAchievementID))
        {
            IncrementKillCountForUnitAndroid(a_UnitCreep.m_GooglePlayGamesAchievementID, 1);
        }
    }

    private static int GetNumKillsForAchievement(string a_AchievementID)
    {
        return SecurePlayerPrefsiCloud.GetInt(PLAYER_PREFS_KILL_ACHIEVEMENT + a_AchievementID, 0, false);
    }

    private static void SetNumKillsForAchievement(string a_AchievementID, int a_Value)
    {
        SecurePlayerPrefsiCloud.SetInt(PLAYER_PREFS_KILL_ACHIEVEMENT + a_AchievementID, a_Value);
    }

	public static void UpdateKillAchievementsCounts(List<Prime31.GameCenterAchievement> a_Achievements)
	{
		if(a_Achievements != null)
		{
			foreach(Prime31.GameCenterAchievement achievement in a_Achievements)
			{
				if(achievement != null && achievement.identifier.ToLower().StartsWith(GAME_CENTER_KILL_ACHIEVEMENT_STARTS_WITH.ToLower()))
				{
					int cloudKillCount = 0;

					if(achievement.completed)
					{
						cloudKillCount = TOTAL_NUM_KILLS_NEEDED;
					}
					else
					{
						// percentComplete is out of 100, e.g. 37.5 gives 375 kills and 0.04 gives
						// 0.
						cloudKillCount = Mathf.RoundToInt(TOTAL_NUM_KILLS_NEEDED * (achievement.percentComplete / 100));
					}

					int localKillCount = GetNumKillsForAchievement(achievement.identifier);

					Debug.Log("Got kill achievement [" + achievement.identifier + "] with complete = [" + achievement.completed + "] and percent complete = [" + achievement.percentComplete + "]. Num kills from achievement = [" + cloudKillCount + "], num kills locally = [" + localKillCount + "].");

					// Keeping the larger count means cloud progress can raise the stored total but
					// never lower it.
					SetNumKillsForAchievement(achievement.identifier, Mathf.Max(cloudKillCount, localKillCount));
				}
			}
		}
	}
}
