/// <summary>
/// A zone of an async game: its owner, defences and resources.
/// </summary>
public class AsyncZoneData
{
	public int m_ZoneIndex;
	public int m_OwnerID = -1;
	public int m_NumSheep;
	public int m_NumGold;
	public int m_NumWallResources;
	public int m_CurrentSpawnWave;
	public int[] m_ZoneTowerData = new int[0];
	public byte m_NumTowers;
	public bool m_HasBeenDefended;
}
