/*
 * Keeps one manager per scene that clones five indicator prefabs in Awake, hides them, and hands
 * them out through the static Instance property for other code to move and toggle. The two
 * spawn-sign prefab fields are not instantiated here.
 */
using UnityEngine;

public class BuildIndicatorManager : MonoBehaviour
{
	protected static BuildIndicatorManager m_Instance;
	
	public GameObject m_BuildNo_Prefab;
	public GameObject m_BuildYes_Prefab;
	public GameObject m_Selected_Prefab;
	public GameObject m_Range_Prefab;
	public GameObject m_BuildBlob_Prefab;
	public GameObject m_SpawnSign_Prefab;
	public GameObject m_FlightSpawnSign_Prefab;
	
	public GameObject m_BuildNo;
	public GameObject m_BuildYes;
	public GameObject m_Selected;
	public GameObject m_Range;
	public GameObject m_BuildBlob;
	
	public Color m_TowerColourYes = Color.green;
	public Color m_TowerColourNo = Color.red;
	
	void Update()
	{}
	
	public static BuildIndicatorManager Instance
	{
		get
		{
			if (!Application.isPlaying)
				return null;
			
			if (m_Instance == null)
			{
				// Found lazily on first access when no Awake has set it yet; outside play mode the
				// getter returns null before searching.
				m_Instance = (BuildIndicatorManager)FindObjectOfType (typeof(BuildIndicatorManager));
			}
			return m_Instance;
		}
	}
	
	void Awake()
	{
		// Set instance if none exists
		if (m_Instance == null)
		{
			m_Instance = this;
		}

		// Every clone starts inactive. A second manager in the scene still makes its own copies,
		// but it does not replace the instance.
		m_BuildNo =  GameObject.Instantiate(m_BuildNo_Prefab) as GameObject;
		m_BuildNo.SetActive(false);
		m_BuildYes = GameObject.Instantiate(m_BuildYes_Prefab) as GameObject;
		m_BuildYes.SetActive(false);
		m_Selected = GameObject.Instantiate(m_Selected_Prefab) as GameObject;
		m_Selected.SetActive(false);
		m_Range = GameObject.Instantiate(m_Range_Prefab) as GameObject;
		m_Range.SetActive(false);
		m_BuildBlob = GameObject.Instantiate(m_BuildBlob_Prefab) as GameObject;
		m_BuildBlob.SetActive(false);
	}
	
	public void DisableBuildIndicators()
	{
		// Hides only the yes and no placement markers; the selection, range and blob indicators
		// keep their current state.
		m_BuildNo.SetActive(false);
		m_BuildYes.SetActive(false);
	}
}
