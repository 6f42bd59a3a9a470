/*
 * Counts a level's kills, builds and upgrades by listening to unit and tower events while enabled;
 * other code reads the figures through the static m_Instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's statistics: creeps killed, the resources they paid, towers built, upgraded and destroyed.
/// </summary>
public class StatTracker : MonoBehaviour
{
	public static StatTracker m_Instance;

	public List<UnitCreep> m_UnitsKilled = new List<UnitCreep>();
	public List<UnitTower> m_TowersBuilt = new List<UnitTower>();
	public int m_NumTowerUpgrades = 0;
	public List<UnitTower> m_TowersDestroyed = new List<UnitTower>();

	private List<int> m_ResourcesGained = new List<int>();

	private void Awake ()
	{
		m_Instance = this;
	}

	/// <summary>
	/// Subscribing only while enabled keeps a disabled tracker from counting.
	/// </summary>
	private void OnEnable ()
	{
		Unit.onDeadE += OnUnitKilled;
		UnitTower.onBuildCompleteE += OnTowerBuilt;
	}

	private void OnDisable ()
	{
		Unit.onDeadE -= OnUnitKilled;
		UnitTower.onBuildCompleteE -= OnTowerBuilt;
	}

	private void OnUnitKilled (UnitCreep a_Creep)
	{
		m_UnitsKilled.Add(a_Creep);
		// For each resource index, this adds the reward times the gain multiplier, growing the
		// list with zeros to fit; a reward of {5, 2} with a multiplier of 2 adds 10 and 4.
		for (int i = 0; i < a_Creep.m_Reward.Length; i++)
		{
			while (m_ResourcesGained.Count <= i)
			{
				m_ResourcesGained.Add(0);
			}
			m_ResourcesGained[i] += a_Creep.m_Reward[i] * GameControl.m_ResourceGainMultiplier;
		}
	}

	private void OnTowerBuilt (UnitTower a_Tower, bool a_IsUpgrade)
	{
		if (a_IsUpgrade)
		{
			m_NumTowerUpgrades++;
		}
		else
		{
			m_TowersBuilt.Add(a_Tower);
		}
	}

	public int GetResourcesGained (int a_ResourceID)
	{
		// An index no creep has paid into yet gives 0.
		return a_ResourceID < m_ResourcesGained.Count ? m_ResourcesGained[a_ResourceID] : 0;
	}
}
