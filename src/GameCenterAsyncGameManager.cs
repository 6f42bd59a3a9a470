/*
 * Acts as a single hub for Game Center turn-based play. It caches known players and matches in
 * memory, copies them and raw match bytes into SecurePlayerPrefs, and raises static events when
 * those caches change. Private handlers take Game Center results. Loaded leaderboard categories
 * start a one-at-a-time walk over a fixed leaderboard list, and loaded player data is merged into
 * the player cache and starts score lookups for friends. Choosing a match (found, changed or being
 * removed) sets the current match, and match bytes that arrive later either finish a pending
 * removal or load the async game through GameLevelAsyncManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class GameCenterAsyncGameManager : MonoBehaviour  
{
	/// <summary>
	/// Pairs a leaderboard id with the score to report for the local player when that leaderboard
	/// has no score for them yet.
	/// </summary>
	class LeaderboardInitialise
	{
		public string		m_LeaderboardID;
		public long			m_DefaultValue;

		public LeaderboardInitialise( string a_LeaderboardID,
									  long a_DefaultValue )
		{
			m_LeaderboardID = a_LeaderboardID;
			m_DefaultValue = a_DefaultValue;
		}
	}

	// Singleton instance.
	private static GameCenterAsyncGameManager m_Instance = null;

	/// <summary>
	/// Player cache matched by playerId. GameCenterPlayerDataLoaded merges into it, and
	/// _GetGameCenterPlayerFromID searches it before falling back to local storage.
	/// GetAllGameCenterPlayerData hands out this same list, so callers see later changes.
	/// </summary>
	private List<Prime31.GameCenterPlayer> 	m_AllGameCenterPlayers = new List<Prime31.GameCenterPlayer>();
	/// <summary>
	/// Replaced as a whole by GameCenterMatchesLoaded and trimmed by RemoveGameCenterMatchByID.
	/// GetAllGameCenterMatches returns this same reference.
	/// </summary>
	private List<Prime31.GKTurnBasedMatch> 	m_AllGameCenterMatches = new List<Prime31.GKTurnBasedMatch>();

	private Prime31.GKTurnBasedMatch 		m_MatchWithTurnJustReceived = null;

	/// <summary>
	/// The current match and its id are set together by GameCenterFoundMatchmakerGame and
	/// _ChangeMatch, and cleared together by _ClearSavedActiveGameData.
	/// </summary>
	private Prime31.GKTurnBasedMatch 		m_CurrentMatch = null;
	private string							m_CurrentMatchID = null;
	/// <summary>
	/// Id last passed to StartLoadingIntoGameNow. GameCenterMatchDataLoaded compares it with
	/// m_CurrentMatchID so that repeat bytes for the match just entered do not load it a second
	/// time.
	/// </summary>
	private string							m_MatchJustLoadedInto = null;

	/// <summary>
	/// Set by _RemoveMatch. While it is non-null, the next match bytes to arrive finish the removal
	/// instead of loading a game.
	/// </summary>
	private Prime31.GKTurnBasedMatch		m_MatchToBeRemoved = null;

	/// <summary>
	/// Most recent match bytes. GameCenterFoundMatchmakerGame reuses them when they decode to the
	/// found match's id, so it does not have to wait for a fresh download.
	/// </summary>
	private byte[]							m_LastBytesReceived = null;

	public static event Action 									NewGameCenterPlayerDataReceived;
	public static event Action 									GameCenterMatchesListUpdated;
	public static event Action<Prime31.GKTurnBasedMatch> 		OnMatchBeingRemoved;
	public static event Action 									YourTurnMPPopupShown;

	/// <summary>
	/// -1 means no pending value. A value of 0 or more is applied once to the next found match and
	/// then reset to -1; for example, 5 gives that match 5 rounds.
	/// </summary>
	public static int 				m_SetGameLoadingNumRounds = -1;
	
	/// <summary>
	/// Both this flag and m_SetGameLoadingIsRanked must be true for the next found match to be
	/// marked ranked. Both are then cleared, so the setting applies to one match only.
	/// </summary>
	public static bool 				m_DoUpdateGameIsRanked = false;
	public static bool				m_SetGameLoadingIsRanked = false;

	/// <summary>
	/// When true, bytes for a newly selected match are still cached and saved, but the game is not
	/// entered.
	/// </summary>
	public static bool				m_DontLoadStraightIntoAsyncGame = false;

	private static bool				m_PlayerWasJustAuthenticated = false; // even GC messsages confirm that player was authenticated more than once per session fired - causing lots of redownloading of data and causing slowdown issues so exploiting this flag on the assumption that it will be reset to false the next frame.
	
	/// <summary>
	/// The first instance to wake becomes m_Instance. Any later instance destroys its whole
	/// GameObject, so the static wrappers always reach the first one.
	/// </summary>
	private void Awake() 
	{
		if ( m_Instance == null )
		{
			m_Instance = this;
		}
		else
		{
			Destroy( gameObject );
		}
	}

	private IEnumerator Start()
	{
		yield return new WaitForSeconds( 1f );
	}

	private void Update()
	{
		// Cleared every frame. The guard in PlayerAuthenticated therefore only drops repeats that
		// come before the next Update: if two authentication calls land in one frame, the first
		// sets the flag and the second returns early.
		m_PlayerWasJustAuthenticated = false;
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void OnApplicationPause( bool a_Paused )
	{
		if( a_Paused == false )
		{
		}
	}

	private void OnLevelWasLoaded( int a_LevelID )
	{
		if( JALVIBEXApplication.loadedLevelName == "scMainMenu" )
		{
		}
	}

	private void PlayerAuthenticated()
	{
		if ( m_PlayerWasJustAuthenticated )
		{
			Debug.Log( "Player authenticated fired, but player was JUST authenticated! Not calling additional functions for now." );
			return;
		}
		else
		{
			m_PlayerWasJustAuthenticated = true;
		}
	}

	/// <summary>
	/// Logs every id and title in one string, then restarts the leaderboard walk. Each categories
	/// load begins again from the first entry.
	/// </summary>
	private void LeaderboardCategoriesLoaded( List<Prime31.GameCenterLeaderboard> a_LeaderboardCategories )
	{
		string allLeaderboardCategories = "GameCenter Leaderboard Categories loaded:";
		foreach( Prime31.GameCenterLeaderboard leaderboard in a_LeaderboardCategories )
		{
			allLeaderboardCategories += "\n" + leaderboard.leaderboardId + " - " + leaderboard.title;
		}
		Debug.Log( allLeaderboardCategories );
		BeginInitialisingAllMyLeaderboards();
	}

	private void AchievementsLoaded( List<Prime31.GameCenterAchievement> a_Achievements )
	{
		KillAchievementTracker.UpdateKillAchievementsCounts( a_Achievements );
	}

	/// <summary>
	/// Builds a new 15-entry array on each access. The order of the entries sets the order of the
	/// walk, and the id check in LeaderboardInitialiseResponseReceived depends on it.
	/// </summary>
	private static LeaderboardInitialise[] INITIALISE_LEADERBOARDS
	{
		get
		{
			return new LeaderboardInitialise[]{new LeaderboardInitialise("grp.sctd.async.competitive", 0L),
											   new LeaderboardInitialise("grp.sctd.async.competitive.played", 0L),
											   new LeaderboardInitialise("grp.sctd.async.competitive.won", 0L),
											   new LeaderboardInitialise("grp.sctd.async.abandoned", 0L),
											   new LeaderboardInitialise("grp.sctd.async.2player.rating", 0L),
											   new LeaderboardInitialise("grp.sctd.async.2player.played", 0L),
											   new LeaderboardInitialise("grp.sctd.async.2player.won", 0L),
											   new LeaderboardInitialise("grp.sctd.async.3player.rating", 0L),
											   new LeaderboardInitialise("grp.sctd.async.3player.played", 0L),
											   new LeaderboardInitialise("grp.sctd.async.3player.won", 0L),
											   new LeaderboardInitialise("grp.sctd.async.4player.rating", 0L),
											   new LeaderboardInitialise("grp.sctd.async.4player.played", 0L),
											   new LeaderboardInitialise("grp.sctd.async.4player.won", 0L),
											   new LeaderboardInitialise("grp.sctd.async.friendly.rating", 0L),
											   new LeaderboardInitialise("grp.sctd.async.friendly.won", 0L)};
		}
	}

	/// <summary>
	/// Resetting to -1 lets the increment in RetrieveNextLeaderboardInitialise land on 0.
	/// Restarting while a walk is in progress makes a late response for the old position fail the
	/// id check.
	/// </summary>
	private void BeginInitialisingAllMyLeaderboards()
	{
		m_CurrentInitialiseIndex = -1;
		RetrieveNextLeaderboardInitialise();
	}

	/// <summary>
	/// Handles one score lookup in the walk. It checks the index and that the response is for the
	/// expected leaderboard, reports the default score if the lookup failed or was empty, then
	/// moves on. Example: at index 3 with an empty list for "grp.sctd.async.abandoned", it calls
	/// ReportScore(that id, 0, 0) and then advances to index 4.
	/// </summary>
	private void LeaderboardInitialiseResponseReceived( GameCenterScoreRetrievalRequest a_Request,
														List<Prime31.GameCenterScore> a_Scores )
	{
		// Out-of-range values are -1 (walk not started) and 15 or more (walk finished). A response
		// in either state is only logged.
		if ( m_CurrentInitialiseIndex < 0 ||
			 m_CurrentInitialiseIndex >= INITIALISE_LEADERBOARDS.Length )
		{
			Debug.LogError( "Error initialising leaderboard while current index is out of range. " +
							"Index = [" + m_CurrentInitialiseIndex + "]." );
			return;
		}

		LeaderboardInitialise currentInitialise = INITIALISE_LEADERBOARDS[m_CurrentInitialiseIndex];
		// A mismatch returns without advancing, so this walk ends here. A newer walk, if one was
		// started, carries on.
		if ( currentInitialise.m_LeaderboardID != a_Request.m_LeaderboardID )
		{
			Debug.LogError( "Got a response for initialising leaderboards out of sync. Expected [" + currentInitialise.m_LeaderboardID + "] but " +
							"got [" + a_Request.m_LeaderboardID + "]. Stopping initialise now. This is probably because it just started " +
							"again recently." );
			return;
		}

		// A null list means the lookup failed, and a non-empty list means a score already exists.
		// Only the null and empty cases report the default.
		if ( a_Scores == null )
		{
			Debug.LogWarning( "Got an error retrieving my score for leaderboard " + a_Request.m_LeaderboardID + "], " +
							  "probably doesnt exist! Setting default score of [" + currentInitialise.m_DefaultValue + "] now!" );
			GameCenterAsyncRankingManager.ReportScore( currentInitialise.m_LeaderboardID, currentInitialise.m_DefaultValue, 0L );
		}
		else
		{
			if ( a_Scores.Count == 0 )
			{
				GameCenterAsyncRankingManager.ReportScore( currentInitialise.m_LeaderboardID, currentInitialise.m_DefaultValue, 0L );
			}
		}

		RetrieveNextLeaderboardInitialise();
	}

	/// <summary>
	/// Position in INITIALISE_LEADERBOARDS. -1 means not started, and Length means finished.
	/// </summary>
	private int m_CurrentInitialiseIndex = -1;
	/// <summary>
	/// Moves to the next entry. Once it passes the last one (index 15), it hands over to
	/// LoadAllMySinglePlayerScores.
	/// </summary>
	private void RetrieveNextLeaderboardInitialise()
	{
		m_CurrentInitialiseIndex++;

		if ( m_CurrentInitialiseIndex >= INITIALISE_LEADERBOARDS.Length )
		{
			Debug.LogWarning( "Finished intiialising leaderboards! Now loading up all your Single Player scores." );
			LoadAllMySinglePlayerScores();
		}
		else
		{
		}
	}

	private void LoadAllMySinglePlayerScores()
	{
	}

	/// <summary>
	/// Queues a lookup for each single-player leaderboard in Constants, from the last to the first,
	/// with no callback. Results are assumed to be stored by GameCenterScoreRetrievalManager.
	/// a_HighPriority is passed on unchanged.
	/// </summary>
	private void LoadAllSinglePlayerScoresForPlayer( string a_PlayerID, bool a_HighPriority = false )
	{
		for( int i = Constants.ALL_GAME_CENTER_SINGLE_PLAYER_LEADERBOARDS.Length - 1; i >= 0 ; i-- )
		{
			string leaderboardID = Constants.ALL_GAME_CENTER_SINGLE_PLAYER_LEADERBOARDS[i];
			GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer( a_PlayerID, 
																			   leaderboardID,
																			   null,
																			   a_HighPriority );
		}
	}

	private void PlayerFailedToAuthenticate( string error )
	{
		Debug.LogWarning( "Player failed to authenticate with error [" + error + "]." );
	}

	/// <summary>
	/// Each raiser checks for subscribers first, because invoking an event with none attached would
	/// throw.
	/// </summary>
	public static void NewGameCenterPlayerDataReceivedEvent()
	{
		if ( NewGameCenterPlayerDataReceived != null )
		{
			NewGameCenterPlayerDataReceived();
		}
	}

	private static void GameCenterMatchesListUpdatedEvent()
	{
		if ( GameCenterMatchesListUpdated != null )
		{
			GameCenterMatchesListUpdated();
		}
	}

	private static void OnMatchBeingRemovedEvent( Prime31.GKTurnBasedMatch a_Match )
	{
		if ( OnMatchBeingRemoved != null )
		{
			OnMatchBeingRemoved( a_Match );
		}
	}

	public static void YourTurnMPPopupShownEvent()
	{
		if ( YourTurnMPPopupShown != null )
		{
			YourTurnMPPopupShown();
		}
	}
	
	private void GameCenterTurnReceived( Prime31.GKTurnBasedMatch a_Match )
	{
		// A turn with a null match is logged and dropped.
		if ( a_Match == null )
		{
			Debug.LogError( "got a turn but the match is null!" );
			return;
		}
	}

	private void OnYesButtonPressed()
	{
		PopupMessageManager.HidePopup();
	}

	/// <summary>
	/// Declining also forgets the match whose turn was just received; accepting only hides the
	/// popup.
	/// </summary>
	private void OnNoButtonPressed()
	{
		PopupMessageManager.HidePopup();
		m_MatchWithTurnJustReceived = null;
	}

	private void GameCenterMatchEndedReceived( Prime31.GKTurnBasedMatch a_Match )
	{
	}

	/// <summary>
	/// Wraps one player in a list so it goes through the same merge, save and score-lookup path as
	/// a batch. Nothing happens for a null player or when no instance exists.
	/// </summary>
	public static void AddGameCenterPlayer( Prime31.GameCenterPlayer a_Player )
	{
		if ( a_Player != null )
		{
			List<Prime31.GameCenterPlayer> players = new List<GameCenterPlayer>();
			players.Add( a_Player );
			if ( m_Instance != null )
			{
				m_Instance.GameCenterPlayerDataLoaded( players );
			}
		}
	}

	/// <summary>
	/// Works in three passes over a_Players. First it merges into the cache: a known playerId gets
	/// its alias, displayName and isFriend copied, and an unknown one is added by reference. Next
	/// it saves each player locally and raises the data event once. Last it starts score loading
	/// for friends only.
	/// </summary>
	private void GameCenterPlayerDataLoaded( List<Prime31.GameCenterPlayer> a_Players )
	{
		for ( int playerIndex = 0, playerCount = a_Players.Count; playerIndex < playerCount; playerIndex++ )
		{
			bool dataReceivedForThisPlayer = false;

			for ( int playerDataIndex = 0, playerDataCount = m_AllGameCenterPlayers.Count; playerDataIndex < playerDataCount; playerDataIndex++ )
			{
				if ( m_AllGameCenterPlayers[playerDataIndex].playerId == a_Players[playerIndex].playerId )
				{
					dataReceivedForThisPlayer = true;

					// player data already exists - update it
					m_AllGameCenterPlayers[playerDataIndex].alias = a_Players[playerIndex].alias;
					m_AllGameCenterPlayers[playerDataIndex].displayName = a_Players[playerIndex].displayName;
					m_AllGameCenterPlayers[playerDataIndex].isFriend = a_Players[playerIndex].isFriend;
					// Stops at the first cached entry with this id, so only one entry is updated
					// for each incoming player.
					break;
				}
			}

			if ( dataReceivedForThisPlayer == false )
			{
				m_AllGameCenterPlayers.Add( a_Players[playerIndex] );
			}
		}

		// this allows it to be loaded back later
		for ( int playerDataIndex = 0, playerDataCount = a_Players.Count; playerDataIndex < playerDataCount; playerDataIndex++ )
		{
			SaveGameCenterPlayerLocally( a_Players[playerDataIndex] );
		}

		// Raised once per batch, after both the cache and local storage are up to date.
		NewGameCenterPlayerDataReceivedEvent();

		for ( int playerIndex = 0, playerCount = a_Players.Count; playerIndex < playerCount; playerIndex++ )
		{
			if ( a_Players[playerIndex] == null )
			{
				Debug.LogError( "Player data is null! Skipping it..." );
				continue;
			}

			if ( a_Players[playerIndex].isFriend == false )
			{
				Debug.Log( "Player [" + a_Players[playerIndex] + "] is not your friend! Not loading their scores" );
				continue; // dont load crap from people you aren't friends with
			}

			// if you dont have scores for this player - get them
			// DONT CHANGE THIS LEADER BOARD without changing in other places like new multiplayer lobby
			Prime31.GameCenterScore playerScore = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID( a_Players[playerIndex].playerId, 
																													  "grp.sctd.async.competitive" );
			// With no cached competitive score, the score is requested, and FriendRatingReceived
			// loads single-player scores only if one comes back. With a cached score,
			// single-player scores are loaded straight away. Either way, only friends with a
			// rating get their single-player scores.
			if ( playerScore == null )
			{
				GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer( a_Players[playerIndex].playerId, 
																				   "grp.sctd.async.competitive", 
																				   FriendRatingReceived,
																					false );
			}
			else
			{
				Debug.Log( "Player [" + a_Players[playerIndex] + "] already has a multiplayer rating score received! " +
						   "Going to load up their single player scores now (adding to the end of the list)!" );
				LoadAllSinglePlayerScoresForPlayer( a_Players[playerIndex].playerId, false );
			}
		}
	}

	/// <summary>
	/// Logs every score received; a count of -1 stands for a null list. Single-player loading
	/// depends only on the first score.
	/// </summary>
	private void FriendRatingReceived( GameCenterScoreRetrievalRequest a_Request,
									   List<Prime31.GameCenterScore> a_Scores)
	{
		string scoresStr = string.Empty;
		if ( a_Scores != null )
		{
			foreach ( Prime31.GameCenterScore score in a_Scores )
			{
				scoresStr = scoresStr + "\n" + score;
			}
		}
		else
		{
			scoresStr = "\nNULL SCORES";
		}

		Debug.Log( "%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%\n" +
				   "Just got a response for request [" + a_Request + "] with " + 
				   "scores count of [" + (a_Scores == null ? -1 : a_Scores.Count) + "]." + 
				   scoresStr );
		// if we got data good - load up the competitive scores for this player.
		// else - they are not a friend or something! Dont even load theirs.
		if ( a_Scores != null && a_Scores.Count > 0 )
		{
			// Only index 0 is checked. A non-empty list whose first entry is null loads nothing.
			Prime31.GameCenterScore score = a_Scores[0];
			if ( score != null )
			{
				Debug.Log( "The do have a score! Loading up all their single player scores now (adding to the end of the list)\n" +
						   score );
				LoadAllSinglePlayerScoresForPlayer( a_Request.m_PlayerID, false );
			}
			else
			{
				Debug.LogWarning( "Actual score is null!" );
			}
		}
		else
		{
			Debug.LogWarning( "This friend doesnt have any scores for MP Rating - not loading up their SP scores." );
		}
	}

	private void GameCenterPlayerDataFailed( string a_Error )
	{
		Debug.LogError( "Player data failed to load data with error [" + a_Error + "]." );
	}

	/// <summary>
	/// Caches the bytes and saves them under the current match id if there is one. It then takes
	/// one of three paths: a pending removal wins; otherwise a current match that has not just been
	/// entered is loaded, unless suppressed; otherwise the bytes are only logged.
	/// </summary>
	private void GameCenterMatchDataLoaded( byte[] a_Bytes )
	{
		Debug.Log( "################################\n\n" +
			       "Match data loaded at [" + DateTime.Now.ToLongTimeString() + "] " + 
			       "with seconds = [" + DateTime.Now.Second + "." + DateTime.Now.Millisecond + "].\n\n" +
			       "################################" );
		m_LastBytesReceived = a_Bytes;

		// With no current match id the bytes cannot be saved, but they are still kept in
		// m_LastBytesReceived.
		if ( string.IsNullOrEmpty( m_CurrentMatchID ) == false )
		{
			SaveMatchDataLocally( m_CurrentMatchID, a_Bytes );
		}
		else
		{
			Debug.Log( "Got bytes data for a match, but current match id is null or empty! Cant save it locally!" );
		}

		if ( m_MatchToBeRemoved != null )
		{
			bool isMyTurn = false;

			Debug.Log( "Trying to remove match [" + m_MatchToBeRemoved + "]... Your turn = [" + isMyTurn + "]." );

			Debug.Log( "!!@@## !!@@## You are quitting out of turn the game [" + m_MatchToBeRemoved.matchId + "] outside of your turn. This should be fine!" );

			// Finishes the removal that _RemoveMatch set up, using the first bytes to arrive after
			// it.
			CompleteRemovingMatchFromGamecenter( m_MatchToBeRemoved );
		}
		else if ( m_CurrentMatch != null )
		{
			// m_MatchJustLoadedInto is cleared only by _ClearSavedActiveGameData. Until then, more
			// bytes for the match already entered are ignored.
			if ( m_CurrentMatchID != m_MatchJustLoadedInto )
			{
				if ( m_DontLoadStraightIntoAsyncGame == true )
				{
					Debug.Log( "Just received game center match data, but I am not going to load straight into it for now." );
				}
				else
				{
					Debug.Log( "Game Center match data loaded! " +
							   "Bytes = [" + a_Bytes + "]. " +
							   "Length = [" + (a_Bytes == null ? "NULL" : a_Bytes.Length.ToString()) + "]." );

					StartLoadingIntoGameNow( m_CurrentMatchID, a_Bytes );
				}
			}
			else
			{
				Debug.LogError( "Just received bytes data for match [" + m_CurrentMatch + "], but you just loaded into it! " +
								"Not loading back into it again." );
			}
		}
		else
		{
			Debug.LogError( "Just got some bytes, but I dont know what game it is for! Ignoring it..." );
		}
	}

	/// <summary>
	/// Non-empty bytes fill a new AsyncGameData. Null or empty bytes set it to null, which marks a
	/// game with no saved state. The id is recorded before LoadIntoAsyncGame(false) runs. With
	/// non-empty bytes, GameLevelAsyncManager.m_CurrentGCMatch must already be set, because the log
	/// reads its participants.
	/// </summary>
	private void StartLoadingIntoGameNow( string a_CurrentMatchID, byte[] a_Bytes )
	{
		if ( a_Bytes != null && a_Bytes.Length > 0 )
		{
			Debug.Log( "Just loaded match data! Data is [" + a_Bytes + "], length of [" + a_Bytes.Length + "]. " +
					   "Loading up Async Player scene! Num players = " + GameLevelAsyncManager.m_CurrentGCMatch.participants.Count );
			GameLevelAsyncManager.m_AsyncGameData = new AsyncGameData();
			GameLevelAsyncManager.m_AsyncGameData.LoadFromBytes( a_Bytes, true );
			Debug.Log( "Data has been populated from bytes!" );
		}
		else
		{
			Debug.Log( "No bytes exist for this game - probably new game! Resetting the async game data to null..." );
			GameLevelAsyncManager.m_AsyncGameData = null;
		}

		Debug.Log( "Now going to load into async game - 2" );
		
		// flag that this is the current 'GC match' game
		m_MatchJustLoadedInto = a_CurrentMatchID;
		
		GameLevelAsyncManager.LoadIntoAsyncGame( false );

		Debug.Log( "Finished loading into async game" );
	}

	/// <summary>
	/// Hides the loading screen so the error popup can be seen. HidePopup is attached to
	/// OKButtonPressed before the popup is shown, so pressing OK closes it.
	/// </summary>
	private void GameCenterMatchDataFailed( string a_Error )
	{
		Debug.LogError( "Error loading match data for game center game with error = " + a_Error );
		LoadingScreen.ForciblyHideLoadingScreen();
		
		PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
		string message = "An error occured loading match data from Game Center. Error:\n\n[" + a_Error + "].";
		PopupMessageManager.ShowPopup( message, true, true, true, true );
	}

	/// <summary>
	/// Replaces the cached list with the one given and awards ranking points for each ended match.
	/// It collects, without duplicates, the ids of participants who are not known in memory or
	/// storage. Then it raises the list event and saves the same list locally.
	/// </summary>
	private void GameCenterMatchesLoaded( List<Prime31.GKTurnBasedMatch> a_Matches )
	{
		Debug.Log( "Game Center matches are loaded! " +
				   "Matches = [" + a_Matches + "]. " +
				   "Count = [" + (a_Matches == null ? "NULL" : a_Matches.Count.ToString()) + "]." );
		m_AllGameCenterMatches = a_Matches;

		List<string> playerIdsToLoad = new List<string>();
		foreach ( Prime31.GKTurnBasedMatch match in a_Matches )
		{
			if ( match != null &&
				 match.status == GKTurnBasedMatchStatus.Ended )
			{
				// Awards any ranking points if there are any to be awarded for each ended match.
				GameCenterAsyncRankingManager.AwardRankingPointsForMatch( match );
			}

			if ( match.participants == null )
			{
				continue;
			}

			foreach ( Prime31.GKTurnBasedParticipant participant in match.participants )
			{
				if ( participant == null ||
					 string.IsNullOrEmpty( participant.playerId ) )
				{
					continue;
				}

				Prime31.GameCenterPlayer playerData = GetGameCenterPlayerFromID( participant.playerId );
				// Contains keeps each id once, even when a player is in several matches.
				if ( playerData == null &&
					 playerIdsToLoad.Contains( participant.playerId ) == false )
				{
					playerIdsToLoad.Add( participant.playerId );
				}
			}
		}

		GameCenterMatchesListUpdatedEvent();
		SaveGameCenterMatchesLocally( a_Matches );
	}

	/// <summary>
	/// All matches are stored as JSON under the single key "GameCaching". Any exception is logged
	/// and swallowed, so a failed save leaves the previous stored value in place.
	/// </summary>
	public static void SaveGameCenterMatchesLocally( List<Prime31.GKTurnBasedMatch> a_Matches )
	{
		try
		{
			string saveStr = Prime31.GKTurnBasedMatch.listToJSON( a_Matches );
			SecurePlayerPrefs.SetString( "GameCaching", saveStr );
		}
		catch( Exception e )
		{
			Debug.LogWarning( "Exception caught saving matches - " + e.ToString() );
		}
	}

	/// <summary>
	/// Never returns null. A missing key gives an empty list. Any exception from parsing, or from
	/// logging a null result, is caught and also gives an empty list.
	/// </summary>
	public static List<Prime31.GKTurnBasedMatch> LoadGameCenterMatchesLocally()
	{
		try
		{
			List<Prime31.GKTurnBasedMatch> matches = new List<GKTurnBasedMatch>();
			if ( SecurePlayerPrefs.HasKey( "GameCaching" ) == true )
			{
				string loadStr = SecurePlayerPrefs.GetString( "GameCaching", string.Empty, false );
				matches = Prime31.GKTurnBasedMatch.listFromJson( loadStr );
				Debug.Log( "Loaded a total of [" + matches.Count + "] matches from local saved string of [" + loadStr + "]!" );
			}
			return matches;
		}
		catch ( Exception e )
		{
			Debug.LogWarning( "Exception caught loading matches - " + e.ToString() );
			return new List<GKTurnBasedMatch>();
		}
	}

	public static void SaveMatchDataLocally( Prime31.GKTurnBasedMatch a_Match, byte[] a_Data )
	{
		SaveMatchDataLocally( a_Match.matchId, a_Data );
	}

	/// <summary>
	/// Stores the bytes as Base64 under "AGDC_" plus the match id; for example, id "abc" is saved
	/// under key "AGDC_abc". Null data makes ToBase64String throw, which is caught, so nothing is
	/// saved.
	/// </summary>
	public static void SaveMatchDataLocally( string a_MatchID, byte[] a_Data )
	{
		try
		{
			string dataStr = Convert.ToBase64String( a_Data );
			Debug.Log( "Save string of [" + dataStr + "] for data [" + a_Data.Length + "] for match [" + a_MatchID + "]." );
			SecurePlayerPrefs.SetString( "AGDC_" + a_MatchID, dataStr );
		}
		catch( Exception e )
		{
			Debug.LogWarning( "Exception caught saving match bytes - " + e.ToString() );
		}
	}

	public static byte[] LoadMatchDataLocally( Prime31.GKTurnBasedMatch a_Match )
	{
		return LoadMatchDataLocally( a_Match.matchId );
	}

	/// <summary>
	/// Reverses SaveMatchDataLocally. It returns null when the key is absent or when the stored
	/// text is not valid Base64, since the FormatException is caught.
	/// </summary>
	public static byte[] LoadMatchDataLocally( string a_MatchID )
	{
		try
		{
			if ( SecurePlayerPrefs.HasKey( "AGDC_" + a_MatchID ) == true )
			{
				string dataStr = SecurePlayerPrefs.GetString( "AGDC_" + a_MatchID, string.Empty, false );
				Debug.Log( "Trying to get bytes from saved string of [" + dataStr + "]..." );
				byte[] bytesLoaded = Convert.FromBase64String( dataStr );
				Debug.Log( "Loaded a total of [" + bytesLoaded.Length + "] bytes from the string!" );
				return bytesLoaded;
			}
			else
			{
				Debug.Log( "No saved match [" + a_MatchID + "]." );
			}
			return null;
		}
		catch( Exception e )
		{
			Debug.LogWarning( "Exception caught loading match bytes - " + e.ToString() );
			return null;
		}
	}

	private void GameCenterMatchesFailed( string a_Error )
	{
		Debug.LogError( "Error occured trying to load game center matches! Error = " + a_Error );
	}

	/// <summary>
	/// Makes the found match current in this class and in GameLevelAsyncManager, and applies any
	/// pending ranked or round-count settings keyed by its id. It then decides whether to load at
	/// once or wait for bytes.
	/// </summary>
	private void GameCenterFoundMatchmakerGame( Prime31.GKTurnBasedMatch a_Match )
	{
		Debug.Log( "################################\n\n" +
			       "Game Center Found Match at [" + DateTime.Now.ToLongTimeString() + "] " + 
			       "with seconds = [" + DateTime.Now.Second + "." + DateTime.Now.Millisecond + "].\n\n" +
			       "################################" );
		Debug.Log( "Game Center found a matchmaker game! " +
				   "Match = [" + a_Match + "]." );
		m_CurrentMatch = a_Match;
		m_CurrentMatchID = a_Match.matchId;

		GameLevelAsyncManager.m_CurrentGCMatch = m_CurrentMatch;

		if ( m_DoUpdateGameIsRanked == true &&
			 m_SetGameLoadingIsRanked == true )
		{
			GameLevelAsyncManager.SetIsRankedMatch( a_Match.matchId );
			m_DoUpdateGameIsRanked = false;
			m_SetGameLoadingIsRanked = false;
		}

		if ( m_SetGameLoadingNumRounds >= 0 )
		{
			GameLevelAsyncManager.SetNumRoundsForGame( a_Match.matchId, m_SetGameLoadingNumRounds );
			m_SetGameLoadingNumRounds = -1;
		}

		// newly created game?
		bool isNewGame = false;
		// Only the first participant is checked. A lastTurnDate earlier than 1971, such as a year
		// of 1 or 1970, marks the match as new.
		if ( a_Match.participants != null && a_Match.participants.Count > 0 )
		{
			Prime31.GKTurnBasedParticipant participant = a_Match.participants[0];
			if ( participant.lastTurnDate.Year < 1971 )
			{
				isNewGame = true;  
			}
		}

		if ( isNewGame == true )
		{
			// this is a new game - bytes will be empty anyway - load in now
			Debug.Log( "This is a new game - bytes will be empty anyway! Loading in now!" );
			// Empty bytes make StartLoadingIntoGameNow set the game data to null, so the game
			// starts fresh.
			StartLoadingIntoGameNow( a_Match.matchId, new byte[0] );
		}
		else
		{
			Debug.Log( "This is NOT a new game - seeing if you just received bytes for this match..." );

			// With no cached bytes, nothing more happens here. Bytes that arrive later go through
			// GameCenterMatchDataLoaded, which loads the match because it is current and has not
			// yet been entered.
			if ( m_LastBytesReceived != null )
			{
				// The bytes are decoded into a throwaway AsyncGameData only to read m_GameID and
				// compare it with the found match.
				AsyncGameData agd = new AsyncGameData();
				agd.LoadFromBytes( m_LastBytesReceived, true );
				if ( agd.m_GameID == a_Match.matchId )
				{
					Debug.Log( "The last game data bytes recevied have a match ID of [" + agd.m_GameID + "] which matches the match data just received! " +
							   "Loading up this game now! " +
							   "Match = " + a_Match );
					StartLoadingIntoGameNow( a_Match.matchId, m_LastBytesReceived );
				}
				else
				{
					Debug.Log( "The last game data bytes received have a match ID of [" + agd.m_GameID + "] which does NOT match " +
							   "the game just received! Waiting for the game data to load now and firing off another call to load bytes... " + 
							   "Match = [" + a_Match + "]." );
					ChangeMatch( a_Match );
					LoadCurrentMatch(); // get bytes anyway
				}
			}
		}
	}

	private void MatchRemoveFinished()
	{
		Debug.Log( "Finished removing a match!" );
	}

	private void MatchRemoveFailed( string a_Error )
	{
		Debug.Log( "Failed to remove match with error [" + a_Error + "]." );
	}

	/// <summary>
	/// Clears the current match, its id and the just-entered marker. Until a match is selected
	/// again, arriving bytes are not loaded and are only logged, unless a removal is pending.
	/// </summary>
	public static void ClearSavedActiveGameData()
	{
		if ( m_Instance != null )
		{
			m_Instance._ClearSavedActiveGameData();
		}
	}
	
	private void _ClearSavedActiveGameData()
	{
		m_CurrentMatch = null;
		m_CurrentMatchID = null;
		m_MatchJustLoadedInto = null;
	}

	/// <summary>
	/// Saved under "GCPC_" plus the playerId, using the player's own cache string. A null player or
	/// an empty id is skipped with a log line.
	/// </summary>
	public static void SaveGameCenterPlayerLocally( Prime31.GameCenterPlayer a_GameCenterPlayer )
	{
		try
		{
			if ( a_GameCenterPlayer != null &&
				 string.IsNullOrEmpty( a_GameCenterPlayer.playerId ) == false )
			{
				string saveStr = a_GameCenterPlayer.SaveToCacheString();
				SecurePlayerPrefs.SetString( "GCPC_" + a_GameCenterPlayer.playerId, saveStr );
			}
			else
			{
				Debug.Log( "Cant save null game center palyer locally!" );
			}
		}
		catch( Exception e )
		{
			Debug.LogWarning( "Exception caught Saving player - [" + e.ToString() + "]." );
		}
	}

	/// <summary>
	/// Returns null when the key is missing, when the stored string is empty, or when parsing
	/// throws.
	/// </summary>
	public static Prime31.GameCenterPlayer LoadGameCenterPlayerByIDLocally( string a_GameCenterID )
	{
		try
		{
			if ( SecurePlayerPrefs.HasKey( "GCPC_" + a_GameCenterID ) )
			{
				string loadStr = SecurePlayerPrefs.GetString( "GCPC_" + a_GameCenterID, string.Empty, false );
				if ( string.IsNullOrEmpty( loadStr ) == false )
				{
					return new Prime31.GameCenterPlayer( loadStr );
				}
				return null;
			}
			return null;
		}
		catch( Exception e )
		{
			Debug.LogWarning( "Exception caught Loading player - [" + e.ToString() + "]." );
			return null;
		}
	}

	/// <summary>
	/// Looks in memory first, then in local storage. A player loaded from storage is not added to
	/// m_AllGameCenterPlayers, so later calls for that id read storage again.
	/// </summary>
	private Prime31.GameCenterPlayer _GetGameCenterPlayerFromID( string a_GameCenterID )
	{
		if ( string.IsNullOrEmpty( a_GameCenterID ) == true )
		{
			return null;
		}

		foreach( Prime31.GameCenterPlayer player in m_AllGameCenterPlayers )
		{
			if ( player.playerId == a_GameCenterID )
			{
				return player;
			}
		}

		return LoadGameCenterPlayerByIDLocally( a_GameCenterID );
	}

	/// <summary>
	/// The static lookups return null when there is no instance.
	/// </summary>
	public static Prime31.GameCenterPlayer GetGameCenterPlayerFromID( string a_GameCenterID )
	{
		if ( m_Instance != null )
		{
			return m_Instance._GetGameCenterPlayerFromID( a_GameCenterID );
		}
		return null;
	}

	private List<Prime31.GameCenterPlayer> _GetAllGameCenterPlayerData()
	{
		return m_AllGameCenterPlayers;
	}

	public static List<Prime31.GameCenterPlayer> GetAllGameCenterPlayerData()
	{
		if ( m_Instance != null )
		{
			return m_Instance._GetAllGameCenterPlayerData();
		}
		return null;
	}

	private List<Prime31.GameCenterPlayer> _GetAllGameCenterFriendsData()
	{
		List<Prime31.GameCenterPlayer> friends = new List<Prime31.GameCenterPlayer>();
		return friends;
	}

	public static List<Prime31.GameCenterPlayer> GetAllGameCenterFriendsData()
	{
		if ( m_Instance != null )
		{
			return m_Instance._GetAllGameCenterFriendsData();
		}
		return null;
	}

	/// <summary>
	/// Walks backwards so that RemoveAt does not shift entries not yet checked. Every entry with
	/// the id is removed, not just the first.
	/// </summary>
	private void RemoveGameCenterMatchByID( string a_MatchID )
	{
		for( int matchIndex = m_AllGameCenterMatches.Count - 1; matchIndex >= 0; matchIndex-- )
		{
			if ( m_AllGameCenterMatches[matchIndex] != null &&
				 m_AllGameCenterMatches[matchIndex].matchId == a_MatchID )
			{
				m_AllGameCenterMatches.RemoveAt( matchIndex );
			}
		}
	}

	/// <summary>
	/// Returns the first match with the id, or null if there is none.
	/// </summary>
	private Prime31.GKTurnBasedMatch _GetGameCenterMatchFromID( string a_MatchID )
	{
		foreach( Prime31.GKTurnBasedMatch match in m_AllGameCenterMatches )
		{
			if ( match.matchId == a_MatchID )
			{
				return match;
			}
		}
		return null;
	}

	public static Prime31.GKTurnBasedMatch GetGameCenterMatchFromID( string a_MatchID )
	{
		if ( m_Instance != null )
		{
			return m_Instance._GetGameCenterMatchFromID( a_MatchID );
		}
		return null;
	}

	private List<Prime31.GKTurnBasedMatch> _GetAllGameCenterMatches()
	{
		return m_AllGameCenterMatches;
	}

	public static List<Prime31.GKTurnBasedMatch> GetAllGameCenterMatches()
	{
		if ( m_Instance != null )
		{
			return m_Instance._GetAllGameCenterMatches();
		}
		return null;
	}

	/// <summary>
	/// Requests rankings for each participant that has a player id, logs every participant, then
	/// sets the current match in this class and in GameLevelAsyncManager. m_MatchJustLoadedInto is
	/// left unchanged.
	/// </summary>
	private void _ChangeMatch( Prime31.GKTurnBasedMatch a_Match )
	{
		Debug.Log( "Changing match to [" + a_Match + "], [" + a_Match.matchId + "]. " +
				   "Going to load all the scores for all participants now..." );

		string participantsStr = "Participants:";
		if ( a_Match.participants != null )
		{
			foreach ( Prime31.GKTurnBasedParticipant participant in a_Match.participants )
			{
				if ( participant != null &&
					 string.IsNullOrEmpty( participant.playerId ) == false )
				{
					GameCenterAsyncRankingManager.GetScoresForPlayerID( participant.playerId );
				}
				else
				{
					Debug.Log( "Cannot get participants scores because they are null or have a null player id!" );
				}

				participantsStr = participantsStr + "\n" +
								  participant.playerId + ", " +
								  participant.status + ", " +
								  participant.matchOutcome + ", " +
								  participant.lastTurnDate;
			}
		}
		Debug.Log( participantsStr );

		m_CurrentMatch = a_Match;
		m_CurrentMatchID = a_Match.matchId;

		GameLevelAsyncManager.m_CurrentGCMatch = m_CurrentMatch;
	}

	public static void ChangeMatch( Prime31.GKTurnBasedMatch a_Match )
	{
		if ( m_Instance != null )
		{
			m_Instance._ChangeMatch( a_Match );
		}
	}

	/// <summary>
	/// Only logs the current match id.
	/// </summary>
	private void _LoadCurrentMatch()
	{
		Debug.Log( "Loading current match of [" + m_CurrentMatchID + "]." );
	}

	public static void LoadCurrentMatch()
	{
		if ( m_Instance != null )
		{
			m_Instance._LoadCurrentMatch();
		}
	}

	/// <summary>
	/// The removal event is raised before any state changes, so listeners still see the match. The
	/// match is then marked for removal and made current, so the next bytes to arrive finish the
	/// removal in GameCenterMatchDataLoaded.
	/// </summary>
	private void _RemoveMatch( Prime31.GKTurnBasedMatch a_Match )
	{
		if ( a_Match == null )
		{
			Debug.LogWarning( "Cannot remove match if it is null!" );
			return;
		}

		OnMatchBeingRemovedEvent( a_Match );

		m_MatchToBeRemoved = a_Match;

		ChangeMatch( a_Match );
	}

	/// <summary>
	/// Removes the match from the cached list and clears the pending-removal marker, the current
	/// match fields and GameLevelAsyncManager's current match. Copies saved in SecurePlayerPrefs
	/// are kept.
	/// </summary>
	private void CompleteRemovingMatchFromGamecenter( Prime31.GKTurnBasedMatch a_Match )
	{
		Debug.Log( "Finishing removing match from gamecenter... - [" + a_Match + "]" );
		RemoveGameCenterMatchByID( a_Match.matchId );

		m_MatchToBeRemoved = null;

		_ClearSavedActiveGameData();

		GameLevelAsyncManager.m_CurrentGCMatch = null;
	}

	public static void RemoveMatch( Prime31.GKTurnBasedMatch a_Match )
	{
		if ( m_Instance != null )
		{
			m_Instance._RemoveMatch( a_Match );
		}
	}

	/// <summary>
	/// An unknown id gives a null match, which _RemoveMatch logs and ignores.
	/// </summary>
	public static void RemoveMatch( string a_MatchID )
	{
		RemoveMatch( GetGameCenterMatchFromID( a_MatchID ) );
	}
}
