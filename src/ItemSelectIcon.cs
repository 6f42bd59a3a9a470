/*
 * One slot in the row of chosen items. It remembers the ItemSelection placed in it and shows that
 * item's icon, or the empty sprite when the slot holds nothing. The owning screen calls
 * SetupCallback to give the slot its index and a click handler. A click on a filled slot passes
 * that index back, and a click on an empty slot does nothing. SelectItem and DeselectItem also
 * tell the item itself that it was selected or deselected.
 */
using System;
using UnityEngine;

/// <summary>
/// One chosen-item slot on the item select screen; clicking a filled slot gives its index back to the
/// screen to deselect it.
/// </summary>
public class ItemSelectIcon : MonoBehaviour
{
	public UISprite m_IconSprite;
	public string m_EmptySpriteName = "item_empty";

	private int m_Index;
	private Action<int> m_OnClicked;
	private ItemSelection m_SelectedItem;

	public ItemSelection SelectedItem
	{
		get { return m_SelectedItem; }
	}

	public bool IsEmpty
	{
		get { return m_SelectedItem == null; }
	}

	public void SetupCallback (int a_Index, Action<int> a_OnClicked)
	{
		m_Index = a_Index;
		m_OnClicked = a_OnClicked;
	}

	public void Initialise ()
	{
		ResetIcon();
	}

	public void SelectItem (ItemSelection a_Item, float a_Duration)
	{
		m_SelectedItem = a_Item;
		m_IconSprite.spriteName = a_Item.Item.m_Icon.name;
		HelperFunctions.PunchScaleObject(m_IconSprite.gameObject, 0.2f, a_Duration, true);
		a_Item.SetItemSelected();
	}

	public void DeselectItem ()
	{
		// DeselectItem needs a filled slot, because it calls into the held item before clearing
		// it.
		m_SelectedItem.SetItemDeselected();
		ResetIcon();
	}

	/// <summary>
	/// Copies only the item and the sprite. The index and the callback stay this slot's own, and
	/// the item is not notified.
	/// </summary>
	public void CopyValuesFrom (ItemSelectIcon a_Other)
	{
		m_SelectedItem = a_Other.m_SelectedItem;
		m_IconSprite.spriteName = a_Other.m_IconSprite.spriteName;
	}

	public void ResetIcon ()
	{
		m_SelectedItem = null;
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
