/// <summary>
/// Fixed values shared by the game's scripts.
/// </summary>
public static class Constants
{
	// The single-player leaderboards whose scores are loaded for each player. Each level names its own
	// leaderboard in its LevelLoadData; none is listed here.
	public static readonly string[] ALL_GAME_CENTER_SINGLE_PLAYER_LEADERBOARDS = new string[0];
}
