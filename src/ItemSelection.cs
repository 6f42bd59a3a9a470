/*
 * Represents one row in the item picker. SetupItemSelection binds a BaseItem, fills the labels and
 * icon from the matching ItemData, and calls Refresh to apply the lock state. Choosing an unlocked
 * row hands it to the manager and swaps Choose for Cancel. SetItemSelected and SetItemDeselected
 * switch the selection circle and buttons between the chosen and available looks.
 */
using UnityEngine;

public class ItemSelection : MonoBehaviour
{
    private BaseItem m_BaseItem;

    public BaseItem Item
    {
        get
        {
            return m_BaseItem;
        }
    }

    /// <summary>
    /// Looked up from the item type on every read; null until a BaseItem is bound.
    /// </summary>
    public ItemData ItemDetails
    {
        get
        {
            if (Item != null)
            {
                return ItemData.GetItemData(Item.m_ItemType);
            }

            return null;
        }
    }

    public ItemSelectScreenManager m_Manager;

    public UILabel m_ItemNameLabel;
    public UILabel m_ItemDescriptionLabel;
    public UILabel m_CoinCostLabel;
    public UILabel m_CoinsLabel;

    #region Locking

    /// <summary>
    /// Rows are locked in every build except those defining CHEATS_ENABLED.
    /// </summary>
    private bool IsLocked
    {
        get
        {
            if (jalvibexBuildHelper.HasDefine("CHEATS_ENABLED"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    public GameObject m_ItemLockedSpriteParent;

    #endregion

    public UIButton m_ItemPurchaseButton;

    public UISprite m_ItemIconSprite;

    public UIButton m_ItemSelectionCircle;
    public UIButton m_ChooseButton;
    public UIButton m_CancelButton;

    /// <summary>
    /// Rows start showing Choose rather than Cancel.
    /// </summary>
    private void Awake()
    {
        ShowChooseCancelButton(true);
    }

    public void SetupItemSelection(BaseItem a_BaseItem)
    {
        m_BaseItem = a_BaseItem;
        SetupItemSelection();
    }

    /// <summary>
    /// Must run after m_BaseItem is set, since ItemDetails is null before then.
    /// </summary>
    private void SetupItemSelection()
    {
        m_ItemNameLabel.text = ItemDetails.m_ItemName;
        m_ItemDescriptionLabel.text = ItemDetails.m_ItemDescription;

        m_CoinCostLabel.text = ItemDetails.m_CoinCost.ToString();

        // The icon sprite is chosen by the name of the BaseItem's icon asset.
        m_ItemIconSprite.spriteName = m_BaseItem.m_Icon.name;

        Refresh();
    }

    private void ItemSelected()
    {
        // Locked rows ignore the choose click.
        if (!IsLocked)
        {
            m_Manager.ItemSelected(this);
            ShowChooseCancelButton(false);
        }
    }

    private void PurchaseItem()
    {
        Debug.Log("You are now trying to purchase the item [" + ItemDetails.m_ItemName + "] for a cost of [" +
                  ItemDetails.m_CoinCost + "]...");
    }

    public void SetItemSelected()
    {
        m_ItemSelectionCircle.UpdateColor(false, false);
        // Disabling the collider stops further clicks on the circle while the item is chosen.
        m_ItemSelectionCircle.GetComponent<Collider>().enabled = false;

        ShowChooseCancelButton(false);
    }

    public void SetItemDeselected()
    {
        m_ItemSelectionCircle.UpdateColor(true, false);
        m_ItemSelectionCircle.GetComponent<Collider>().enabled = true;

        ShowChooseCancelButton(true);
    }

    public void Refresh()
    {
        // A locked row shows the lock sprite and disables both the selection circle and the Choose
        // button.
        if (IsLocked)
        {
            m_ItemLockedSpriteParent.SetActive(true);

            m_ItemSelectionCircle.isEnabled = false;
            m_ItemSelectionCircle.UpdateColor(false, true);

            m_ChooseButton.isEnabled = false;
        }
        else
        {
            m_ItemLockedSpriteParent.SetActive(false);
            m_ItemSelectionCircle.isEnabled = true;
            m_ItemSelectionCircle.UpdateColor(true, true);
        }
    }

    /// <summary>
    /// Choose and Cancel are always shown as opposites.
    /// </summary>
    private void ShowChooseCancelButton(bool a_ShowChoose)
    {
        m_ChooseButton.gameObject.SetActive(a_ShowChoose);
        m_CancelButton.gameObject.SetActive(!a_ShowChoose);
    }
}
