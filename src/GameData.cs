using System.Collections.Generic;

/// <summary>
/// An async game held by the game server: its version, state and players, with the status and role
/// codes as the server sends them.
/// </summary>
public class GameData
{
	public class GamePlayer
	{
		public string m_UserID;
		public string m_Role;

		public string RoleString
		{
			set { m_Role = value; }
		}
	}

	public string m_GameID;
	public string m_Version;
	public string m_GameData;
	public string m_Status;
	public List<GamePlayer> m_Players = new List<GamePlayer>();

	public string GameStatusString
	{
		set { m_Status = value; }
	}
}
