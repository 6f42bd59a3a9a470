using UnityEngine;

/// <summary>
/// The level's super weapon: its charge (0 to 1) and whether it has been used.
/// </summary>
public class SuperWeaponManager : MonoBehaviour
{
	private static SuperWeaponManager m_Instance;

	public float m_CurrentProgress = 0;
	public bool m_WeaponUsed = false;

	private void Awake ()
	{
		m_Instance = this;
	}

	public static float GetCurrentProgress ()
	{
		return m_Instance == null ? 0 : m_Instance.m_CurrentProgress;
	}

	public static bool HasWeaponBeenUsed
	{
		get { return m_Instance != null && m_Instance.m_WeaponUsed; }
	}
}
