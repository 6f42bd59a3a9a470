// Stand-in for the Prime31 Game Center plug-in's data types: plain records of what the service reports.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
	public enum GKTurnBasedMatchOutcome { None, Quit, Won, Lost, Tied, TimeExpired, First, Second, Third, Fourth }
	public enum GKTurnBasedMatchStatus { Unknown, Open, Ended, Matching }
	public enum GKTurnBasedParticipantStatus { Unknown, Invited, Declined, Matching, Active, Done }

	public class GameCenterPlayer
	{
		public string playerId;
		public string alias;
		public string displayName;
		public bool isFriend;

		public GameCenterPlayer() { }

		// Reads back what SaveToCacheString wrote.
		public GameCenterPlayer(string a_CacheString)
		{
			GameCenterPlayer l_Saved = JsonSerializer.Deserialize<GameCenterPlayer>(a_CacheString, GameCenterJson.s_Options);
			playerId = l_Saved.playerId;
			alias = l_Saved.alias;
			displayName = l_Saved.displayName;
			isFriend = l_Saved.isFriend;
		}

		public string SaveToCacheString() { return JsonSerializer.Serialize(this, GameCenterJson.s_Options); }

		public override string ToString() { return "[GameCenterPlayer] " + playerId + " " + alias; }
	}

	public class GameCenterScore
	{
		public string category;
		public long value;
		public long context;
		public string formattedValue;
		public string playerId;
		public string alias;
		public DateTime date;
		public int rank;
		public bool isFriend;

		public override string ToString() { return "[GameCenterScore] " + category + " " + playerId + " " + value + " (" + context + ")"; }
	}

	public class GameCenterRetrieveScoresResult
	{
		public List<GameCenterScore> scores = new List<GameCenterScore>();
	}

	public class GameCenterLeaderboard
	{
		public string leaderboardId;
		public string title;
	}

	public class GameCenterAchievement
	{
		public string identifier;
		public bool completed;
		public float percentComplete;
	}

	public class GKTurnBasedParticipant
	{
		public string playerId;
		public GKTurnBasedParticipantStatus status;
		public GKTurnBasedMatchOutcome matchOutcome;
		public DateTime lastTurnDate;
	}

	public class GKTurnBasedMatch
	{
		public string matchId;
		public GKTurnBasedMatchStatus status;
		public List<GKTurnBasedParticipant> participants = new List<GKTurnBasedParticipant>();

		public static string listToJSON(List<GKTurnBasedMatch> a_Matches) { return JsonSerializer.Serialize(a_Matches, GameCenterJson.s_Options); }

		public static List<GKTurnBasedMatch> listFromJson(string a_Json) { return JsonSerializer.Deserialize<List<GKTurnBasedMatch>>(a_Json, GameCenterJson.s_Options); }

		public override string ToString() { return "[GKTurnBasedMatch] " + matchId + " " + status; }
	}

	internal static class GameCenterJson
	{
		internal static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };
	}
}
