/// <summary>
/// A player of an async game.
/// </summary>
public class AsyncPlayerData
{
	public int m_Knights;
}
