// Stand-in for the Play Games plug-in's leaderboard types, as the game calls them.
public class GoogleLeaderboard
{
	private readonly string m_LeaderboardId;

	public GoogleLeaderboard(string a_LeaderboardId) { m_LeaderboardId = a_LeaderboardId; }

	public string GetLeaderboardId() { return m_LeaderboardId; }
}

public class GoogleLeaderboardScore
{
}
