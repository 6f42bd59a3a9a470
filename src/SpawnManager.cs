using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's waves of creeps: each is cloned at the path's start, and the next comes when the
/// creeps of the one before are all gone. Clearing the last wave with life left wins the level.
/// </summary>
public class SpawnManager : MonoBehaviour
{
	[Serializable]
	public class Wave
	{
		public GameObject m_CreepPrefab;
		public int m_Count = 1;
		public float m_Interval = 1;
	}

	private static SpawnManager m_Instance;

	public Wave[] m_Waves = new Wave[0];
	// The waypoints the creeps walk, first to last.
	public Transform[] m_Path = new Transform[0];
	public WaveNumberPopup m_WaveNumberPopup;

	private int m_CurrentWave = 0;
	private bool m_Spawning = false;

	private void Awake ()
	{
		m_Instance = this;
	}

	public static bool IsSpawning
	{
		get { return m_Instance != null && m_Instance.m_Spawning; }
	}

	/// <summary>
	/// Starts the waves.
	/// </summary>
	public static void Spawn ()
	{
		if (m_Instance != null && !m_Instance.m_Spawning)
		{
			m_Instance.m_Spawning = true;
			m_Instance.StartCoroutine(m_Instance.SpawnWaves());
		}
	}

	private IEnumerator SpawnWaves ()
	{
		for (int l_Wave = 0; l_Wave < m_Waves.Length; l_Wave++)
		{
			m_CurrentWave = l_Wave;
			Debug.Log("SpawnManager: spawning wave " + (l_Wave + 1) + " of " + m_Waves.Length);
			if (m_WaveNumberPopup != null)
			{
				m_WaveNumberPopup.Show(l_Wave, m_Waves.Length);
			}
			List<UnitCreep> l_Creeps = new List<UnitCreep>();
			for (int i = 0; i < m_Waves[l_Wave].m_Count; i++)
			{
				if (i > 0)
				{
					yield return new WaitForSeconds(m_Waves[l_Wave].m_Interval);
				}
				GameObject l_Creep = (GameObject)Instantiate(m_Waves[l_Wave].m_CreepPrefab, m_Path[0].position, m_Path[0].rotation);
				l_Creeps.Add(l_Creep.GetComponent<UnitCreep>());
				l_Creeps[i].m_Path = m_Path;
			}
			while (l_Creeps.Exists(c => c != null))
			{
				yield return null;
			}
		}
		if (GameControl.GetPlayerLife() > 0)
		{
			GameControl.GameOver(true);
		}
	}

	public static int GetCurrentWave ()
	{
		return m_Instance.m_CurrentWave;
	}

	public static int GetTotalWave ()
	{
		return m_Instance.m_Waves.Length;
	}
}
