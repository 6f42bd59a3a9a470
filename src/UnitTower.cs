using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tower: it hits the nearest live creep in its range at its interval, carries buffs, and tells
/// onBuildCompleteE when it is built or upgraded.
/// </summary>
public class UnitTower : Unit
{
	public static event Action<UnitTower, bool> onBuildCompleteE;
	private static void OnBuildCompleteEvent (UnitTower a_Tower, bool a_IsUpgrade) { if (onBuildCompleteE != null) { onBuildCompleteE(a_Tower, a_IsUpgrade); } }

	public SiegecraftTowerType m_SiegecraftTowerType;
	public string m_IconImageName;
	public int m_Level = 0;
	public float m_Damage = 1;
	public float m_Range = 5;
	public float m_FireInterval = 1;

	private float m_NextFireTime;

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

	private void Update ()
	{
		if (Time.time < m_NextFireTime)
		{
			return;
		}
		UnitCreep l_Target = null;
		float l_Nearest = float.MaxValue;
		foreach (Collider l_Collider in Physics.OverlapSphere(transform.position, m_Range))
		{
			UnitCreep l_Creep = l_Collider.GetComponent<UnitCreep>();
			float l_Distance = Vector3.Distance(transform.position, l_Collider.transform.position);
			if (l_Creep != null && l_Creep.Health > 0 && l_Distance < l_Nearest)
			{
				l_Target = l_Creep;
				l_Nearest = l_Distance;
			}
		}
		if (l_Target != null)
		{
			l_Target.ApplyDamage(Damage, 0);
			m_NextFireTime = Time.time + m_FireInterval;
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
