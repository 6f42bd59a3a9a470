/// <summary>
/// The game server client's leaderboard names. Nothing in the game sends a request yet, so no sender is
/// here.
/// </summary>
public static class JALVIBEXServerCommunication
{
	public enum LeaderboardId
	{
		Unknown = -1,
		Easy = 0,
		Hard = 1
	}

	/// <summary>
	/// The leaderboard for its name or number as the server sends it; Unknown when it is neither.
	/// </summary>
	public static LeaderboardId GetLeaderboardIdFromString(string a_Leaderboard)
	{
		LeaderboardId l_Leaderboard;
		if (System.Enum.TryParse(a_Leaderboard, true, out l_Leaderboard) && System.Enum.IsDefined(typeof(LeaderboardId), l_Leaderboard))
		{
			return l_Leaderboard;
		}
		return LeaderboardId.Unknown;
	}
}
