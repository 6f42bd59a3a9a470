/*
 * Represents one offered tower in the async picker: SetupTowerSelection fills it and clears its
 * selection, and a click on an unlocked entry asks m_AsyncManager to pick or unpick it.
 */
using UnityEngine;

/// <summary>
/// A tower on offer in the async tower picker; a tap picks it, or unpicks it once picked.
/// </summary>
public class TowerSelection : MonoBehaviour
{
	public AsyncTowerSelectScreenManager m_AsyncManager;

	public UILabel m_TowerNameLabel;
	public UISprite m_TowerIconSprite;
	public GameObject m_SelectedParent;
	public GameObject m_LockedParent;

	protected UnitTower m_Tower;
	private bool m_IsUnlocked;
	private bool m_IsSelected;

	public UnitTower Tower
	{
		get { return m_Tower; }
	}

	public void SetupTowerSelection (UnitTower a_Tower, bool a_IsUnlocked)
	{
		m_Tower = a_Tower;
		m_IsUnlocked = a_IsUnlocked;
		m_TowerNameLabel.text = a_Tower.UnitName;
		m_TowerIconSprite.spriteName = a_Tower.m_IconImageName;
		m_LockedParent.SetActive(!a_IsUnlocked);
		SetTowerDeselected();
	}

	public void SetTowerSelected ()
	{
		m_IsSelected = true;
		m_SelectedParent.SetActive(true);
	}

	public void SetTowerDeselected ()
	{
		m_IsSelected = false;
		m_SelectedParent.SetActive(false);
	}

	/// <summary>
	/// The click does not change m_IsSelected itself; the flag changes only through
	/// SetTowerSelected and SetTowerDeselected, which TowerSelectIcon calls when a slot takes or
	/// drops this tower.
	/// </summary>
	private void OnClick ()
	{
		if (!m_IsUnlocked)
		{
			return;
		}
		if (m_IsSelected)
		{
			m_AsyncManager.TowerDeselected(this);
		}
		else
		{
			m_AsyncManager.TowerSelected(this);
		}
	}
}
