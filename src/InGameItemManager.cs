/*
 * Fills the in-game item buttons from the items chosen on the item-select screen and turns button
 * presses and clicks into item uses. Awake pairs each button slot with the selected item of the
 * same index, showing its icon or hiding empty slots. The press and click handlers find the prefab
 * for the item's type, check whether it activates on that input, then clone it and call UseItem on
 * the clone.
 */
using UnityEngine;

[System.Serializable]
public class InGameItemDetails
{
	public GameObject m_ItemRoot;
	public UILabel m_ItemCountLabel;
	public UISprite m_ItemSprite;

	/// <summary>
	/// Sets the count label to the fixed text "10" and uses the icon texture's name as the sprite
	/// name, so the atlas needs a sprite with that name; a null item leaves the sprite unchanged.
	/// </summary>
	public void UpdateItemDetails(ItemData a_ItemData, BaseItem a_BaseItem)
	{
		m_ItemCountLabel.text = "10";
		if(a_BaseItem != null)
		{
			m_ItemSprite.spriteName = a_BaseItem.m_Icon.name;
		}
	}
}

public class InGameItemManager : MonoBehaviour 
{
    public bool m_ShowEmptyItemButtons = false;
	public InGameItemDetails[] m_InGameItemDetails;

	private ItemData[] m_SelectedItems;

	public BaseItem[] m_BaseItemPrefabs;

	public ItemType m_DefaultFirstItem;
	public ItemType m_DefaultSecondItem;

	void Awake()
	{
		m_SelectedItems = ItemSelectScreenManager.Items;

		if(m_SelectedItems != null)
		{
			for(int i = 0; i < m_InGameItemDetails.Length; i++)
			{
				ItemData itemToLookFor = null;

				// Slots past the end of the selection count as empty, e.g. three slots with two
				// items leave the third empty.
				if(i < m_SelectedItems.Length)
				{
					itemToLookFor = m_SelectedItems[i];
				}

                if (itemToLookFor != null)
                {
                    m_InGameItemDetails[i].UpdateItemDetails(itemToLookFor, GetItemOfType(itemToLookFor.m_ItemType));
                }
                else if (!m_ShowEmptyItemButtons)
                {
                    m_InGameItemDetails[i].m_ItemRoot.SetActive(false);
                }
			}
		}
		else
		{
            for (int i = 0; i < m_InGameItemDetails.Length; i++)
			{
				m_InGameItemDetails[i].m_ItemRoot.SetActive(false);
			}
		}
	}

    void Item1OnPress()
    {
        PressItem(0);
    }

    void Item2OnPress()
    {
        PressItem(1);
    }

	void PressItem(int a_ItemIndex)
	{
		// Out-of-range indexes and a missing selection are ignored.
		if(m_SelectedItems != null && a_ItemIndex >= 0 && m_SelectedItems.Length > a_ItemIndex)
		{
			PressItem(m_SelectedItems[a_ItemIndex]);
		}
	}
	
	void PressItem(ItemData a_ItemToPress)
	{
		if(a_ItemToPress != null)
		{
			Debug.Log("Pressing item [" + a_ItemToPress.m_ItemName + "]...");
			
			BaseItem item = GetItemOfType(a_ItemToPress.m_ItemType);
			
			if(item != null)
			{
				// Under the base rule an item answers true to exactly one of ActivateOnPress and
				// ActivateOnClick, so it fires on press or on click, not both.
				if(item.ActivateOnPress())
				{
					// Each use gets its own clone, so the prefab's state stays untouched.
					BaseItem clonedItem = CloneItem(item);
					clonedItem.UseItem();
				}
			}
		}
	}

    void Item1OnClick()
    {
        ClickItem(0);
    }

    void Item2OnClick()
    {
        ClickItem(1);
    }
	
	void ClickItem(int a_ItemIndex)
	{
		if(m_SelectedItems != null && a_ItemIndex >= 0 && m_SelectedItems.Length > a_ItemIndex)
		{
			ClickItem(m_SelectedItems[a_ItemIndex]);
		}
	}
	
	void ClickItem(ItemData a_ItemToClick)
	{
		if(a_ItemToClick != null)
		{
			Debug.Log("Clicking item [" + a_ItemToClick.m_ItemName + "]...");
			
			BaseItem item = GetItemOfType(a_ItemToClick.m_ItemType);
			
			if(item != null)
			{
				if(item.ActivateOnClick())
				{
					BaseItem clonedItem = CloneItem(item);
					clonedItem.UseItem();
				}
			}
		}
	}
    
    public BaseItem CloneItem(BaseItem a_ItemToClone)
	{
		if(a_ItemToClone != null)
		{
			GameObject clonedObject = (GameObject)Instantiate(a_ItemToClone.gameObject);
			BaseItem clonedItem = clonedObject.GetComponent<BaseItem>();
			return clonedItem;
		}
        return null;
    }

	public BaseItem GetClonedItemOfType(ItemType a_Type)
	{
		BaseItem item = GetItemOfType(a_Type);
        return CloneItem(item);
	}

	/// <summary>
	/// Returns the first non-null prefab with a matching type, or null when none match.
	/// </summary>
	public BaseItem GetItemOfType(ItemType a_Type)
	{
		foreach(BaseItem baseItem in m_BaseItemPrefabs)
		{
			if(baseItem != null && baseItem.m_ItemType == a_Type)
			{
				return baseItem;
			}
		}

		return null;
	}
}
