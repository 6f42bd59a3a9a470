using Prime31;
using UnityEngine;

/// <summary>
/// The async (turn-based) game being played: its data and match, and what is kept of each match in
/// prefs.
/// </summary>
public class GameLevelAsyncManager : MonoBehaviour
{
	private const string PLAYER_PREFS_RANKED_MATCH = "PprefsRankedMatch";
	private const string PLAYER_PREFS_NUM_ROUNDS = "PprefsNumRounds";

	public static AsyncGameData m_AsyncGameData;
	public static GKTurnBasedMatch m_CurrentGCMatch;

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
	/// Loads the realm scene for the match's number of players.
	/// </summary>
	public static void LoadIntoAsyncGame (bool a_FromTutorial)
	{
		int l_NumPlayers = (m_CurrentGCMatch != null && m_CurrentGCMatch.participants.Count > 0) ? m_CurrentGCMatch.participants.Count : 2;
		JALVIBEXApplication.LoadLevelThroughBlank("scAsync" + l_NumPlayers + "Player");
	}
}
