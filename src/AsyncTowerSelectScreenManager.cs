/*
 * Builds a tower selection screen where the player fills a fixed row of slot icons from a
 * scrolling grid of tower entries. Awake takes the preset towers out of the list to show, wires up
 * the slots, records the Next widgets' colours and spawns one entry per tower, placing each preset
 * in a slot at once. Selecting fills the first empty slot, and deselecting shifts later slots
 * left, so filled slots stay packed from index 0. Next copies the chosen towers into the static
 * Towers and tells m_AsyncManager, while Back hides the screen and cancels.
 * PopulateSelectedTowersFromAsyncData fills Towers from type values without touching the slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class AsyncTowerSelectScreenManager : MonoBehaviour 
{
    /// <summary>
    /// Static, so it is shared by every instance. It is written only by NextOnClick and
    /// PopulateSelectedTowersFromAsyncData.
    /// </summary>
    public static UnitTower[] Towers = null;

    public GameLevelAsyncManager	m_AsyncManager;
    
    public TowerSelection			m_TowerSelectionPrefab;
    public TowerSelectionAsyncRandom m_TowerSelectionAsyncRandomPrefab;
    public UIGrid					m_ScrollingGrid;

    public List<UnitTower>	m_TowerTypesToShow;
    /// <summary>
    /// Enumerated in Awake and PopulateSelectedTowersFromAsyncData without a null check, so it must
    /// be assigned, even if empty.
    /// </summary>
    public UnitTower[]      m_TowerTypesToAlwaysAdd = null;

    public float m_TowerSelectionDuration = 2f;
    public float m_TowerDeselectionDuration = 1f;
    public float m_TowerSelectionChangeDuration = 1f;

    /// <summary>
    /// Slots that hold the chosen towers. Filled slots are always kept together from index 0, so an
    /// empty slot 0 means nothing is chosen.
    /// </summary>
    public TowerSelectIcon[] m_ChosenTowerIcons = null;

    private List<TowerSelection> m_TowerSelections = new List<TowerSelection>();

    public UIWidget[] m_NextWidgets = null;
    public Color m_FadeColor;
    /// <summary>
    /// Parallel to m_NextWidgets. An entry stays default where its widget is null.
    /// </summary>
    private Color[] m_OriginalColors = null;

    void Awake()
    {
        // Each spawned entry takes the next number as a name prefix, so the first is named "10_"
        // plus the prefab name, the next "11_", and so on.
        int towerSelectionCount = 10;

        // Iterates backwards so that RemoveAt does not shift an unvisited entry into the index
        // just checked.
        for (int i = m_TowerTypesToShow.Count - 1; i >= 0; i--)
        {
            bool foundInAlwaysAdd = false;
            foreach (UnitTower tower in m_TowerTypesToAlwaysAdd)
            {
                if (tower == m_TowerTypesToShow[i])
                {
                    foundInAlwaysAdd = true;
                    break;
                }
            }

            if (foundInAlwaysAdd)
            {
                m_TowerTypesToShow.RemoveAt(i);
            }
        }

        bool hideRandomTower = true;

        if (!hideRandomTower)
        {
            if (m_TowerSelectionAsyncRandomPrefab != null)
            {
                TowerSelectionAsyncRandom towerSelection = GetTowerSelectionAsyncRandomInstance(towerSelectionCount++);

                m_TowerSelections.Add(towerSelection);
                towerSelection.SetupAsyncRandomTowerSelection();
            }
        }

        // Each icon reports its own slot index back to TowerDeselected(int), so an icon's position
        // in the array must match its slot. The icons and the original colours are set up before the
        // presets are selected, since selecting one fills an icon and lights the next button.
        for (int i = 0; i < m_ChosenTowerIcons.Length; i++)
        {
            m_ChosenTowerIcons[i].SetupCallback(i, TowerDeselected);
            m_ChosenTowerIcons[i].Initialise();
        }

        // Original colours are stored once so fading and unfading always start from the authored
        // colour.
        m_OriginalColors = new Color[m_NextWidgets.Length];

        for (int i = 0; i < m_NextWidgets.Length; i++)
        {
            if (m_NextWidgets[i] != null)
            {
                m_OriginalColors[i] = m_NextWidgets[i].color;
            }
        }

        foreach(UnitTower towerType in m_TowerTypesToAlwaysAdd)
        {
            TowerSelection towerSelection = GetTowerSelectionInstance(towerSelectionCount++);

            m_TowerSelections.Add(towerSelection);
            towerSelection.SetupTowerSelection(towerType, true);

            // Presets go straight into slots in array order. Any preset beyond the slot count only
            // logs the warning in TowerSelected.
            TowerSelected(towerSelection);
        }

        foreach (UnitTower towerType in m_TowerTypesToShow)
        {
            TowerSelection towerSelection = GetTowerSelectionInstance(towerSelectionCount++);

            m_TowerSelections.Add(towerSelection);
            towerSelection.SetupTowerSelection(towerType, true);
        }

    }

    void Start()
    {
        // Start runs after Awake, so the Next widgets begin faded even when Awake's presets lit
        // them.
        SetNextButtonActive(false);
    }

    /// <summary>
    /// Always starts from the stored colour, so repeated fades do not compound. For example, white
    /// times a fade of (0.5, 0.5, 0.5, 1) gives half grey at full alpha.
    /// </summary>
    private void SetNextButtonActive(bool a_Active)
    {
        for (int i = 0; i < m_NextWidgets.Length; i++)
        {
            if (m_NextWidgets[i] != null)
            {
                Color newColor = m_OriginalColors[i];

                if (!a_Active)
                {
                    newColor *= m_FadeColor;
                }

                m_NextWidgets[i].color = newColor;
            }
        }
    }

    /// <summary>
    /// Assigning transform.parent keeps the world position, so z and scale are reset afterwards to
    /// sit flat in the grid at unit size.
    /// </summary>
    private TowerSelection GetTowerSelectionInstance(int a_Index)
    {
        GameObject instance = GameObject.Instantiate(m_TowerSelectionPrefab.gameObject) as GameObject;

        instance.name = a_Index + "_" + instance.name;

        instance.transform.parent = m_ScrollingGrid.transform;
        Vector3 localPos = instance.transform.localPosition;
        localPos.z = 0;
        instance.transform.localPosition = localPos;
        instance.transform.localScale = Vector3.one;

        TowerSelection towerSelection = instance.GetComponent<TowerSelection>();
        // Gives the entry a reference back to this manager.
        towerSelection.m_AsyncManager = this;

        return towerSelection;
    }

    private TowerSelectionAsyncRandom GetTowerSelectionAsyncRandomInstance(int a_Index)
    {
        GameObject instance = GameObject.Instantiate(m_TowerSelectionAsyncRandomPrefab.gameObject) as GameObject;

        instance.name = a_Index + "_" + instance.name;

        instance.transform.parent = m_ScrollingGrid.transform;
        Vector3 localPos = instance.transform.localPosition;
        localPos.z = 0;
        instance.transform.localPosition = localPos;
        instance.transform.localScale = Vector3.one;

        TowerSelectionAsyncRandom towerSelection = instance.GetComponent<TowerSelectionAsyncRandom>();
        towerSelection.m_AsyncManager = this;

        return towerSelection;
    }

    /// <summary>
    /// Next is lit before the search, even if no slot turns out to be free.
    /// </summary>
    public void TowerSelected(TowerSelection tower)
    {
        SetNextButtonActive(true);

        for (int i = 0; i < m_ChosenTowerIcons.Length; i++)
        {
            if (m_ChosenTowerIcons[i].IsEmpty)
            {
                TowerSelected(tower, i);
                return;
            }
        }

        Debug.LogWarning("No free tower selections remaining!");
    }

    public void TowerSelected(TowerSelection towerSelection, int chosenIndex)
    {
        // The slot is reinitialised before SelectTower so no leftover state remains from an
        // earlier tower.
        m_ChosenTowerIcons[chosenIndex].Initialise();
        m_ChosenTowerIcons[chosenIndex].SelectTower(towerSelection, 0.75f);
    }

    /// <summary>
    /// Finds the slot holding this exact entry by reference and clears only the first match.
    /// </summary>
    public void TowerDeselected(TowerSelection a_SelectedTower)
    {
        for (int i = 0; i < m_ChosenTowerIcons.Length; i++)
        {
            if (m_ChosenTowerIcons[i].SelectedTower == a_SelectedTower)
            {
                TowerDeselected(i);
                return;
            }
        }

        Debug.LogWarning("Couldnt find a tower chosen for tower [" + a_SelectedTower + "].", a_SelectedTower);
    }

    /// <summary>
    /// Clears one slot and closes the gap. For example, with A, B, C, empty, clearing index 0
    /// copies B into 0 and C into 1, leaving B, C, empty, empty. The shift stops at the first empty
    /// slot.
    /// </summary>
    private void TowerDeselected(int chosenIndex)
    {
        if (!m_ChosenTowerIcons[chosenIndex].IsEmpty)
        {
            m_ChosenTowerIcons[chosenIndex].DeselectTower();

            for (int i = chosenIndex + 1; i < m_ChosenTowerIcons.Length; i++)
            {
                if (!m_ChosenTowerIcons[i].IsEmpty)
                {
                    m_ChosenTowerIcons[i - 1].CopyValuesFrom(m_ChosenTowerIcons[i]);
                    m_ChosenTowerIcons[i].ResetIcon();
                }
                else
                {
                    break;
                }
            }

            // Because the slots are packed, an empty slot 0 means none are left, so Next is faded.
            if (m_ChosenTowerIcons[0].IsEmpty)
            {
                SetNextButtonActive(false);
            }
        }
        else
        {
            Debug.Log("The tower at index [" + chosenIndex + "] is already empty! The button should have been disabled...");
        }
    }

    private void BackOnClick()
    {
        // Hides the screen before the manager is told to cancel.
        gameObject.SetActive(false);

        m_AsyncManager.CancelChoosingTowersForZone();
    }

    /// <summary>
    /// Walks the slots in order. Filled slots holding a random-tower entry contribute its
    /// RandomTower instead of Tower, and null towers are skipped.
    /// </summary>
    private void NextOnClick()
    {
        List<UnitTower> chosenTowers = new List<UnitTower>();
        
        string chosenString = string.Empty;

        for (int i = 0; i < m_ChosenTowerIcons.Length; i++)
        {
            if (!m_ChosenTowerIcons[i].IsEmpty)
            {
                TowerSelection selected = m_ChosenTowerIcons[i].SelectedTower;
                UnitTower selectedTower = selected.Tower;

                if (selected is TowerSelectionAsyncRandom)
                {
                    selectedTower = ((TowerSelectionAsyncRandom)selected).RandomTower;
                }

                if (selectedTower != null)
                {
                    chosenTowers.Add(selectedTower);
                    // The text is built only for the log and ends with a trailing ", ".
                    chosenString += selectedTower.UnitName + ", ";
                }
            }
        }

        // Towers is left unchanged when nothing was chosen.
        if(chosenTowers.Count > 0)
        {
            Towers = chosenTowers.ToArray();

            Debug.Log("You have pressed next! Selected towers = [" + chosenString + "]...");

            m_AsyncManager.TowersChosenForZone();
        }
        else
        {
            Debug.LogWarning("Trying to continue without selecting any towers!");
        }
    }

    public void ClearCurrentSelection()
    {
        // Each call shifts the next tower into slot 0, so the loop runs once per filled slot.
        while (!m_ChosenTowerIcons[0].IsEmpty)
        {
            TowerDeselected(0);
        }
    }

    /// <summary>
    /// Matches each type value to the first tower with that m_SiegecraftTowerType. Unmatched values
    /// log an error and are skipped, so Towers can be shorter than the input, and repeated values
    /// give repeated towers.
    /// </summary>
    public void PopulateSelectedTowersFromAsyncData(SiegecraftTowerType[] a_SelectedTowerTypes)
    {
        List<UnitTower> selectedTowers = new List<UnitTower>();

        for (int i = 0; i < a_SelectedTowerTypes.Length; i++)
        {
            bool foundTower = false;

            // Awake removed the always-add towers from m_TowerTypesToShow, so they are searched
            // too, presets first.
            List<UnitTower> allTowers = new List<UnitTower>(m_TowerTypesToAlwaysAdd);
            allTowers.AddRange(m_TowerTypesToShow);
            foreach (UnitTower tower in allTowers)
            {
                if (tower.m_SiegecraftTowerType == a_SelectedTowerTypes[i])
                {
                    selectedTowers.Add(tower);
                    foundTower = true;
                    break;
                }
            }

            if (!foundTower)
            {
                Debug.LogError("Could not find tower of type [" + a_SelectedTowerTypes[i] + "].");
            }
        }

        Towers = selectedTowers.ToArray();
    }
}
