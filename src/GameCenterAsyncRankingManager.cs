/*
 * Keeps an in-memory cache of leaderboard scores, at most one per player and leaderboard, and also
 * records which player IDs have had their scores fetched. The cache is filled by score-retrieval
 * events and by direct calls, and read through static wrappers that forward to the single scene
 * instance; those wrappers return null, false or nothing when no instance exists. The ranking
 * region checks whether a turn-based match is ranked and gates awarding on per-match flags in
 * secure prefs. It builds one rating record per participant from per-match saved ratings, then
 * sums a rating change for the local player against every other record using base points and two
 * multipliers. Event handlers are only attached while the instance is enabled.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Prime31;

public class GameCenterAsyncRankingManager : MonoBehaviour
{
	/// <summary>
	/// Raised once per batch passed to AddOrUpdateScores, even if every entry was null or older
	/// than the cached one.
	/// </summary>
	public static event Action NewScoreDataReceived;
	
	/// <summary>
	/// The first instance to run Awake becomes the target of every static forwarding method.
	/// </summary>
	private static GameCenterAsyncRankingManager m_Instance;

	private const string PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GLOBAL = "PpAGlo";
	private const string PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GAME_SPECIFIC = "PpAGSp";

	/// <summary>
	/// Searched by linear scans, so lookups cost grow with the number of cached scores.
	/// </summary>
	private List<GameCenterScore> m_AllScoresRetrieved = new List<GameCenterScore>();
	/// <summary>
	/// Player IDs whose scores have been retrieved, kept free of duplicates by
	/// _AddNewGCIDScoresRetrieved.
	/// </summary>
	private List<string> m_ScoresRetrievedForGCIDs = new List<string>();

	private Dictionary<string, long> m_PointsToAddToLeaderboards = new Dictionary<string, long>();
	
	
	private void Awake()
	{
		if(m_Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			// Destroy takes effect at the end of the frame, so the duplicate's OnEnable and
			// OnDisable still run, subscribing and then unsubscribing its handlers.
			Destroy(gameObject);
		}
	}
	
	
	void OnEnable()
	{
		// Each subscription is undone in OnDisable, so a disabled or destroyed instance no longer
		// receives these events.
		GameCenterScoreRetrievalManager.GameCenterScoresReceived += GameCenterScoresReceived;
		GameCenterManager.reportScoreFailedEvent += ReportScoreFailed;
		GameCenterManager.reportScoreFinishedEvent += ReportScoreFinished;
	}
	
	
	void OnDisable()
	{
		GameCenterScoreRetrievalManager.GameCenterScoresReceived -= GameCenterScoresReceived;
		GameCenterManager.reportScoreFailedEvent -= ReportScoreFailed;
		GameCenterManager.reportScoreFinishedEvent -= ReportScoreFinished;
	}
	
	
	private static void NewScoreDataReceivedEvent()
	{
		if (NewScoreDataReceived != null)
		{
			NewScoreDataReceived();
		}
	}
	
	/// <summary>
	/// The request argument is not used; a null score list is ignored and raises no event.
	/// </summary>
	private void GameCenterScoresReceived(GameCenterScoreRetrievalRequest a_Request, List<GameCenterScore> a_Scores)
	{
		if (a_Scores != null)
		{
			AddOrUpdateScores(a_Scores);    
		}
	}       
	
	
	private void ReportScoreFailed(string a_Error)
	{
		UnityEngine.Debug.LogWarning("Reporting score failed with error [" + a_Error + "].");
	}
	
	
	private void ReportScoreFinished(string a_Category)
	{
		UnityEngine.Debug.Log("Finished reporting a score for category [" + a_Category + "]. Going to reload this score now!");
	}
	
	
	/// <summary>
	/// Wraps the single score in a list so it goes through the same merge rule and event as a
	/// batch.
	/// </summary>
	public static void AddOrUpdateScore(GameCenterScore a_Score)
	{
		if (m_Instance != null)
		{
			List<GameCenterScore> tempList = new List<GameCenterScore> ();
			tempList.Add(a_Score);
			m_Instance.AddOrUpdateScores(tempList);
		}
	}
	
	
	/// <summary>
	/// Merge rule: a score with no cached match for its playerId and category is appended. One
	/// whose date is equal to or later than the cached one replaces it in place, keeping list
	/// order. An older score is dropped. Example: cached date 10:00, incoming 10:00 replaces it,
	/// incoming 09:00 is ignored.
	/// </summary>
	private void AddOrUpdateScores(List<GameCenterScore> a_Scores)
	{
		foreach (GameCenterScore score in a_Scores)
		{
			if (score == null)
			{
				continue;
			}
			// One score is kept per player and leaderboard; a newer one replaces it.
			GameCenterScore existing = _GetScoreForPlayerIDAndLeaderboardID(score.playerId, score.category);
			if (existing == null)
			{
				m_AllScoresRetrieved.Add(score);
			}
			else if (score.date >= existing.date)
			{
				m_AllScoresRetrieved[m_AllScoresRetrieved.IndexOf(existing)] = score;
			}
		}
		NewScoreDataReceivedEvent();
	}


	public static void AddNewGCIDScoresRetrieved(string a_PlayerGCID)
	{
		if (m_Instance != null)
		{
			m_Instance._AddNewGCIDScoresRetrieved(a_PlayerGCID);
		}
	}
	private void _AddNewGCIDScoresRetrieved(string a_PlayerGCID)
	{
		if (!m_ScoresRetrievedForGCIDs.Contains(a_PlayerGCID))
		{
			m_ScoresRetrievedForGCIDs.Add(a_PlayerGCID);
		}
	}

	/// <summary>
	/// Without an instance this reports false, the same as a player whose scores were never
	/// retrieved.
	/// </summary>
	public static bool PlayerScoresHaveBeenRetrieved(string a_PlayerGCID)
	{
		if (m_Instance != null)
		{
			return m_Instance._PlayerScoresHaveBeenRetrieved(a_PlayerGCID);
		}
		return false;
	}

	private bool _PlayerScoresHaveBeenRetrieved(string a_PlayerGCID)
	{
		return m_ScoresRetrievedForGCIDs.Contains(a_PlayerGCID);
	}
	
	
	/// <summary>
	/// Needs no instance; it passes the leaderboard ID, score and context straight to the retrieval
	/// manager with null as the last argument.
	/// </summary>
	public static void ReportScore(string a_LeaderboardID, long a_Score, long a_Context)
	{
		GameCenterScoreRetrievalManager.ReportGameCenterScore(a_LeaderboardID, a_Score, a_Context, null);
	}
	
	
	/// <summary>
	/// Returns the first entry whose playerId and category both match by string equality, or null
	/// when none does.
	/// </summary>
	private GameCenterScore _GetScoreForPlayerIDAndLeaderboardID(string a_PlayerID, string a_LeaderboardID)
	{
		foreach (GameCenterScore score in m_AllScoresRetrieved)
		{
			if (score.playerId == a_PlayerID && score.category == a_LeaderboardID)
			{
				return score;
			}
		}
		return null;
	}
	
	
	public static GameCenterScore GetScoreForPlayerIDAndLeaderboardID(string a_PlayerID, string a_LeaderboardID)
	{
		if (m_Instance != null)
		{
			return m_Instance._GetScoreForPlayerIDAndLeaderboardID(a_PlayerID, a_LeaderboardID);
		}
		return null;
	}
	
	
	/// <summary>
	/// Builds a new list on each call, empty when nothing matches. The public wrapper returns null
	/// instead when there is no instance, so callers see both null and empty.
	/// </summary>
	private List<GameCenterScore> _GetScoresForPlayerID(string a_PlayerID)
	{
		List<GameCenterScore> allMatchingScores = new List<GameCenterScore>();
		foreach (GameCenterScore score in m_AllScoresRetrieved)
		{
			if (score.playerId == a_PlayerID)
			{
				allMatchingScores.Add(score);
			}
		}
		return allMatchingScores;
	}
	
	
	public static List<GameCenterScore> GetScoresForPlayerID(string a_PlayerID)
	{
		if (m_Instance != null)
		{
			return m_Instance._GetScoresForPlayerID(a_PlayerID);
		}
		return null;
	}
	
	
	private List<GameCenterScore> _GetScoresForLeaderboardID(string a_LeaderboardID)
	{
		List<GameCenterScore> allMatchingScores = new List<GameCenterScore>();
		foreach (GameCenterScore score in m_AllScoresRetrieved)
		{
			if (score.category == a_LeaderboardID)
			{
				allMatchingScores.Add(score);
			}
		}
		return allMatchingScores;
	}
	
	
	public static List<GameCenterScore> GetScoresForLeaderboardID(string a_LeaderboardID)
	{
		if (m_Instance != null)
		{
			return m_Instance._GetScoresForLeaderboardID(a_LeaderboardID);
		}
		return null;   
	}
	
	
	/// <summary>
	/// Uses the local player's identifier from the binding as the player ID.
	/// </summary>
	public static GameCenterScore GetMyScoreForLeaderboardID(string a_LeaderboardID)
	{
		return GetScoreForPlayerIDAndLeaderboardID(GameCenterBinding.playerIdentifier(), a_LeaderboardID);
	}
	
	
	public static List<GameCenterScore> GetMyScores()
	{
		return GetScoresForPlayerID(GameCenterBinding.playerIdentifier());
	}
	
	
	private void _AddPointsToLeaderboard(string a_LeaderboardID, long a_NumPointsToAdd)
	{
	}
	
	
	public static void AddPointsToLeaderboard(string a_LeaderboardID, long a_NumPointsToAdd)
	{
		if (m_Instance != null)
		{
			m_Instance._AddPointsToLeaderboard(a_LeaderboardID, a_NumPointsToAdd);
		}
	}
	
	
	private List<string> PlayerIDsRequiredForRankingScoresForMatch(GKTurnBasedMatch a_Match)
	{
		List<string> rtnList = new List<string>();
		return rtnList;
	}
	
	#region NEW ASYNC RANKINGS    
	
	/// <summary>
	/// Checks the cheap recorded flag first, and only then loads and parses the locally saved match
	/// data. A missing file or a failed parse both count as unranked. a_Match must not be null,
	/// since its matchId is read straight away.
	/// </summary>
	public static bool MatchIsRanked(GKTurnBasedMatch a_Match)
	{
		//1. Firstly check if this match ID has been recorded as being ranked!
		if (GameLevelAsyncManager.GetIsRankedMatch(a_Match.matchId))
		{
			return true;
		}
		
		//2. IF NOT, THEN load the game data and check if the match is ranked!
		byte[] gameDataBytes = GameCenterAsyncGameManager.LoadMatchDataLocally(a_Match);
		if (gameDataBytes != null)
		{
			AsyncGameData gameData = new AsyncGameData();
			gameData.LoadFromBytes(gameDataBytes, true);
			if (gameData.m_LoadedSuccessfully)
			{
				return gameData.GameIsRanked;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	
	private void _AwardRankingPointsForMatch(GKTurnBasedMatch a_MatchToAwardRankingPointsFor)
	{
		UnityEngine.Debug.Log("Starting to award ranking points for match [" + a_MatchToAwardRankingPointsFor + "]...");
		
		// Each flag key is a fixed prefix plus the match ID. Awarding goes ahead only when the
		// opened flag is set and both the quit and awarded flags are empty.
		string localPlayerGameLoaded = SecurePlayerPrefsiCloud.GetString("GOpened" + a_MatchToAwardRankingPointsFor.matchId, string.Empty, false);
		string localPlayerGameQuit = SecurePlayerPrefsiCloud.GetString("GQuit" + a_MatchToAwardRankingPointsFor.matchId, string.Empty, false);
		string localPlayerGameRatingAwarded = SecurePlayerPrefsiCloud.GetString("RAward" + a_MatchToAwardRankingPointsFor.matchId, string.Empty, false);
		
		if (!string.IsNullOrEmpty(localPlayerGameLoaded) && string.IsNullOrEmpty(localPlayerGameQuit) && string.IsNullOrEmpty(localPlayerGameRatingAwarded))
		{
			CompleteAwardingRankingPointsForMatch(a_MatchToAwardRankingPointsFor);
		}
		else
		{
			UnityEngine.Debug.LogWarning("Cannot award ranking points for match [" + a_MatchToAwardRankingPointsFor + "] because you have already received the points. GameLoaded = [" + localPlayerGameLoaded + "], gameQuit = [" + localPlayerGameQuit + "], gameAwarded = [" + localPlayerGameRatingAwarded + "].");
		}
	}


	/// <summary>
	/// Builds one record for every participant slot, including null slots, which become Lost with
	/// rating 0 and an empty ID. The leaderboard string chooses between the global and
	/// game-specific rating stores.
	/// </summary>
	private static List<AsyncGameRankingPlayer> GetRatingPlayersFromMatch(GKTurnBasedMatch a_Match, string a_LeaderboardToUse)
	{
		List<AsyncGameRankingPlayer> tempPlayers = new List<AsyncGameRankingPlayer>();
		foreach (GKTurnBasedParticipant tempPlayer in a_Match.participants)
		{
			AsyncGameRankingPlayer tempAsyncPlayer = new AsyncGameRankingPlayer();
			if (tempPlayer == null)
			{
				UnityEngine.Debug.LogWarning("Player is null - assuming they lost and have a ranking of 0");
				tempAsyncPlayer.m_PlayerOutcome = GKTurnBasedMatchOutcome.Lost;
				tempAsyncPlayer.m_PlayerRanking = 0;
				tempAsyncPlayer.m_PlayerGameCenterID = string.Empty;
			}
			else
			{
				tempAsyncPlayer.m_PlayerOutcome = tempPlayer.matchOutcome;
				tempAsyncPlayer.m_PlayerGameCenterID = tempPlayer.playerId;
				if (a_LeaderboardToUse == "grp.sctd.async.competitive")
				{
					tempAsyncPlayer.m_PlayerRanking = LoadGlobalRatingForPlayerInMatch(a_Match.matchId, tempPlayer.playerId);
				}
				else
				{
					tempAsyncPlayer.m_PlayerRanking = LoadGameSpecificRatingForPlayerInMatch(a_Match.matchId, tempPlayer.playerId);
				}

				// The Load methods return -1 when no rating was saved, so this clamps it to 0
				// before any point maths.
				if (tempAsyncPlayer.m_PlayerRanking < 0)
				{
					UnityEngine.Debug.LogWarning("No saved player ranking data for player [" + tempPlayer.playerId + "] in match [" + a_Match.matchId + "] for leaderboard [" + a_LeaderboardToUse + "]...");
					tempAsyncPlayer.m_PlayerRanking = 0;
				}
			}
			tempPlayers.Add(tempAsyncPlayer);
		}
		return tempPlayers;
	}
	
	
	private void CompleteAwardingRankingPointsForMatch(GKTurnBasedMatch a_MatchToAwardRankingPointsFor)
	{
	}
	
	
	/// <summary>
	/// Starts from 100 and adds one change for each other record. Example with two players: me 1500
	/// (Won), them 1200 (Lost). The spread of 300 gives base 100, two players give 1.2, and a 300
	/// lead gives 0.6, so the change is 72 and the total is 172. If instead I Lost to their Won,
	/// the change is -100 * 0.8 * 0.5 = -40 and the total is 60.
	/// </summary>
	private static float GetTotalPointsForGame(List<AsyncGameRankingPlayer> a_AllPlayers, AsyncGameRankingPlayer a_Me)
	{
		float baseRankingChange = 100;
		foreach (AsyncGameRankingPlayer player in a_AllPlayers)
		{
			// AsyncGameRankingPlayer defines no equality operator, so this is a reference check;
			// a_Me must be the very object held in a_AllPlayers, or it is compared against itself.
			if (player == a_Me)
			{
				// don't compare myself against myself!
				continue;   
			}
			
			UnityEngine.Debug.Log("Comparing me [" + a_Me + "] against player [" + player + "].");
			
			float rankingChange = 0;
			
			// Work out the outcome of this match compared against other players in the game!
			bool didIBeatThem = DidIBeatThem(a_Me.m_PlayerOutcome, player.m_PlayerOutcome);
			if (didIBeatThem)
			{
				// DidIBeatThem returns true for equal outcomes, so an equal outcome lands here and
				// is treated as a draw. In the example above, a tie would give 72 / 2 = 36.
				bool didIDraw = (a_Me.m_PlayerOutcome == player.m_PlayerOutcome);
				
				float basePointsForWin = GetBasePointsForWin(a_AllPlayers, a_Me.m_PlayerRanking);
				// The count includes records made for null participants, so empty slots still
				// change the multiplier.
				float normalisationMultiplier = GetNormalisationMultiplier(a_AllPlayers.Count, true);
				float ranksDifferenceMultiplier = GetRanksDifferenceMultiplier(a_Me.m_PlayerRanking, player.m_PlayerRanking, true);

				rankingChange = basePointsForWin * normalisationMultiplier * ranksDifferenceMultiplier;
				
				if (didIDraw)
				{
					UnityEngine.Debug.Log("You tied with this player - halving the win points!");
					rankingChange /= 2;
				}
			}
			else
			{
				float basePointsForLoss = (-1 * baseRankingChange);
				float normalisationMultiplier = GetNormalisationMultiplier(a_AllPlayers.Count, false);
				float ranksDifferenceMultiplier = GetRanksDifferenceMultiplier(a_Me.m_PlayerRanking, player.m_PlayerRanking, false);
				
				rankingChange = basePointsForLoss * normalisationMultiplier * ranksDifferenceMultiplier;
			}
			
			UnityEngine.Debug.Log("Comparing me [" + a_Me + "] against player [" + player + "] resulted in my ranking changing by [" + rankingChange + "].");
			
			
			baseRankingChange = baseRankingChange + rankingChange;
		}
		return baseRankingChange;
	}
	
	
	/// <summary>
	/// When the rating spread is 1000 or less the result is always 100. Otherwise it depends on my
	/// position in the spread. Example: min 1000, max 3000. Me at 1400 is 0.2, giving 150; me at
	/// 2000 is 0.5, giving 130; me at 2800 is 0.9, giving 100.
	/// </summary>
	private static float GetBasePointsForWin(List<AsyncGameRankingPlayer> a_Players, long a_MyRanking)
	{
		// Let's firstly get the max ranking and min ranking for all the players!
		long minRanking = long.MaxValue;
		long maxRanking = long.MinValue;
		foreach (AsyncGameRankingPlayer player in a_Players)
		{
			if (player.m_PlayerRanking < minRanking)
			{
				minRanking = player.m_PlayerRanking;
			}
			if (player.m_PlayerRanking > maxRanking)
			{
				maxRanking = player.m_PlayerRanking;
			}
		}

		// Work out the difference in rankings!
		long rankingDifference = maxRanking - minRanking;
		UnityEngine.Debug.Log("For this game, ranking difference goes from [" + minRanking + "] to [" + maxRanking + "] with a difference of [" + rankingDifference + "].");
		if (rankingDifference > 1000)
		{
			// Work out where in this game of players I am in terms of my ranking...
			// 0 = lowest ranked player, 1 = highest ranked player!
			float gamePosition = (float)(a_MyRanking - minRanking) / rankingDifference;
			if (gamePosition <= 0.25f)
			{
				return 150;
			}
			else if (gamePosition <= 0.75f)
			{
				return 130;
			}
			else
			{
				return 100;
			}
		}
		return 100;
	}
	
	
	/// <summary>
	/// Only 4 and 3 players have their own values; every other count, including 2, uses the last
	/// branch.
	/// </summary>
	private static float GetNormalisationMultiplier(int a_NumPlayers, bool a_DidWin)
	{
		if (a_NumPlayers == 4)
		{
			if (a_DidWin)		{	return 0.7f;	}
			else				{	return 0.3f;	}
		}
		else if (a_NumPlayers == 3)
		{
			if (a_DidWin)		{	return 0.9f;	}
			else				{	return 0.45f;	}
		}
		else
		{
			if (a_DidWin)		{	return 1.2f;	}
			else				{	return 0.8f;	}
		}
	}
	
	
	/// <summary>
	/// Picks a band by my rating minus theirs: above 10000, above 1000, above -1000, above -10000,
	/// or below. The bounds are exclusive, so a gap of exactly 1000 falls in the middle band (0.6
	/// or 0.5). A higher-rated player gains less for a win and loses more for a loss. Example: me
	/// 500 against 12000 gives 1.0 on a win and 0.2 on a loss.
	/// </summary>
	private static float GetRanksDifferenceMultiplier(long a_MyRanking, long a_TheirRanking, bool a_DidWin)
	{
		if (a_MyRanking > (a_TheirRanking + 10000))
		{
			if (a_DidWin)		{	return 0.2f;	}
			else				{	return 0.9f;	}
		}
		else if (a_MyRanking > (a_TheirRanking + 1000))
		{
			if (a_DidWin)		{	return 0.4f;	}
			else				{	return 0.7f;	}

		}
		else if (a_MyRanking > (a_TheirRanking - 1000))
		{
			if (a_DidWin)		{	return 0.6f;	}
			else				{	return 0.5f;	}

		}
		else if (a_MyRanking > (a_TheirRanking - 10000))
		{
			if (a_DidWin)		{	return 0.8f;	}
			else				{	return 0.3f;	}
		}
		else
		{
			if (a_DidWin)		{	return 1.0f;	}
			else				{	return 0.2f;	}
		}
	}
	
	
	/// <summary>
	/// Returns true when both outcomes are equal, or when the other player quit, lost or has no
	/// outcome. Otherwise a lower or equal place number wins. Example: Second against Third gives
	/// true, while Lost (10) against First (1) gives false. Won against Tied gives true with no
	/// draw halving, because both map to 1 but the outcomes differ.
	/// </summary>
	private static bool DidIBeatThem(GKTurnBasedMatchOutcome a_MyOutcome, GKTurnBasedMatchOutcome a_TheirOutcome)
	{
		if (a_MyOutcome == a_TheirOutcome)	{	return true;	}
		if (a_TheirOutcome == GKTurnBasedMatchOutcome.Quit)	{	return true;	}
		if (a_TheirOutcome == GKTurnBasedMatchOutcome.Lost)	{	return true;	}
		if (a_TheirOutcome == GKTurnBasedMatchOutcome.None)	{	return true;	}
		
		return (GetOutcomeIntFromGKOutcome(a_MyOutcome) <= GetOutcomeIntFromGKOutcome(a_TheirOutcome));
	}

	
	/// <summary>
	/// Won, Tied and First share place 1. Anything unlisted, such as Lost, Quit or None, maps to
	/// 10, behind Fourth.
	/// </summary>
	private static int GetOutcomeIntFromGKOutcome(GKTurnBasedMatchOutcome a_Outcome)
	{
		switch (a_Outcome)
		{
			case GKTurnBasedMatchOutcome.Won:
			case GKTurnBasedMatchOutcome.Tied:
			case GKTurnBasedMatchOutcome.First:
				return 1;
			case GKTurnBasedMatchOutcome.Second:
				return 2;
			case GKTurnBasedMatchOutcome.Third:
				return 3;
			case GKTurnBasedMatchOutcome.Fourth:
				return 4;
			default:
				return 10;
		}
	}
	
	
	/// <summary>
	/// Logs a warning instead of doing nothing silently when no instance exists.
	/// </summary>
	public static void AwardRankingPointsForMatch(GKTurnBasedMatch a_MatchToAwardRankingPointsFor)
	{
		if (m_Instance != null)
		{
			m_Instance._AwardRankingPointsForMatch(a_MatchToAwardRankingPointsFor);
		}
		else
		{
			UnityEngine.Debug.LogWarning("Unable to award rankings because async ranking manager instance is null!");
		}
	}
	
	
	public static void SaveGlobalRatingForPlayerInMatch(string a_MatchID, string a_PlayerID, long a_Rating)
	{
		// The key is the prefix, match ID and player ID joined with no separator. The rating is
		// stored as an int, so only values in int range round-trip.
		SecurePlayerPrefsiCloud.SetInt(PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GLOBAL + a_MatchID + a_PlayerID, (int)a_Rating);
	}
	
	
	public static long LoadGlobalRatingForPlayerInMatch(string a_MatchID, string a_PlayerID)
	{
		// Returns -1 when no rating is stored under this key.
		return SecurePlayerPrefsiCloud.GetInt(PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GLOBAL + a_MatchID + a_PlayerID, -1, false);
	}


	public static void SaveGameSpecificRatingForPlayerInMatch(string a_MatchID, string a_PlayerID, long a_Rating)
	{
		SecurePlayerPrefsiCloud.SetInt(PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GAME_SPECIFIC + a_MatchID + a_PlayerID, (int)a_Rating);
	}
	
	
	public static long LoadGameSpecificRatingForPlayerInMatch(string a_MatchID, string a_PlayerID)
	{
		return SecurePlayerPrefsiCloud.GetInt(PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GAME_SPECIFIC + a_MatchID + a_PlayerID, -1, false);
	}

	#endregion // NEW ASYNC RANKINGS 
}


/// <summary>
/// Plain per-participant record used by the rating maths; instances are compared by reference.
/// </summary>
public class AsyncGameRankingPlayer
{
    public string m_PlayerGameCenterID;
    public GKTurnBasedMatchOutcome m_PlayerOutcome;
    public long m_PlayerRanking;

    public override string ToString()
    {
        return "ASYNC Player [" + m_PlayerGameCenterID + " - " + m_PlayerOutcome + " - " + m_PlayerRanking + "].";
    }
}
