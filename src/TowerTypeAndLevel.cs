/// <summary>
/// A tower in a build slot: its type and upgrade level.
/// </summary>
public struct TowerTypeAndLevel
{
	public SiegecraftTowerType m_SiegecraftTowerType;
	public int m_UpgradeLevel;
}
