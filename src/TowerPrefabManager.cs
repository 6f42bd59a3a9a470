/*
 * Looks up a tower prefab by its SiegecraftTowerType through the scene's single instance,
 * registered in Awake.
 */
using UnityEngine;

/// <summary>
/// The tower prefabs, found by type.
/// </summary>
public class TowerPrefabManager : MonoBehaviour
{
	private static TowerPrefabManager m_Instance;

	public UnitTower[] m_TowerPrefabs = new UnitTower[0];

	private void Awake ()
	{
		m_Instance = this;
	}

	/// <summary>
	/// The first match in array order wins; the result is null when no manager exists or no prefab
	/// has the type.
	/// </summary>
	public static UnitTower GetTowerOfType (SiegecraftTowerType a_Type)
	{
		if (m_Instance != null)
		{
			foreach (UnitTower l_Tower in m_Instance.m_TowerPrefabs)
			{
				if (l_Tower != null && l_Tower.m_SiegecraftTowerType == a_Type)
				{
					return l_Tower;
				}
			}
		}
		return null;
	}
}
