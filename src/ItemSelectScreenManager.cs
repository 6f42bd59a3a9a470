/*
 * Builds the pre-level item picker. It creates one ItemSelection row per configured BaseItem in a
 * scrolling grid, plus a fixed row of chosen-item icons that act as ordered slots. A row's choose
 * click calls ItemSelected, which fills the first empty slot. An icon's callback calls
 * ItemDeselected, which empties that slot and shifts later slots down, so filled slots stay packed
 * at the front. On Next, the filled slots are read in order into the static Items array and the
 * scene stored in LevelSelectScreenManager.m_LevelToLoad is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSelectScreenManager : MonoBehaviour
{
    public GameObject m_TowerSelectParent;

    public ItemSelection m_ItemSelectionPrefab;
    public UIGrid m_ScrollingGrid;

    /// <summary>
    /// Item definitions listed in the picker, one row each, in array order.
    /// </summary>
    public BaseItem[] m_ItemsToShow;
    public GameObject m_WallDescriptionItem;

    /// <summary>
    /// Slots for chosen items; their array order is the order written into Items.
    /// </summary>
    public ItemSelectIcon[] m_ChosenItemIcons;

    /// <summary>
    /// Static so the chosen items outlive this screen; it is replaced as a whole by NextOnClick or
    /// PopulateSelectedItemsFromSaveGame.
    /// </summary>
    public static ItemData[] Items;
    private List<ItemSelection> m_ItemSelections = new List<ItemSelection>();

    public float m_ItemSelectionDuration = 2.0f;
    public float m_ItemDeselectionDuration = 1.0f;
    public float m_ItemSelectionChangeDuration = 1.0f;

    private void Awake()
    {
        #region Add Wall Description as first gameobject

        m_WallDescriptionItem.SetActive(true);
        // The prefix puts this object's name ahead of the item rows when grid children are ordered
        // by name, keeping the description first.
        m_WallDescriptionItem.name = "00_" + m_WallDescriptionItem.name;
        m_WallDescriptionItem.transform.parent = m_ScrollingGrid.transform;

        #endregion


        #region Add Item Selections

        // Rows are created and added to m_ItemSelections in the same order as m_ItemsToShow.
        foreach (BaseItem itemToShow in m_ItemsToShow)
        {
            ItemSelection itemSelection = GetItemSelectionInstance();
            m_ItemSelections.Add(itemSelection);
            itemSelection.SetupItemSelection(itemToShow);
        }

        #endregion

        #region Setup Chosen Item Icons

        for (int i = 0; i < m_ChosenItemIcons.Length; i++)
        {
            // Each icon receives its own slot index, so its callback reports which slot to clear;
            // the callback is wired before Initialise runs.
            m_ChosenItemIcons[i].SetupCallback(i, ItemDeselected);
            m_ChosenItemIcons[i].Initialise();
        }

        #endregion
    }

    private ItemSelection GetItemSelectionInstance()
    {
        GameObject newItemSelection = (GameObject) Instantiate(m_ItemSelectionPrefab.gameObject);
        newItemSelection.transform.parent = m_ScrollingGrid.transform;
        // Assigning transform.parent keeps world scale, so local scale is reset to one to undo any
        // scaling from the grid's parents.
        newItemSelection.transform.localScale = Vector3.one;

        ItemSelection itemSelectionComp = newItemSelection.GetComponent<ItemSelection>();

        // Back-reference the row uses to report its choose click to this manager.
        itemSelectionComp.m_Manager = this;

        return itemSelectionComp;
    }

    /// <summary>
    /// Scans slots from index 0 and fills the first empty one, so with slots [A, empty, empty] a
    /// new item lands in slot 1; when every slot is filled the item is not placed and only a
    /// warning is logged.
    /// </summary>
    public void ItemSelected(ItemSelection item)
    {
        for (int i = 0; i < m_ChosenItemIcons.Length; i++)
        {
            if (m_ChosenItemIcons[i].IsEmpty)
            {
                ItemSelected(item, i);
                return;
            }
        }

        Debug.LogWarning("No free item selections remaining!");
    }

    /// <summary>
    /// The index must lie within m_ChosenItemIcons; this overload does not check whether the slot
    /// is empty.
    /// </summary>
    public void ItemSelected(ItemSelection a_ItemSelection, int a_ChosenIndex)
    {
        m_ChosenItemIcons[a_ChosenIndex].SelectItem(a_ItemSelection, 0.75f);
    }

    /// <summary>
    /// Clears one slot and shifts later filled slots down by one, stopping at the first empty slot.
    /// Example with [A, B, C, empty] and chosenIndex 0: A is deselected, B is copied to 0 and slot
    /// 1 reset, C is copied to 1 and slot 2 reset, slot 3 is empty so the loop stops, leaving [B,
    /// C, empty, empty].
    /// </summary>
    private void ItemDeselected(int chosenIndex)
    {
        if (!m_ChosenItemIcons[chosenIndex].IsEmpty)
        {
            m_ChosenItemIcons[chosenIndex].DeselectItem();

            for (int i = chosenIndex + 1; i < m_ChosenItemIcons.Length; i++)
            {
                if (!m_ChosenItemIcons[i].IsEmpty)
                {
                    // Shuffle the NEXT index backwards
                    m_ChosenItemIcons[i - 1].CopyValuesFrom(m_ChosenItemIcons[i]);

                    // ...then empty the next index
                    m_ChosenItemIcons[i].ResetIcon();
                }
                else
                {
                    // Filled slots are contiguous, so the first empty one marks the end of the
                    // items to shift.
                    break;
                }
            }
        }
        else
        {
            Debug.Log("The item at index [" + chosenIndex +
                      "] is already empty! The button should have been disabled...");
        }
    }

    /// <summary>
    /// Returns to the tower select screen without clearing the chosen slots.
    /// </summary>
    private void BackOnClick()
    {
        m_TowerSelectParent.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Collects filled slots in slot order into Items, reports level start to analytics when
    /// available, then shows the loading screen and loads the scene of the level chosen on the
    /// level select screen.
    /// </summary>
    private void NextOnClick()
    {
        // Requires LevelSelectScreenManager.m_LevelToLoad to have been set by choosing Easy or
        // Hard there, since it is dereferenced below.
        List<ItemData> selectedItems = new List<ItemData>();
        string allItemsLog = string.Empty;


        for (int i = 0; i < m_ChosenItemIcons.Length; i++)
        {
            if (!m_ChosenItemIcons[i].IsEmpty)
            {
                selectedItems.Add(m_ChosenItemIcons[i].SelectedItem.ItemDetails);
                allItemsLog += m_ChosenItemIcons[i].SelectedItem.ItemDetails.m_ItemName + ", ";
            }
        }

        Items = selectedItems.ToArray();

        #region Analytics.Event OnLevelStart

        // All analytics calls are skipped when no analytics instance exists.
        if (Google.analytics != null)
        {
            Debug.LogWarning("!!123!! Hitting google analytics! Level Start for Scene [" +
                             LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + "]." +
                             (LevelSelectScreenManager.m_IsLevelHard ? " Hard" : " Easy"));
            Google.analytics.logPageView("/SiegecraftTD v1.0.8 SP " +
                                         LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad +
                                         (LevelSelectScreenManager.m_IsLevelHard ? " Hard" : " Easy"));
            Google.analytics.logEvent("/SiegecraftTD v1.0.8", @"Game", @"Click",
                                      "SP Play Level " + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad,
                                      LevelSelectScreenManager.m_LevelToLoad.m_LevelID);
        }

        #endregion

        Debug.Log("You have pressed next! Selected items = [" + allItemsLog + "], going to load level [" +
                  LevelSelectScreenManager.m_LevelToLoad.LevelName + "] in scene [" +
                  LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + "]...");
        LoadingScreen.ShowGenericLoadingScreen();
        // AboutToLoadIntoBlank is passed as the callback for this load.
        JALVIBEXApplication.LoadLevelThroughBlankDelayed(LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad,
                                                    1.0f,
                                                    AboutToLoadIntoBlank);
    }

    private void AboutToLoadIntoBlank()
    {
        // Music starts only when the audio sequencer instance exists.
        if (scrAudioSequencer.Instance != null)
        {
            scrAudioSequencer.Instance.PlayLevelMusic();
        }
    }

    /// <summary>
    /// Rebuilds Items from the item types stored in a save, in saved order, without changing the
    /// chosen slots shown on screen.
    /// </summary>
    public void PopulateSelectedItemsFromSaveGame(SiegecraftTDGameSave a_SavedGame)
    {
        List<ItemData> itemsToLoad = new List<ItemData>();

        for (int i = 0; i < a_SavedGame.m_SelectedItemsForLevel.Length; i++)
        {
            ItemType itemTypeToLoad = a_SavedGame.m_SelectedItemsForLevel[i];
            // GetItemData maps any unrecognized type to the honey pot entry, so each saved type
            // yields one item.
            ItemData itemToLoad = ItemData.GetItemData(itemTypeToLoad);

            if (itemToLoad != null)
            {
                itemsToLoad.Add(itemToLoad);
            }
        }

        Debug.Log("Loaded up [" + itemsToLoad.Count + "] items from saved game!");

        Items = itemsToLoad.ToArray();
    }
}

/// <summary>
/// Display name, description and coin cost for one item type.
/// </summary>
public class ItemData
{
    public ItemType m_ItemType;

    public string m_ItemName;
    public string m_ItemDescription;
    public int m_CoinCost;

    public ItemData(ItemType itemType, string itemName, string itemDescription, int coinCost)
    {
        m_ItemType = itemType;

        m_ItemName = itemName;
        m_ItemDescription = itemDescription;
        m_CoinCost = coinCost;
    }

    /// <summary>
    /// Each item type has one shared instance; GetItemData returns the same object on every call,
    /// so changing its fields changes it for every caller.
    /// </summary>
    private static ItemData HoneyPot = new ItemData(ItemType.HoneyPot, "HONEY POT",
                                                       "Slows units in an area.", 20);
    private static ItemData FireWall = new ItemData(ItemType.FireWall, "FIRE WALL",
                                                       "Damages units in an area over time.", 50);
    private static ItemData HailStorm = new ItemData(ItemType.HailStorm, "HAIL STORM",
                                                       "Instant damage to units in an area.", 100);
    private static ItemData SuperBless = new ItemData(ItemType.SuperBless, "SUPER BLESS",
                                                       "Temporary damage boost for all towers.", 150);
    private static ItemData SuperHaste = new ItemData(ItemType.SuperHaste, "SUPER HASTE",
                                                       "Temporary attack speed boost for all towers.", 150);
    private static ItemData PotOfGold = new ItemData(ItemType.PotOfGold, "POT OF GOLD",
                                                       "Temporary double reward for all kills.", 150);

    /// <summary>
    /// Maps an item type to its shared entry.
    /// </summary>
    public static ItemData GetItemData(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.HoneyPot:
                return HoneyPot;
            case ItemType.FireWall:
                return FireWall;
            case ItemType.HailStorm:
                return HailStorm;
            case ItemType.SuperBless:
                return SuperBless;
            case ItemType.SuperHaste:
                return SuperHaste;
            case ItemType.PotOfGold:
                return PotOfGold;
            default:
                Debug.LogWarning("Unknown item type [" + itemType + "].");
                return HoneyPot; // Better than returning null
        }
    }
}
