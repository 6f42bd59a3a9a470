using System;
using UnityEngine;

/// <summary>
/// Base of the creeps and towers.
/// </summary>
public class Unit : MonoBehaviour
{
	public static event Action<UnitCreep> onDeadE;
	protected static void OnDeadEvent (UnitCreep a_Creep) { if (onDeadE != null) { onDeadE(a_Creep); } }

	public string m_UnitName;

	public string UnitName
	{
		get { return m_UnitName; }
	}
}
