/*
 * Shows a level's details in a popup. AssignLevelLoadData copies the name, high score, perfect
 * badges, image and endless-or-normal group into two parallel widget sets, one for a
 * split-leaderboard layout and one without, and activates the one without. ShowPopup assigns the
 * data, activates the object and rebuilds the player list. The list is also rebuilt whenever the
 * async Game Center managers report new player or score data while the popup is enabled. Google
 * Play Games results passed to OnGoogleGamesLevelScoresLoaded add one cloned row per score. Easy,
 * hard and hide actions go to the owning LevelSelectScreenManager.
 */
using Prime31;
using UnityEngine;
using System.Collections.Generic;


public class SingleLevelPopup : MonoBehaviour 
{
    private const string LEVEL_IMAGE_RESOURCES_DIRECTORY = "AdventureFramework/Levels/";
    public LevelSelectScreenManager m_Manager;

    public GameObject m_SplitLeaderboardParent;

    public UILabel m_LevelName;
    public I18nUILabelPrefixSuffix m_HighScoreLabel;
    public UITexture m_LevelImageTexture;
    public GameObject m_PerfectEasyRoot;
    public GameObject m_PerfectHardRoot;
    public GameObject m_PerfectGroup;
    public GameObject m_EndlessGroup;

    public GameObject m_NoLeaderboardParent;

    public UILabel m_LevelName2;
    public I18nUILabelPrefixSuffix m_HighScoreLabel2;
    public UITexture m_LevelImageTexture2;
    public GameObject m_PerfectEasyRoot2;
    public GameObject m_PerfectHardRoot2;
    public GameObject m_PerfectGroup2;
    public GameObject m_EndlessGroup2;
    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;
    public GameObject m_NotSignedInToGameCenterParent;
    public GameObject m_NoFriendsParent;
    public GameObject m_NoScoresAtThisLevelParent;
    public GameObject m_ScrollListExtraParent;

    public SingleLevelGameCenterPlayerDetails m_PlayerToClone;

    [HideInInspector]
    private LevelLoadData m_PreviousLevelLoadData;
    public LevelLoadData m_LevelLoadData;

    /// <summary>
    /// Every row made by ClonePlayer is recorded here, so DeleteAllClonedPlayers can destroy them
    /// before a rebuild. ShowPopup goes through ShowFriendsOnThisLevel, which clears them.
    /// </summary>
    private List<SingleLevelGameCenterPlayerDetails> m_ClonedPlayers = new List<SingleLevelGameCenterPlayerDetails>();

    /// <summary>
    /// Subscribes on enable and unsubscribes on disable, so the static events reach this popup only
    /// while it is active.
    /// </summary>
    void OnEnable()
    {
        GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived += ShowFriendsOnThisLevel;
        GameCenterAsyncRankingManager.NewScoreDataReceived += ShowFriendsOnThisLevel;
    }

    void OnDisable()
    {
        GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived -= ShowFriendsOnThisLevel;
        GameCenterAsyncRankingManager.NewScoreDataReceived -= ShowFriendsOnThisLevel;
    }

    void EasyClicked()
    {
        m_Manager.EasySelected(this);
    }

    void HardClicked()
    {
        m_Manager.HardSelected(this);
    }

    public void AssignLevelLoadData(LevelLoadData a_LevelLoadData, LevelLoadData a_PreviousLevelLoadData)
    {
        // Resets the layout to the no-leaderboard version each time, then fills both widget sets
        // identically.
        m_SplitLeaderboardParent.SetActive(false);
        m_NoLeaderboardParent.SetActive(true);
        
        m_LevelLoadData = a_LevelLoadData;
        m_PreviousLevelLoadData = a_PreviousLevelLoadData;

        m_LevelName.text = m_LevelLoadData.LevelName;
        m_LevelName2.text = m_LevelLoadData.LevelName;

        m_HighScoreLabel.IntValue = m_LevelLoadData.LevelHighScore;
        m_HighScoreLabel2.IntValue = m_LevelLoadData.LevelHighScore;

        if(m_LevelLoadData.LevelIsCompletePerfectEasy)
        {
            m_PerfectEasyRoot.SetActive(true);
            m_PerfectEasyRoot2.SetActive(true);
        }
        else
        {
            m_PerfectEasyRoot.SetActive(false);
            m_PerfectEasyRoot2.SetActive(false);
        }
        
        // A perfect hard completion also shows the easy badge. Otherwise only the hard badge is
        // hidden and the easy badge stays as set above.
        if(m_LevelLoadData.LevelIsCompletePerfectHard)
        {
            m_PerfectEasyRoot.SetActive(true);
            m_PerfectHardRoot.SetActive(true);

            m_PerfectEasyRoot2.SetActive(true);
            m_PerfectHardRoot2.SetActive(true);
        }
        else
        {
            m_PerfectHardRoot.SetActive(false);

            m_PerfectHardRoot2.SetActive(false);
        }

        // Loads the texture from Resources at the directory constant plus the image name. If none
        // is found, both textures are left unchanged.
        Texture t = Resources.Load(LEVEL_IMAGE_RESOURCES_DIRECTORY + m_LevelLoadData.m_LevelImageName, typeof(Texture)) as Texture;

        if(t != null)
        {
            m_LevelImageTexture.mainTexture = t;
            m_LevelImageTexture2.mainTexture = t;
        }

        // Endless levels show the endless group and hide the perfect-badge group; other levels do
        // the reverse.
        m_EndlessGroup.SetActive(a_LevelLoadData.m_IsEndless);
        m_PerfectGroup.SetActive(!a_LevelLoadData.m_IsEndless);

        m_EndlessGroup2.SetActive(a_LevelLoadData.m_IsEndless);
        m_PerfectGroup2.SetActive(!a_LevelLoadData.m_IsEndless);
    }

    public void Hide()
    {
        // Deactivating first triggers OnDisable, which removes the event handlers before the
        // manager is notified.
        gameObject.SetActive(false);
        m_Manager.OnPopupHidden();
    }

    public void ShowPopup(LevelLoadData a_LevelLoadData, LevelLoadData a_PreviousLevelLoadData)
    {
        // Data is assigned before activation, and activation comes before the rebuild, so the
        // level data and OnEnable's subscriptions are both in place when rows are built.
        AssignLevelLoadData(a_LevelLoadData, a_PreviousLevelLoadData);

        this.gameObject.SetActive(true);

        ShowFriendsOnThisLevel();
    }

    void ShowFriendsOnThisLevel()
    {
        DeleteAllClonedPlayers();
        UpdatePlayersList();
    }

    void UpdatePlayersList()
    {
        UpdatePlayersListAndroid();
    }

    /// <summary>
    /// Resets the list state by hiding the no-friends, no-scores and not-signed-in messages and
    /// showing the extra scroll content.
    /// </summary>
    void UpdatePlayersListAndroid()
    {
        m_NoFriendsParent.SetActive(false);
        m_NoScoresAtThisLevelParent.SetActive(false);
        m_NotSignedInToGameCenterParent.SetActive(false);
        m_ScrollListExtraParent.SetActive(true);
    }

    //-------------------------------- Google games Android

    void OnGoogleGamesLevelScoresLoaded(int a_StatusCode, List<GoogleLeaderboard> a_GoogleLeaderboards, List<GoogleLeaderboardScore> a_GoogleScores, int a_MoreResultsIndex)
    {
        // Only the first leaderboard in the result is examined. Its scores are used only when its
        // ID equals this level's Google Play Games leaderboard ID; otherwise the result is logged
        // and dropped.
        if (a_GoogleLeaderboards != null && a_GoogleLeaderboards.Count > 0)
        {
            GoogleLeaderboard leaderboard = a_GoogleLeaderboards[0];

            if(leaderboard.GetLeaderboardId() ==  m_LevelLoadData.m_GooglePlayGamesLeaderboardID)
            {
                if(a_GoogleScores != null && a_GoogleScores.Count != 0)
                {
                    Debug.Log("You have scores! Adding all [" + a_GoogleScores.Count + "] scores now!");

                    m_NoFriendsParent.SetActive(false);
                    m_NoScoresAtThisLevelParent.SetActive(false);
                    m_NotSignedInToGameCenterParent.SetActive(false);
                    m_ScrollListExtraParent.SetActive(true);

                    // One cloned row per score, initialised from the Google score alone. Existing
                    // clones are not cleared here, so these rows are appended.
                    foreach(GoogleLeaderboardScore score in a_GoogleScores)
                    {
                        SingleLevelGameCenterPlayerDetails newPlayer = ClonePlayer();
                        newPlayer.Initialise(score);
                    } /*foreach*/
                    
                    // Reposition lays out the new rows now, repositionNow asks the grid to lay
                    // them out again on its next update, and ResetPosition scrolls the panel back
                    // to its start.
                    m_DragPanelGrid.Reposition();
                    m_DragPanelGrid.repositionNow = true;
                    m_DragPanel.ResetPosition();
                }
                else
                {
                    Debug.Log("No scores for this level!");
                    m_NoScoresAtThisLevelParent.SetActive(true);
                    m_NotSignedInToGameCenterParent.SetActive(false);
                    m_NoFriendsParent.SetActive(false);
                    m_ScrollListExtraParent.SetActive(false);
                } /*if*/
            }
            else
            {
                Debug.LogWarning("Single Level Popup just got some scores for leaderboard [" + leaderboard.GetLeaderboardId() + "], but only cares about [" + m_LevelLoadData.m_GooglePlayGamesLeaderboardID + "]. Ignoring.");
            }
        }
        else
        {
            Debug.LogWarning("Just got a google games score loaded with leaderboards being null or empty!");
        } /*if*/
    }

    /// <summary>
    /// Instantiates the template row and parents it to the grid. Local scale and position are then
    /// reset, since reparenting keeps world values. Finally the row is activated and recorded in
    /// m_ClonedPlayers.
    /// </summary>
    SingleLevelGameCenterPlayerDetails ClonePlayer()
    {
        GameObject newPlayer = GameObject.Instantiate(m_PlayerToClone.gameObject) as GameObject;
        newPlayer.transform.parent = m_DragPanelGrid.transform;
        newPlayer.transform.localScale = Vector3.one;
        newPlayer.transform.localPosition = Vector3.zero;
        newPlayer.SetActive(true);
        
        SingleLevelGameCenterPlayerDetails asSinglePlayer = newPlayer.GetComponent<SingleLevelGameCenterPlayerDetails>();
        m_ClonedPlayers.Add(asSinglePlayer);
        
        return asSinglePlayer;
    }

    void DeleteAllClonedPlayers()
    {
        // Null entries, such as rows already destroyed elsewhere, are skipped. The list is always
        // emptied afterwards.
        foreach(SingleLevelGameCenterPlayerDetails clone in m_ClonedPlayers)
        {
            if(clone != null)
            {
                GameObject.Destroy(clone.gameObject);
            }
        }
        
        m_ClonedPlayers.Clear();
    }

    void ShowGameCenterLeaderboards()
    {
    }
}
