using UnityEngine;

/// <summary>
/// The single-player tower picker: one entry a tower, shown once the player's experience level has
/// unlocked that tower; a tower no level unlocks is there from the start.
/// </summary>
public class TowerSelectScreenManager : MonoBehaviour
{
	public UnitTower[] m_Towers = new UnitTower[0];
	public GameObject[] m_TowerEntries = new GameObject[0];

	private void OnEnable ()
	{
		RefreshTowerSelectionList();
	}

	public void RefreshTowerSelectionList ()
	{
		for (int i = 0; i < m_TowerEntries.Length && i < m_Towers.Length; i++)
		{
			m_TowerEntries[i].SetActive(IsTowerUnlocked(m_Towers[i].m_SiegecraftTowerType));
		}
	}

	private static bool IsTowerUnlocked (SiegecraftTowerType a_Type)
	{
		if (ExperienceManager.m_Instance == null)
		{
			return false;
		}
		LevelUnlockables[] l_Unlockables = ExperienceManager.m_Instance.m_LevelUnlockables;
		for (int i = 0; i < l_Unlockables.Length; i++)
		{
			if (l_Unlockables[i] != null && System.Array.IndexOf(l_Unlockables[i].m_UnlockedTowers, a_Type) >= 0)
			{
				// Entry i is unlocked on reaching level i + 2.
				return i + 2 <= ExperienceManager.CurrentLevel;
			}
		}
		return true;
	}
}
