using UnityEngine;

/// <summary>
/// The picker's random entry: it stands for one of the optional towers, drawn when it is set up.
/// </summary>
public class TowerSelectionAsyncRandom : TowerSelection
{
	private UnitTower m_RandomTower;

	public UnitTower RandomTower
	{
		get { return m_RandomTower; }
	}

	public void SetupAsyncRandomTowerSelection ()
	{
		int l_Count = m_AsyncManager.m_TowerTypesToShow.Count;
		m_RandomTower = (l_Count > 0) ? m_AsyncManager.m_TowerTypesToShow[Random.Range(0, l_Count)] : null;
		m_TowerNameLabel.text = "?";
		m_LockedParent.SetActive(false);
		SetTowerDeselected();
	}
}
