using System;
using UnityEngine;

/// <summary>
/// One chosen-tower slot of the async tower picker; clicking a filled slot gives its index back to the
/// picker to unpick it.
/// </summary>
public class TowerSelectIcon : MonoBehaviour
{
	public UISprite m_IconSprite;
	public string m_EmptySpriteName = "tower_empty";

	private int m_Index;
	private Action<int> m_OnClicked;
	private TowerSelection m_SelectedTower;

	public TowerSelection SelectedTower
	{
		get { return m_SelectedTower; }
	}

	public bool IsEmpty
	{
		get { return m_SelectedTower == null; }
	}

	public void SetupCallback (int a_Index, Action<int> a_OnClicked)
	{
		m_Index = a_Index;
		m_OnClicked = a_OnClicked;
	}

	/// <summary>
	/// Sets the empty look; a tower already chosen stays.
	/// </summary>
	public void Initialise ()
	{
		if (IsEmpty)
		{
			ResetIcon();
		}
	}

	public void SelectTower (TowerSelection a_Tower, float a_Duration)
	{
		m_SelectedTower = a_Tower;
		m_IconSprite.spriteName = a_Tower.Tower.m_IconImageName;
		HelperFunctions.PunchScaleObject(m_IconSprite.gameObject, 0.2f, a_Duration, true);
		a_Tower.SetTowerSelected();
	}

	public void DeselectTower ()
	{
		m_SelectedTower.SetTowerDeselected();
		ResetIcon();
	}

	public void CopyValuesFrom (TowerSelectIcon a_Other)
	{
		m_SelectedTower = a_Other.m_SelectedTower;
		m_IconSprite.spriteName = a_Other.m_IconSprite.spriteName;
	}

	public void ResetIcon ()
	{
		m_SelectedTower = null;
		m_IconSprite.spriteName = m_EmptySpriteName;
	}

	private void OnClick ()
	{
		if (!IsEmpty && m_OnClicked != null)
		{
			m_OnClicked(m_Index);
		}
	}
}
