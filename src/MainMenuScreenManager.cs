using UnityEngine;

/// <summary>
/// The main menu; it opens at level select once when m_LoadStraightToLevelSelect is set.
/// </summary>
public class MainMenuScreenManager : MonoBehaviour
{
	public static bool m_LoadStraightToLevelSelect = false;

	public GameObject m_MainMenuParent;
	public GameObject m_LevelSelectParent;

	private void Awake ()
	{
		m_MainMenuParent.SetActive(!m_LoadStraightToLevelSelect);
		m_LevelSelectParent.SetActive(m_LoadStraightToLevelSelect);
		m_LoadStraightToLevelSelect = false;
	}
}
