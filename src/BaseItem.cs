/*
 * Base for usable items: UseItem marks the item in use, DestroyItem clears that flag and destroys
 * its GameObject, and by default an item activates on either press or click, never both.
 */
using UnityEngine;

public class BaseItem : MonoBehaviour 
{
	public ItemType m_ItemType;
	public Texture m_Icon;

	public bool m_ItemInUse = false;

	virtual public void UseItem()
	{
		Debug.Log("Using item of type " + m_ItemType + "...");
		m_ItemInUse = true;
	}

	virtual protected void DestroyItem()
	{
		m_ItemInUse = false;
		Destroy(this.gameObject);
	}

	virtual public bool ActivateOnPress()
	{
		return false;
	}

	virtual public bool ActivateOnClick()
	{
		return !ActivateOnPress();
	}
}
