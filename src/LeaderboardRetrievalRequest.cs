/// <summary>
/// A leaderboard query, handed back with the entries so a listener can match the reply to its request.
/// </summary>
public class LeaderboardRetrievalRequest
{
}
