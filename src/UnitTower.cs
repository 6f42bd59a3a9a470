using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tower: it carries buffs, and tells onBuildCompleteE when it is built or upgraded.
/// </summary>
public class UnitTower : Unit
{
	public static event Action<UnitTower, bool> onBuildCompleteE;
	private static void OnBuildCompleteEvent (UnitTower a_Tower, bool a_IsUpgrade) { if (onBuildCompleteE != null) { onBuildCompleteE(a_Tower, a_IsUpgrade); } }

	public SiegecraftTowerType m_SiegecraftTowerType;
	public string m_IconImageName;
	public int m_Level = 0;
	public float m_Damage = 1;

	private List<BuffStat> m_Buffs = new List<BuffStat>();

	/// <summary>
	/// The damage with every buff on the tower added.
	/// </summary>
	public float Damage
	{
		get
		{
			float l_Multiplier = 1;
			foreach (BuffStat l_Buff in m_Buffs)
			{
				l_Multiplier += l_Buff.damageBuff;
			}
			return m_Damage * l_Multiplier;
		}
	}

	public void Buff (BuffStat a_Buff)
	{
		m_Buffs.Add(a_Buff);
	}

	public void UnBuff (int a_BuffID)
	{
		m_Buffs.RemoveAll(b => b.buffID == a_BuffID);
	}

	/// <summary>
	/// Ends the tower's construction, or its upgrade to the next level.
	/// </summary>
	public void CompleteBuild (bool a_IsUpgrade)
	{
		if (a_IsUpgrade)
		{
			m_Level++;
		}
		OnBuildCompleteEvent(this, a_IsUpgrade);
	}
}
