using UnityEngine;

/// <summary>
/// The level's waves of creeps.
/// </summary>
public class SpawnManager : MonoBehaviour
{
	private static SpawnManager m_Instance;

	public int m_TotalWaves = 10;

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
			Debug.Log("SpawnManager: spawning wave " + (m_Instance.m_CurrentWave + 1) + " of " + m_Instance.m_TotalWaves);
			m_Instance.m_Spawning = true;
		}
	}

	public static int GetCurrentWave ()
	{
		return m_Instance.m_CurrentWave;
	}

	public static int GetTotalWave ()
	{
		return m_Instance.m_TotalWaves;
	}
}
