/*
 * Turns raw server replies into typed game events on Unity's main thread. Network code enqueues
 * ServerResponse objects into the static queues of ServerResponseQueue, and Update drains them
 * each frame and raises OnServerResponse or OnServerResponseError. While enabled, the instance
 * listens to those two events, logs each reply and hands it to a public static Process method
 * chosen by message type. That method splits the pipe-delimited reply, or reuses the data attached
 * to the request, and raises one typed event such as OnUserLogin or OnGameList. The Process
 * methods can also be called directly with a_FireEvent false to parse without notifying listeners.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class JALVIBEXServerManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and never cleared here; any later copy logs an error and destroys
	/// itself.
	/// </summary>
	public static JALVIBEXServerManager m_Instance;
	
	void Awake()
	{
		if (JALVIBEXServerManager.m_Instance == null)
		{
			JALVIBEXServerManager.m_Instance = this;
			// Keeps the manager, and with it the queue draining, alive across scene loads.
			GameObject.DontDestroyOnLoad(gameObject);
		}
		else
		{
			Debug.LogError("Instance of JALVIBEXServerManager already exists - destroying me!");
			GameObject.Destroy(gameObject);
		}
	}
	
	void OnEnable()
	{
		// The handlers are instance methods on static events, so pairing this with the removal in
		// OnDisable stops them outliving the component. While the component is disabled Update
		// does not run either, so replies stay queued until it is enabled again.
		OnServerResponse += ServerResponseReceived;
		OnServerResponseError += ServerResponseErrorReceived;
	}
	
	void OnDisable()
	{
		OnServerResponse -= ServerResponseReceived;
		OnServerResponseError -= ServerResponseErrorReceived;
	}
	
	void Update()
	{
		// Events are raised inside the lock, so network threads adding replies wait until the
		// whole queue is drained. Monitor locks are re-entrant, so a handler that enqueues a reply
		// on the main thread gets it processed in this same loop. Successful replies are always
		// handled before errors within a frame.
		lock (ServerResponseQueue.m_ServerResponses)
		{	
			while (ServerResponseQueue.m_ServerResponses.Count > 0)
			{
				ServerResponse l_ServerResponse = ServerResponseQueue.m_ServerResponses.Dequeue();
				// Fire event
				JALVIBEXServerManager.OnServerResponseEvent(l_ServerResponse.m_ServerStateObject, l_ServerResponse.m_Response);
			}
		}
		
		lock (ServerResponseQueue.m_ServerResponseErrors)
		{	
			while (ServerResponseQueue.m_ServerResponseErrors.Count > 0)
			{
				ServerResponse l_ServerResponseError = ServerResponseQueue.m_ServerResponseErrors.Dequeue();
				// Fire event
				JALVIBEXServerManager.OnServerResponseErrorEvent(l_ServerResponseError.m_ServerStateObject, l_ServerResponseError.m_Response, l_ServerResponseError.m_ErrorMessage);
			}
		}
	}
	
	///
	/// Events
	///
	
	// Server response and error event. The ServerStateObject contains a request string and enum type
    public static event Action<ServerStateObject, string> OnServerResponse;
    /// <summary>
    /// Each raiser checks for null so that an event with no subscribers is dropped instead of
    /// throwing NullReferenceException.
    /// </summary>
    private static void OnServerResponseEvent(ServerStateObject a_SSO, string a_Response)
    {
        if (OnServerResponse != null)
        	OnServerResponse(a_SSO, a_Response);
    }
    public static event Action<ServerStateObject, string, string> OnServerResponseError;
    private static void OnServerResponseErrorEvent(ServerStateObject a_SSO, string a_Response, string a_ErrorMessage)
    {
        if (OnServerResponseError != null)
        	OnServerResponseError(a_SSO, a_Response, a_ErrorMessage);
    }
    
    // New user created event
    public static event Action<ServerStateObject, UserDetails> OnUserCreated;
    private static void OnUserCreatedEvent(ServerStateObject a_SSO, UserDetails a_User)
    {
        if (OnUserCreated != null)
        	OnUserCreated(a_SSO, a_User);
    }
    
    // User login event
    public static event Action<ServerStateObject, UserDetails> OnUserLogin;
    private static void OnUserLoginEvent(ServerStateObject a_SSO, UserDetails a_User)
    {
        if (OnUserLogin != null)
        	OnUserLogin(a_SSO, a_User);
    }
    
    // User profiled updated event
    public static event Action<ServerStateObject, UserDetails> OnUserUpdated;
    private static void OnUserUpdatedEvent(ServerStateObject a_SSO, UserDetails a_User)
    {
        if (OnUserUpdated != null)
		        OnUserUpdated(a_SSO, a_User);
    }
    
    // Friend search results
    public static event Action<ServerStateObject, List<UserDetails>> OnFriendSearch;
    private static void OnFriendSearchEvent(ServerStateObject a_SSO, List<UserDetails> a_Friends)
    {
        if (OnFriendSearch != null)
        	OnFriendSearch(a_SSO, a_Friends);
    }
    
    // Friend added event
    public static event Action<ServerStateObject, string> OnFriendAdded;
    private static void OnFriendAddedEvent(ServerStateObject a_SSO, string a_Username)
    {
        if (OnFriendAdded != null)
        	OnFriendAdded(a_SSO, a_Username);
    }
    
    // Friend Requests
    public static event Action<ServerStateObject, List<JALVIBEXServerFriendRequest>, FriendRequestAction> OnFriendRequests;
    private static void OnFriendRequestsEvent(ServerStateObject a_SSO, List<JALVIBEXServerFriendRequest> a_FriendRequests, FriendRequestAction a_Action)
    {
        if (OnFriendRequests != null)
        	OnFriendRequests(a_SSO, a_FriendRequests, a_Action);
    }
    
    // Friend Approved event
    public static event Action<ServerStateObject, string> OnFriendApproved;
    private static void OnFriendApprovedEvent(ServerStateObject a_SSO, string a_Username)
    {
        if (OnFriendApproved != null)
        	OnFriendApproved(a_SSO, a_Username);
    }
    
    // Friend Updated event
    public static event Action<ServerStateObject, string> OnFriendUpdated;
    private static void OnFriendUpdatedEvent(ServerStateObject a_SSO, string a_Username)
    {
        if (OnFriendUpdated != null)
        	OnFriendUpdated(a_SSO, a_Username);
    }
    
    // Game Submitted event
    public static event Action<ServerStateObject, GameData> OnGameSubmitted;
    private static void OnGameSubmittedEvent(ServerStateObject a_SSO, GameData a_GameData)
    {
        if (OnGameSubmitted != null)
        	OnGameSubmitted(a_SSO, a_GameData);
    }
    
    // Game Update event
    public static event Action<ServerStateObject, GameData> OnGameUpdated;
    private static void OnGameUpdatedEvent(ServerStateObject a_SSO, GameData a_GameData)
    {
        if (OnGameUpdated != null)
        	OnGameUpdated(a_SSO, a_GameData);
    }
    
    // Game List event
    public static event Action<ServerStateObject, List<GameData>> OnGameList;
    private static void OnGameListEvent(ServerStateObject a_SSO, List<GameData> a_GameList)
    {
        if (OnGameList != null)
        	OnGameList(a_SSO, a_GameList);
    }
    
    // Leaderboard Submit event
    public static event Action<ServerStateObject, LeaderboardSubmit[]> OnLeaderboardSubmit;
    private static void OnLeaderboardSubmitEvent(ServerStateObject a_SSO, LeaderboardSubmit[] a_Submissions)
    {
        if (OnLeaderboardSubmit != null)
        	OnLeaderboardSubmit(a_SSO, a_Submissions);
    }
    
    // Leaderboard List event
    public static event Action<ServerStateObject, LeaderboardEntry[], LeaderboardRetrievalRequest> OnLeaderboardList;
    private static void OnLeaderboardListEvent(ServerStateObject a_SSO, LeaderboardEntry[] a_Entries, LeaderboardRetrievalRequest a_Request)
    {
        if (OnLeaderboardList != null)
        	OnLeaderboardList(a_SSO, a_Entries, a_Request);
    }
	
	///
	/// Events listeners
	///
	
	/// <summary>
	/// Server responses appear here
	/// </summary>
	/// <param name='a_SSO'>
	/// Server state object. Contains (request string, request type, response string)
	/// </param>
	/// <param name='a_Response'>
	/// Raw string response from server.
	/// </param>
	private void ServerResponseReceived(ServerStateObject a_SSO, string a_Response)
	{
		Log(a_SSO, "Got Response [" + a_Response + "] from request [" + a_SSO.RequestString + "].");
		// Only the message type stored on the request picks the parser; the reply text is not
		// inspected to find its type.
		switch (a_SSO.MessageType)
		{
		case ServerMessageType.UserCreate:
			{
				ProcessUserCreate(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.UserLogin:
			{
				ProcessUserLogin(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.UserUpdate:
			{
				ProcessUserUpdate(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.UserGetProfile:
			{
				ProcessUserGetProfile(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.FriendSearch:
			{
				ProcessFriendSearch(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.FriendAdd:
			{
				ProcessFriendAdd(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.FriendRequests:
			{
				ProcessFriendRequests(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.FriendApprove:
			{
				ProcessFriendApprove(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.FriendUpdate:
			{
				ProcessFriendUpdate(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.GameSubmit:
			{
				ProcessGameSubmit(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.GameUpdate:
			{
				ProcessGameUpdate(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.GameList:
			{
				ProcessGameList(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.LeaderboardSubmit:
			{
				ProcessLeaderboardSubmit(a_SSO, a_Response, true);
			}
			break;
		case ServerMessageType.LeaderboardList:
			{
				ProcessLeaderboardList(a_SSO, a_Response, true);
			}
			break;
		default:
			{
				// Any type without a case here is only logged and raises no typed event.
				LogWarning(a_SSO, "No function ready to process this server request type!");
			}
			break;
		}
	}
	
	/// <summary>
	/// Server error messages appear here.
	/// This can be either a connection failure or
	/// an actual error server side.
	/// </summary>
	/// <param name='a_SSO'>
	/// Server state object. Contains (request string, request type, response string)
	/// </param>
	/// <param name='a_Response'>
	/// Raw string response from server.
	/// </param>
	/// <param name='a_ErrorMessage'>
	/// String error returned from server.
	/// </param>
	private void ServerResponseErrorReceived(ServerStateObject a_SSO, string a_Response, string a_ErrorMessage)
	{
		// Errors are only logged. No typed event such as OnUserLogin fires for a failed request,
		// so a listener waiting for one hears nothing.
		LogWarning(a_SSO, "Got Error [" + a_ErrorMessage + "] with response [" + a_Response + "] from request [" + a_SSO.RequestString + "].");
	}
	
	///
	/// Debug logging
	///
	
	static void Log(ServerStateObject a_SSO, string a_Message)
	{
		// Prefixes each message with the request's message type so that logs from interleaved
		// requests can be told apart.
		Debug.Log("[" + a_SSO.MessageType + "] - " + a_Message);
	}
	
	static void LogWarning(ServerStateObject a_SSO, string a_Message)
	{
		Debug.LogWarning("[" + a_SSO.MessageType + "] - " + a_Message);
	}
	
	static void LogError(ServerStateObject a_SSO, string a_Message)
	{
		Debug.LogError("[" + a_SSO.MessageType + "] - " + a_Message);
	}
	
	///
	/// Response Processing
	///
	
	public static UserDetails ProcessUserCreate(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// The reply text is ignored; the created user is the UserDetails attached to the request,
		// and the as-cast yields null if anything else was attached.
		UserDetails l_User = a_SSO.RequestData as UserDetails;
		if (a_FireEvent)
			OnUserCreatedEvent(a_SSO, l_User);
		
		return l_User;
	}
	
	public static UserDetails ProcessUserLogin(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// [MessageType] | [UserID] | [ScreenName] | [DeviceID] | [ExtraFields() :/ 3ea. & Entries]
		string[] l_Split = a_Response.Split('|');
		// Check response is valid
		if (l_Split.Length < 7)
		{
			LogError(a_SSO, "Response split not large enough! Needed at least 7 parameters, got " + l_Split.Length + ".");
			// Malformed replies return null before any event fires, so listeners never see them;
			// the other parsers below follow the same rule.
			return null;
		}
		
		UserDetails l_User = new UserDetails();
		// Fields are read from piece 2 onward and at least seven pieces are required. For example,
		// "t|x|u1|Ann|d9|0|" (the trailing pipe supplies an empty seventh piece) yields user u1,
		// screen name Ann and device d9.
		l_User.m_UserID = l_Split[2];
		l_User.m_ScreenName = l_Split[3];
		l_User.m_DeviceID = l_Split[4];
		int l_ExtraFields = 0;
		// A non-numeric count leaves l_ExtraFields at 0. The extra fields are only counted in the
		// log, never read.
		int.TryParse(l_Split[5], out l_ExtraFields);
		if ((l_ExtraFields) > 0)
		{
			Log(a_SSO, "Has " + l_ExtraFields + " extra login details.");
		}
		if (a_FireEvent)
			OnUserLoginEvent(a_SSO, l_User);
			
		return l_User;
	}
	
	public static UserDetails ProcessUserUpdate(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// Like ProcessUserCreate, this echoes the request's attached UserDetails and ignores the
		// reply.
		UserDetails l_User = a_SSO.RequestData as UserDetails;
		if (a_FireEvent)
			OnUserUpdatedEvent(a_SSO, l_User);
		
		return l_User;
	}
	
	public static void ProcessUserGetProfile(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
	}
	
	public static List<UserDetails> ProcessFriendSearch(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// [MessageType] | [NoOfResults] | [UserID_1] | [Email_1] | [UserID_2] | [Email_2] | ... | [UserID_n] | [Email_n]
		string[] l_Split = a_Response.Split('|');
		// Check response is valid
		if (l_Split.Length < 3)
		{
			LogError(a_SSO, "Response split not large enough! Needed at least 3 parameters, got " + l_Split.Length + ".");
			return null;
		}
		
		List<UserDetails> l_SearchResults = new List<UserDetails>();
		int l_NoOfResults = 0;
		// Result i occupies pieces 2i+3 and 2i+4, so a count of 2 reads IDs from pieces 3 and 5
		// and emails from pieces 4 and 6. The count is not compared with the number of pieces, so
		// a larger count throws IndexOutOfRangeException, and a non-numeric count gives an empty
		// list.
		int.TryParse(l_Split[2], out l_NoOfResults);
		for (int i=0; i<l_NoOfResults; ++i)
		{
			UserDetails l_User = new UserDetails();
			l_User.m_UserID = l_Split[(2*i)+3];
			l_User.m_Email = l_Split[(2*i)+4];
			l_SearchResults.Add(l_User);
		}
		if (a_FireEvent)
			OnFriendSearchEvent(a_SSO, l_SearchResults);
		
		return l_SearchResults;
	}
	
	public static string ProcessFriendAdd(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// Echoes the string attached to the request; the reply is not parsed.
		string l_Username = a_SSO.RequestData as string;
		if (a_FireEvent)
			OnFriendAddedEvent(a_SSO, l_Username);
		
		return l_Username;
	}
	
	public static List<JALVIBEXServerFriendRequest> ProcessFriendRequests(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// [MessageType] | [a_Action enum] | [NoOfResults] | [DateTimeOfFirstCheck] | [DateTimeOfLastCheck] | [Status_1] | [UserID_1] | ... | [Status_n] | [UserID_n]
		string[] l_Split = a_Response.Split('|');
		// Check response is valid
		if (l_Split.Length < 4)
		{
			LogError(a_SSO, "Response split not large enough! Needed at least 4 parameters, got " + l_Split.Length + ".");
			return null;
		}
		
		// The attached request data must unbox to int or the cast throws. The resulting action
		// goes to listeners unchanged.
		FriendRequestAction l_Action = (FriendRequestAction)((int)a_SSO.RequestData);
		
		List<JALVIBEXServerFriendRequest> l_RequestList = new List<JALVIBEXServerFriendRequest>();
		int l_NoOfResults = 0;
		int.TryParse(l_Split[2], out l_NoOfResults);
		// Records vary in length, so a cursor replaces fixed strides. Each record skips the piece
		// at the cursor, then reads a status and a user ID, plus a message for new or rejected
		// requests. For a new request followed by an accepted one: piece 4 is skipped, pieces 5–7
		// give the first record, piece 8 is skipped, and pieces 9–10 give the second.
		int l_CurrentString = 4;
		for (int i=0; i<l_NoOfResults; ++i)
		{
			++l_CurrentString;	// Skip datetime
			JALVIBEXServerFriendRequest l_Request = new JALVIBEXServerFriendRequest();
			// StatusString maps the letter to m_Status. An unknown letter leaves the default
			// value, and that value then decides whether a message piece is consumed, which shifts
			// every later record.
			l_Request.StatusString = l_Split[l_CurrentString++];	// Status
			l_Request.m_UserID = l_Split[l_CurrentString++];		// UserID
			// If we have just received new requests
			if ((l_Request.m_Status == FriendRequestStatus.NewFriendRequest) || (l_Request.m_Status == FriendRequestStatus.RejectedRequest))
			{
				// Still expecting a message
				l_Request.m_Message = l_Split[l_CurrentString++];
			}
						
			l_RequestList.Add(l_Request);
		}
		
		if (a_FireEvent)
			OnFriendRequestsEvent(a_SSO, l_RequestList, l_Action);
		
		return l_RequestList;
	}
	
	public static string ProcessFriendApprove(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// Echoes the string attached to the request; the reply is not parsed.
		string l_UserName = a_SSO.RequestData as string;
		if (a_FireEvent)
			OnFriendApprovedEvent(a_SSO, l_UserName);
		
		return l_UserName;
	}
	
	public static string ProcessFriendUpdate(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// Echoes the string attached to the request; the reply is not parsed.
		string l_Username = a_SSO.RequestData as string;
		if (a_FireEvent)
			OnFriendUpdatedEvent(a_SSO, l_Username);
		
		return l_Username;
	}
	
	public static GameData ProcessGameSubmit(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// [MessageType] | [GameID] | [Version]
		string[] l_Split = a_Response.Split('|');
		// Check response is valid
		if (l_Split.Length < 4)
		{
			LogError(a_SSO, "Response split not large enough! Needed at least 4 parameters, got " + l_Split.Length + ".");
			return null;
		}
		
		// Return GameData with GameID
		GameData l_GameData = new GameData();
		// Four pieces are required, but only two are used: the game ID at piece 2 and the version
		// at piece 3.
		l_GameData.m_GameID = l_Split[2];
		l_GameData.m_Version = l_Split[3];
		if (a_FireEvent)
			OnGameSubmittedEvent(a_SSO, l_GameData);
		
		return l_GameData;
	}
	
	public static GameData ProcessGameUpdate(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// [MessageType] | [GameID] | [NoOfPlayers] | [CurrentVersionNo] | [GameData] | [Player_1_UserID] | [Role_1] | ... | [Player_n_UserID] | [Role_n]
		string[] l_Split = a_Response.Split('|');
		// Check response is valid
		if (l_Split.Length < 6)
		{
			LogError(a_SSO, "Response split not large enough! Needed at least 6 parameters, got " + l_Split.Length + ".");
			return null;
		}
		
		GameData l_GameData = new GameData();
		// Header layout: game ID at piece 2, player count at 3, version at 4 and game data at 5.
		l_GameData.m_GameID = l_Split[2];
		int l_NoOfPlayers = 0;
		int.TryParse(l_Split[3], out l_NoOfPlayers);
		l_GameData.m_Version = l_Split[4];
		l_GameData.m_GameData = l_Split[5];
		l_GameData.m_Players = new List<GameData.GamePlayer>();
		// Player i is read from pieces 3i+7 and 3i+8, so piece 6 and every third piece after it
		// are skipped. Player 0 uses pieces 7 and 8, and player 1 uses pieces 10 and 11. An
		// oversized count throws IndexOutOfRangeException.
		for (int i=0; i<l_NoOfPlayers; ++i)
		{
			GameData.GamePlayer l_GamePlayer = new GameData.GamePlayer();
			l_GamePlayer.m_UserID = l_Split[(3*i)+7];
			l_GamePlayer.RoleString = l_Split[(3*i)+8];
			l_GameData.m_Players.Add(l_GamePlayer);
		}
		if (a_FireEvent)
			OnGameUpdatedEvent(a_SSO, l_GameData);
		
		return l_GameData;
	}
	
	public static List<GameData> ProcessGameList(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// [MessageType] | [NoOfResults] | [GameID_1] | [Version_1] | [Status_1] | ... | [GameID_n] | [Version_n] | [Status_n]
		string[] l_Split = a_Response.Split('|');
		// Check response is valid
		if (l_Split.Length < 4)
		{
			LogError(a_SSO, "Response split not large enough! Needed at least 4 parameters, got " + l_Split.Length + ".");
			return null;
		}
		
		List<GameData> l_GameList = new List<GameData>();
		int l_NoOfResults = 0;
		int.TryParse(l_Split[2], out l_NoOfResults);
		for (int i=0; i<l_NoOfResults; ++i)
		{
			GameData l_GameData = new GameData();
			// Each game spans four pieces starting at 4i+4, and the first of those is skipped.
			// Game 0 reads pieces 5, 6 and 7, game 1 reads 9, 10 and 11, and piece 3 is never
			// read.
			l_GameData.m_GameID = l_Split[4*i + 5];
			l_GameData.m_Version = l_Split[4*i + 6];
			l_GameData.GameStatusString = l_Split[4*i + 7];
			l_GameList.Add(l_GameData);
		}
		
		if (a_FireEvent)
			OnGameListEvent(a_SSO, l_GameList);
		
		return l_GameList;
	}
	
	public static LeaderboardSubmit[] ProcessLeaderboardSubmit(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// Echoes the submitted scores attached to the request; the reply text is not checked.
		LeaderboardSubmit[] l_SubmittedScores = a_SSO.RequestData as LeaderboardSubmit[];
		if (a_FireEvent)
			OnLeaderboardSubmitEvent(a_SSO, l_SubmittedScores);
		
		return l_SubmittedScores;
	}
	
	public static LeaderboardEntry[] ProcessLeaderboardList(ServerStateObject a_SSO, string a_Response, bool a_FireEvent = true)
	{
		// [MessageType] | [0] | [NoOfEntries] | [0 | UserID | ScreenName | LeaderboardID | Score | Segment_1 | Segment_2 | Segment_3 | RANK]...[NoOfEntries]
		string[] l_Split = a_Response.Split('|');
		// Check response is valid
		if (l_Split.Length < 3)
		{
			LogError(a_SSO, "Response split not large enough! Needed at least 3 parameters, got " + l_Split.Length + ".");
			return null;
		}
		
		int l_NoOfEntries = 0;
		int.TryParse(l_Split[2], out l_NoOfEntries);
		// A count of 0 or an unparsable count gives an empty array; a negative count makes the
		// allocation throw OverflowException.
		LeaderboardEntry[] l_Entries = new LeaderboardEntry[l_NoOfEntries];
		for (int i=0; i<l_NoOfEntries; ++i)
		{
			LeaderboardEntry l_Entry = new LeaderboardEntry();
			int l_EntrySplitSize = 9;

			// Each entry spans nine pieces starting at 3+9i, and the first of them is skipped.
			// Entry 0 reads pieces 4 to 11 and entry 1 reads pieces 13 to 20.
			l_Entry.m_UserID = l_Split[4 + (i*l_EntrySplitSize)];
			l_Entry.m_ScreenName = l_Split[5 + (i*l_EntrySplitSize)];
			l_Entry.m_Leaderboard = JALVIBEXServerCommunication.GetLeaderboardIdFromString(l_Split[6 + (i*l_EntrySplitSize)]);
			l_Entry.m_Score = l_Split[7 + (i*l_EntrySplitSize)];
			l_Entry.m_Segment1 = l_Split[8 + (i*l_EntrySplitSize)];
			l_Entry.m_Segment2 = l_Split[9 + (i*l_EntrySplitSize)];
			l_Entry.m_Segment3 = l_Split[10 + (i*l_EntrySplitSize)];
			int l_Rank = 0;
			// An unparsable rank leaves m_Rank at 0.
			if (int.TryParse(l_Split[11 + (i*l_EntrySplitSize)], out l_Rank))
			{
				l_Entry.m_Rank = l_Rank;
			}
			
			l_Entries[i] = (l_Entry);
		}
		if (a_FireEvent)
		{
			// The originating request is read only when the event fires; it arrives as null if the
			// attached data was not a LeaderboardRetrievalRequest.
			LeaderboardRetrievalRequest l_Request = a_SSO.RequestData as LeaderboardRetrievalRequest;
			OnLeaderboardListEvent(a_SSO, l_Entries, l_Request);
		}
		
		return l_Entries;
	}
}
