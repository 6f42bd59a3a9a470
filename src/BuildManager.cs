using UnityEngine;

/// <summary>
/// The level's build slots and the towers the player may build; the layout is the towers standing on
/// the slots.
/// </summary>
public class BuildManager : MonoBehaviour
{
	private static BuildManager m_Instance;

	public Transform[] m_BuildSlots = new Transform[0];
	public UnitTower[] m_TowerList = new UnitTower[0];

	private void Awake ()
	{
		m_Instance = this;
	}

	public static UnitTower[] GetTowerList ()
	{
		return m_Instance == null ? null : m_Instance.m_TowerList;
	}

	public static void PopulateAsyncTowerDataFromCurrentLayout (AsyncZoneData a_Zone)
	{
		a_Zone.m_ZoneTowerData = PopulateIntTowerDataArrayFromCurrentLayout();
	}

	/// <summary>
	/// One value a build slot: its tower as AsyncGameData encodes it, or -1 when empty.
	/// </summary>
	public static int[] PopulateIntTowerDataArrayFromCurrentLayout ()
	{
		int[] l_Layout = new int[m_Instance.m_BuildSlots.Length];
		for (int i = 0; i < l_Layout.Length; i++)
		{
			UnitTower l_Tower = m_Instance.m_BuildSlots[i].GetComponentInChildren<UnitTower>();
			TowerTypeAndLevel l_Slot = new TowerTypeAndLevel();
			l_Slot.m_SiegecraftTowerType = l_Tower == null ? SiegecraftTowerType.COUNT : l_Tower.m_SiegecraftTowerType;
			l_Slot.m_UpgradeLevel = l_Tower == null ? 0 : l_Tower.m_Level;
			l_Layout[i] = AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel(l_Slot);
		}
		return l_Layout;
	}
}
