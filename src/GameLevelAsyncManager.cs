using Prime31;
using UnityEngine;

/// <summary>
/// The async (turn-based) game being played: its data and match, what is kept of each match in prefs,
/// and the way into and out of a zone's defence.
/// </summary>
public class GameLevelAsyncManager : MonoBehaviour
{
	private const string PLAYER_PREFS_RANKED_MATCH = "PprefsRankedMatch";
	private const string PLAYER_PREFS_NUM_ROUNDS = "PprefsNumRounds";

	public static AsyncGameData m_AsyncGameData;
	public static GKTurnBasedMatch m_CurrentGCMatch;
	public static GameData m_CurrentJALVIBEXGame;

	// The scene each zone is defended in, by zone index.
	public string[] m_ZoneDefenceScenes = new string[0];

	public static void SetIsRankedMatch (string a_MatchID)
	{
		SecurePlayerPrefs.SetInt(PLAYER_PREFS_RANKED_MATCH + a_MatchID, 1);
	}

	public static bool GetIsRankedMatch (string a_MatchID)
	{
		return SecurePlayerPrefs.GetInt(PLAYER_PREFS_RANKED_MATCH + a_MatchID, 0, false) == 1;
	}

	public static void SetNumRoundsForGame (string a_MatchID, int a_NumRounds)
	{
		SecurePlayerPrefs.SetInt(PLAYER_PREFS_NUM_ROUNDS + a_MatchID, a_NumRounds);
	}

	/// <summary>
	/// Loads the realm scene for the game's number of players.
	/// </summary>
	public static void LoadIntoAsyncGame (bool a_FromTutorial)
	{
		int l_NumPlayers = 2;
		if (m_AsyncGameData != null && m_AsyncGameData.m_Players.Length > 0)
		{
			l_NumPlayers = m_AsyncGameData.m_Players.Length;
		}
		else if (m_CurrentGCMatch != null && m_CurrentGCMatch.participants.Count > 0)
		{
			l_NumPlayers = m_CurrentGCMatch.participants.Count;
		}
		JALVIBEXApplication.LoadLevelThroughBlank("scAsync" + l_NumPlayers + "Player");
	}

	/// <summary>
	/// Back to the realm of the hot-seat game held on this device.
	/// </summary>
	public static void ReturnToHotseatAsyncGame ()
	{
		LoadIntoAsyncGame(false);
	}

	/// <summary>
	/// A zone defence's score: kills, towers, lives, gold and upgrades, divided by the (one-based) wave
	/// the zone was defended from.
	/// </summary>
	public static int GetScoreForZoneDefense (int a_Wave, int a_ResourcesGained, int a_EnemiesKilled, int a_TowersBuilt, int a_TowerUpgrades, int a_LifeRemaining, int a_Gold)
	{
		float l_Score = a_EnemiesKilled * 3f + a_TowersBuilt * 10f + a_LifeRemaining * 5f + a_Gold * 3f + a_TowerUpgrades * 5f;
		return Mathf.RoundToInt(l_Score / (a_Wave + 1));
	}

	/// <summary>
	/// The towers for the zone are chosen (AsyncTowerSelectScreenManager.Towers): its defence starts.
	/// </summary>
	public void TowersChosenForZone ()
	{
		int l_Zone = m_AsyncGameData.m_CurrentZoneBeingPlayed;
		Debug.Log("Defending zone [" + l_Zone + "] with " + AsyncTowerSelectScreenManager.Towers.Length + " towers.");
		JALVIBEXApplication.LoadLevelThroughBlank(m_ZoneDefenceScenes[l_Zone]);
	}

	public void CancelChoosingTowersForZone ()
	{
		Debug.Log("Choosing towers for zone [" + m_AsyncGameData.m_CurrentZoneBeingPlayed + "] cancelled.");
		AsyncTowerSelectScreenManager.Towers = null;
	}
}
