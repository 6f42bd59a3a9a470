using System;

/// <summary>
/// What reaching an experience level unlocks.
/// </summary>
[Serializable]
public class LevelUnlockables
{
	public SiegecraftTowerType[] m_UnlockedTowers = new SiegecraftTowerType[0];
}
