/*
 * Checks the server reply path and a few menu components. Replies are pushed into
 * ServerResponseQueue, from any thread, and JALVIBEXServerManager raises its static events for
 * them on the next EngineHost.Step, handing each handler its request's RequestData; the Process
 * methods can also be called directly on a reply string. The remaining tests cover the text and
 * numeric views of scores, the gift picture loader, ad start-up and the order of the menu taunts,
 * each driven by stepping frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServerAndMenuTests : EngineTest
{
	/// <summary>
	/// Builds a request with a message type and optional data, which the manager passes back to the
	/// event handlers.
	/// </summary>
	private static ServerStateObject Request(ServerMessageType a_Type, object a_Data = null)
	{
		ServerStateObject l_Request = new ServerStateObject();
		l_Request.MessageType = a_Type;
		l_Request.RequestData = a_Data;
		return l_Request;
	}

	[Fact]
	public void RepliesFromAnotherThreadReachTheGameOnTheNextUpdate()
	{
		new GameObject("Server").AddComponent<JALVIBEXServerManager>();
		List<UserDetails> l_Logins = new List<UserDetails>();
		List<string> l_Errors = new List<string>();
		Action<ServerStateObject, UserDetails> l_OnLogin = (s, u) => l_Logins.Add(u);
		Action<ServerStateObject, string, string> l_OnError = (s, r, e) => l_Errors.Add(e);
		// The events are static, so each handler is removed in finally; otherwise it would keep
		// firing in later tests.
		JALVIBEXServerManager.OnUserLogin += l_OnLogin;
		JALVIBEXServerManager.OnServerResponseError += l_OnError;
		try
		{
			// Wait blocks until both replies are queued from the worker thread, so the assertions
			// below see a full queue.
			Task.Run(() =>
			{
				ServerResponseQueue.AddNewServerResponse(Request(ServerMessageType.UserLogin), "UserLogin|0|U1|Ann|D1|0|");
				ServerResponseQueue.AddNewServerResponseError(Request(ServerMessageType.GameList), "", "timed out");
			}).Wait();
			// Queuing alone raises nothing; the login and the error arrive only during the next
			// step.
			Assert.Empty(l_Logins);
			EngineHost.Step();
			Assert.Equal("Ann", l_Logins.Single().m_ScreenName);
			Assert.Equal(new[] { "timed out" }, l_Errors);

			// A login reply cut short after the user ID raises no second login.
			ServerResponseQueue.AddNewServerResponse(Request(ServerMessageType.UserLogin), "UserLogin|0|U1");
			EngineHost.Step();
			Assert.Single(l_Logins);
		}
		finally
		{
			JALVIBEXServerManager.OnUserLogin -= l_OnLogin;
			JALVIBEXServerManager.OnServerResponseError -= l_OnError;
		}
	}

	[Fact]
	public void EachReplyTypeRaisesItsEventWithTheRequestsData()
	{
		new GameObject("Server").AddComponent<JALVIBEXServerManager>();
		UserDetails l_User = new UserDetails { m_UserID = "U9" };
		LeaderboardRetrievalRequest l_Query = new LeaderboardRetrievalRequest();
		List<object> l_Seen = new List<object>();
		Action<ServerStateObject, UserDetails> l_OnCreated = (s, u) => l_Seen.Add(u);
		Action<ServerStateObject, string> l_OnFriend = (s, n) => l_Seen.Add(n);
		Action<ServerStateObject, LeaderboardEntry[], LeaderboardRetrievalRequest> l_OnList = (s, e, r) => l_Seen.Add(r);
		JALVIBEXServerManager.OnUserCreated += l_OnCreated;
		JALVIBEXServerManager.OnFriendApproved += l_OnFriend;
		JALVIBEXServerManager.OnLeaderboardList += l_OnList;
		try
		{
			// Three reply types queued together; one step raises each event with the data its
			// request carried, in the order queued.
			ServerResponseQueue.AddNewServerResponse(Request(ServerMessageType.UserCreate, l_User), "UserCreate|0");
			ServerResponseQueue.AddNewServerResponse(Request(ServerMessageType.FriendApprove, "bob"), "FriendApprove|0");
			ServerResponseQueue.AddNewServerResponse(Request(ServerMessageType.LeaderboardList, l_Query), "LeaderboardList|0|0");
			EngineHost.Step();
			Assert.Equal(new object[] { l_User, "bob", l_Query }, l_Seen);
		}
		finally
		{
			JALVIBEXServerManager.OnUserCreated -= l_OnCreated;
			JALVIBEXServerManager.OnFriendApproved -= l_OnFriend;
			JALVIBEXServerManager.OnLeaderboardList -= l_OnList;
		}
	}

	[Fact]
	public void ASecondManagerRemovesItself()
	{
		GameObject l_First = new GameObject("Server");
		l_First.AddComponent<JALVIBEXServerManager>();
		GameObject l_Second = new GameObject("Server2");
		l_Second.AddComponent<JALVIBEXServerManager>();
		EngineHost.Step();
		// Unity's == reports a destroyed object as null, so after one step the second manager's
		// object is gone while the first stays the instance.
		Assert.True(l_Second == null);
		Assert.Same(l_First.GetComponent<JALVIBEXServerManager>(), JALVIBEXServerManager.m_Instance);
	}

	[Fact]
	public void ReplyLayoutsParse()
	{
		// After the type and status a login reply carries the user ID, screen name and device ID.
		UserDetails l_Login = JALVIBEXServerManager.ProcessUserLogin(Request(ServerMessageType.UserLogin), "UserLogin|0|U1|Ann|D1|2|x", false);
		Assert.Equal("U1", l_Login.m_UserID);
		Assert.Equal("D1", l_Login.m_DeviceID);

		// After the count 2 come ID and email pairs; the second user's email is b@x.
		List<UserDetails> l_Found = JALVIBEXServerManager.ProcessFriendSearch(Request(ServerMessageType.FriendSearch), "FriendSearch|0|2|U1|a@x|U2|b@x", false);
		Assert.Equal(new[] { "b@x" }, l_Found.Skip(1).Select(u => u.m_Email));

		List<JALVIBEXServerFriendRequest> l_Requests = JALVIBEXServerManager.ProcessFriendRequests(Request(ServerMessageType.FriendRequests, 1),
			"FriendRequests|1|2|t0|t1|N|U1|hello|t2|A|U2", false);
		Assert.Equal(FriendRequestStatus.NewFriendRequest, l_Requests[0].m_Status);
		Assert.Equal("hello", l_Requests[0].m_Message);
		Assert.Equal("U2", l_Requests[1].m_UserID);
		Assert.Equal(FriendRequestStatus.AcceptedRequest, l_Requests[1].m_Status);

		// The players follow the game data string, each with its user ID and role.
		GameData l_Game = JALVIBEXServerManager.ProcessGameUpdate(Request(ServerMessageType.GameUpdate), "GameUpdate|0|G1|2|v3|state|x|U1|C|x|U2|D", false);
		Assert.Equal("state", l_Game.m_GameData);
		Assert.Equal(new[] { "U1", "U2" }, l_Game.m_Players.Select(p => p.m_UserID));
		Assert.Equal("D", l_Game.m_Players[1].m_Role);

		List<GameData> l_Games = JALVIBEXServerManager.ProcessGameList(Request(ServerMessageType.GameList), "GameList|0|2|x|x|G1|v1|A|x|G2|v2|F", false);
		Assert.Equal(new[] { "G1", "G2" }, l_Games.Select(g => g.m_GameID));
		Assert.Equal("F", l_Games[1].m_Status);

		GameData l_Submitted = JALVIBEXServerManager.ProcessGameSubmit(Request(ServerMessageType.GameSubmit), "GameSubmit|0|G7|v1", false);
		Assert.Equal("G7", l_Submitted.m_GameID);

		LeaderboardEntry[] l_Entries = JALVIBEXServerManager.ProcessLeaderboardList(Request(ServerMessageType.LeaderboardList),
			"LeaderboardList|0|2|0|U1|Ann|Hard|1500|*|*|*|1|0|U2|Bob|0|12.5|s|*|*|x", false);
		Assert.Equal(JALVIBEXServerCommunication.LeaderboardId.Hard, l_Entries[0].m_Leaderboard);
		Assert.Equal(1500, l_Entries[0].ScoreInt);
		Assert.Equal(1, l_Entries[0].m_Rank);
		Assert.Equal(JALVIBEXServerCommunication.LeaderboardId.Easy, l_Entries[1].m_Leaderboard);
		Assert.Equal(12.5, l_Entries[1].ScoreDouble);
		Assert.Equal(0, l_Entries[1].m_Rank);

		// A game update with a zero count and nothing after it, and a leaderboard list with no
		// count, both parse to null.
		Assert.Null(JALVIBEXServerManager.ProcessGameUpdate(Request(ServerMessageType.GameUpdate), "GameUpdate|0|G1|0|v3", false));
		Assert.Null(JALVIBEXServerManager.ProcessLeaderboardList(Request(ServerMessageType.LeaderboardList), "LeaderboardList|0", false));
	}

	[Fact]
	public void ScoresAreTextWithNumericViews()
	{
		// The constructor stores the score as text and fills the unused segment with "*".
		LeaderboardSubmit l_Submit = new LeaderboardSubmit(JALVIBEXServerCommunication.LeaderboardId.Easy, 123);
		Assert.Equal("123", l_Submit.m_Score);
		Assert.Equal("*", l_Submit.m_Segment3);
		Assert.Equal(123L, l_Submit.ScoreLong);
		l_Submit.m_Score = "high";
		// Text that is not a number gives -1 from each numeric view, as does a null score; "2.5"
		// gives 2.5 as a float and 2 as an int.
		Assert.Equal(-1, l_Submit.ScoreInt);
		Assert.Equal(-1, l_Submit.ScoreLong);
		LeaderboardEntry l_Entry = new LeaderboardEntry { m_Score = "2.5" };
		Assert.Equal(2.5f, l_Entry.ScoreFloat);
		Assert.Equal(2, l_Entry.ScoreInt);
		l_Entry.m_Score = null;
		Assert.Equal(-1, l_Entry.ScoreDouble);
	}

	[Fact]
	public void GiftPictureGoesOnEveryMaterialOfTheSpinningObject()
	{
		Material l_Shared = new Material();
		GameObject l_Gift = new GameObject("Gift");
		l_Gift.AddComponent<MeshRenderer>().sharedMaterials = new[] { l_Shared, new Material() };
		LoadSenderPicture l_Loader = l_Gift.AddComponent<LoadSenderPicture>();
		// The coroutine is started with a gift payload naming its sender.
		l_Loader.StartCoroutine(l_Loader.GiftReceived(new Dictionary<string, object> { { "from", "friend7" } }));
		Quaternion l_Start = l_Gift.transform.rotation;
		EngineHost.Step(2);
		// Two frames are enough for the gift to start spinning.
		Assert.NotEqual(l_Start, l_Gift.transform.rotation);
		// Renderer.materials hands back per-renderer copies, so every copy gets the sender's
		// picture while the shared material keeps no texture.
		Material[] l_Materials = l_Gift.GetComponent<Renderer>().materials;
		Assert.All(l_Materials, m => Assert.Equal("Picture of friend7", m.mainTexture.name));
		Assert.Null(l_Shared.mainTexture);
	}

	[Fact]
	public void AdsStartWithTheGameIDAndTestModeOff()
	{
		new GameObject("Ads").AddComponent<UnityAdManager>();
		// One step lets the ad manager start; it initialises with its game ID and test mode off.
		EngineHost.Step();
		Assert.True(Advertisement.isInitialized);
		Assert.Equal("YOUR_GAME_ID", Advertisement.gameId);
		Assert.False(Advertisement.testMode);
	}

	private static Animation Character(string a_Name, out AnimationClip a_Idle, out AnimationClip[] a_Taunts)
	{
		Animation l_Animation = new GameObject(a_Name).AddComponent<Animation>();
		// Clips are named after the character, so TauntStarts can find the taunt as the name plus
		// "Taunt"; each lasts 0.3 seconds.
		a_Idle = new AnimationClip { name = a_Name + "Idle", length = 0.3f };
		a_Taunts = new[] { new AnimationClip { name = a_Name + "Taunt", length = 0.3f } };
		l_Animation.AddClip(a_Idle, a_Idle.name);
		l_Animation.AddClip(a_Taunts[0], a_Taunts[0].name);
		return l_Animation;
	}

	// Steps a_Frames frames and lists each taunt as it starts.
	private static List<string> TauntStarts(int a_Frames, params Animation[] a_Characters)
	{
		List<string> l_Starts = new List<string>();
		// Holds the characters seen taunting on the last frame, so a taunt is listed once when it
		// starts and again only after it has stopped.
		HashSet<Animation> l_Taunting = new HashSet<Animation>();
		for (int i = 0; i < a_Frames; i++)
		{
			// One frame of 0.05 seconds.
			EngineHost.Step(1, 0.05f);
			foreach (Animation l_Character in a_Characters)
			{
				bool l_Now = l_Character.IsPlaying(l_Character.name + "Taunt");
				if (l_Now && l_Taunting.Add(l_Character)) l_Starts.Add(l_Character.name + "Taunt");
				if (!l_Now) l_Taunting.Remove(l_Character);
			}
		}
		return l_Starts;
	}

	private static MainMenuTauntAnimator MakeTaunts(float a_Delay, bool a_WithShaman)
	{
		MainMenuTauntAnimator l_Taunts = null;
		EngineHost.Build(() =>
		{
			l_Taunts = new GameObject("Taunts").AddComponent<MainMenuTauntAnimator>();
			if (a_WithShaman) l_Taunts.m_Shaman = Character("Shaman", out l_Taunts.m_ShamanIdle, out l_Taunts.m_ShamanTaunts).gameObject;
			l_Taunts.m_Dragon = Character("Dragon", out l_Taunts.m_DragonIdle, out l_Taunts.m_DragonTaunts).gameObject;
			// Only the minimum taunt delay is set here.
			l_Taunts.m_TauntDelayMin = a_Delay;
		});
		return l_Taunts;
	}

	[Fact]
	public void ShamanAndDragonTauntInTurnsSwappingEachCycle()
	{
		MainMenuTauntAnimator l_Taunts = MakeTaunts(2, true);
		// 140 frames of 0.05 seconds is 7 seconds; with a 2 second delay the dragon goes first,
		// then the shaman, and the next cycle swaps so the shaman leads.
		List<string> l_Order = TauntStarts(140, l_Taunts.m_Shaman.GetComponent<Animation>(), l_Taunts.m_Dragon.GetComponent<Animation>());
		Assert.Equal(new[] { "DragonTaunt", "ShamanTaunt", "ShamanTaunt", "DragonTaunt" }, l_Order);
	}

	[Fact]
	public void WithNoShamanTheDragonTakesBothTurns()
	{
		// 12 frames is 0.6 seconds, past the 0.5 second delay, so exactly one dragon taunt starts;
		// 6 frames later the dragon is back on idle, and the next second brings one more taunt.
		Animation l_Dragon = MakeTaunts(0.5f, false).m_Dragon.GetComponent<Animation>();
		Assert.Equal(new[] { "DragonTaunt" }, TauntStarts(12, l_Dragon));
		EngineHost.Step(6, 0.05f);
		Assert.True(l_Dragon.IsPlaying("DragonIdle"));
		Assert.Equal(new[] { "DragonTaunt" }, TauntStarts(20, l_Dragon));
	}
}
