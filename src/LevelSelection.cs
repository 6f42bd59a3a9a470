/*
 * Represents one level marker on the level map. Each time it is enabled it shows or hides itself
 * from the level's unlock state, plays the unlock path the first time an unlocked level is seen,
 * sets the current-level particles and perfect medals, and shows friends on this level. While
 * enabled it listens for Game Center player and score updates. Each update pushes a five-second
 * reload deadline forward, and one coroutine waits for that deadline before refreshing the friends
 * shown. A tap passes the marker to the level select manager.
 */
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class LevelSelection : MonoBehaviour
{
    public GameObject m_ParentGameobject;

    public LevelSelectScreenManager m_Manager;
    public LevelLoadData m_LevelLoadData;

    public GameObject m_CurrentLevelParticlesParent;
    public LevelSelectionPerfectIcons m_LevelSelectionIcons;
    public LevelSelectionUnlockPath m_UnlockPath;

    /// <summary>
    /// Passed to the popup as the last completed level; null when no previous level is linked.
    /// </summary>
    public LevelSelection m_PreviousLevel;
    /// <summary>
    /// Used to decide whether a friend has moved beyond this level; null on the last level.
    /// </summary>
    public LevelSelection m_NextLevel;

    /// <summary>
    /// Taps are ignored while the map camera reports it has scrolled too far.
    /// </summary>
    private bool CanDoLevelOnClick
    {
        get { return !LevelSelectCameraControl.HasScrolledTooFar; }
    }

    /// <summary>
    /// Deadline, in real seconds since startup, that a pending friend reload waits for; -1 means
    /// none pending.
    /// </summary>
    private float m_TimeUntilNextFriendReload = -1.0f;

    private void OnEnable()
    {
        // These subscriptions are paired with the removals in OnDisable.
        GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived += ShowFriendsOnThisLevel;
        GameCenterAsyncRankingManager.NewScoreDataReceived += ShowFriendsOnThisLevel;

        // Without an assigned parent, the transform's parent is used, or this object itself when
        // it has none.
        if (m_ParentGameobject == null)
        {
            if (transform.parent != null)
            {
                m_ParentGameobject = transform.parent.gameObject;
            }
            else
            {
                m_ParentGameobject = gameObject;
            }
        }

        // Locked levels hide their parent object, name and path; unlocked ones show the parent.
        if (!m_LevelLoadData.LevelIsUnlocked)
        {
            m_ParentGameobject.SetActive(false);
            if (m_LevelSelectionIcons != null)
            {
                m_LevelSelectionIcons.m_LevelNameParent.SetActive(false);
            }
            HidePathImmediately();
        }
        else
        {
            m_ParentGameobject.SetActive(true);

            // Any error while setting the name label, such as a missing label, is swallowed so the
            // rest of the setup still runs.
            try
            {
                if (m_LevelSelectionIcons.m_LevelNameLabel != null)
                {
                    m_LevelSelectionIcons.m_LevelNameLabel.text = m_LevelLoadData.LevelName;
                }
                else
                {
                    m_LevelSelectionIcons.m_LevelNameParent.GetComponentInChildren<UILabel>().text = m_LevelLoadData.LevelName;
                }
            }
            catch
            {}

            // The unlock animation plays once; marking the level seen makes later enables show the
            // path immediately.
            if (!m_LevelLoadData.LevelHasBeenSeen)
            {
                ShowUnlockAnimation();
                m_LevelLoadData.LevelHasBeenSeen = true;
            }
            else
            {
                ShowPathImmediately();
            }
        }

        // Particles mark levels that are not yet complete.
        if (!m_LevelLoadData.LevelIsComplete)
        {
            m_CurrentLevelParticlesParent.SetActive(true);
        }
        else
        {
            m_CurrentLevelParticlesParent.SetActive(false);
        }

        if (m_LevelSelectionIcons != null)
        {
            #region Medal Easy

            if (m_LevelLoadData.LevelIsCompletePerfectEasy)
            {
                m_LevelSelectionIcons.m_EasyPerfectParent.SetActive(true);
            }
            else if (m_LevelLoadData.LevelIsComplete)
            {
                m_LevelSelectionIcons.m_EasyPerfectParent.SetActive(false);
            }
            else
            {
                m_LevelSelectionIcons.m_EasyPerfectParent.SetActive(false);
            }

            #endregion

            #region Medal Hard

            // A hard perfect also turns on the easy perfect medal.
            if (m_LevelLoadData.LevelIsCompletePerfectHard)
            {
                m_LevelSelectionIcons.m_EasyPerfectParent.SetActive(true);
                m_LevelSelectionIcons.m_HardPerfectParent.SetActive(true);
            }
            else if (m_LevelLoadData.LevelIsComplete)
            {
                m_LevelSelectionIcons.m_HardPerfectParent.SetActive(false);
            }
            else
            {
                m_LevelSelectionIcons.m_HardPerfectParent.SetActive(false);
            }

            #endregion

            // Friends are first drawn here; later refreshes come from the update events through
            // ShowFriendsOnThisLevel.
            DoShowFriendsOnThisLevel();
        }
    }

    private void OnDisable()
    {
        GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived -= ShowFriendsOnThisLevel;
        GameCenterAsyncRankingManager.NewScoreDataReceived -= ShowFriendsOnThisLevel;

        // Disabling stops a waiting reload, so the next event after re-enabling starts a new one.
        m_TimeUntilNextFriendReload = -1.0f;
    }

    /// <summary>
    /// Returns friends whose scores have been fetched, who have a positive score on this level, and
    /// who have no positive score on the next level. A friend with 1200 here and nothing on the
    /// next level is listed; any positive score on the next level leaves them out; when m_NextLevel
    /// is null, every friend who completed this level is listed.
    /// </summary>
    private List<GameCenterPlayer> GetFriendsOnThisLevel()
    {
        List<GameCenterPlayer> allGameCenterFriendsData = GameCenterAsyncGameManager.GetAllGameCenterFriendsData();
        List<GameCenterPlayer> friendsOnThisLevelData = new List<GameCenterPlayer>();

        if (allGameCenterFriendsData == null)
        {
            allGameCenterFriendsData = new List<GameCenterPlayer>();
        }

        foreach (GameCenterPlayer friend in allGameCenterFriendsData)
        {
            if (friend != null)
            {
                // Friends whose scores have not been retrieved yet are skipped rather than treated
                // as not having played.
                if (!GameCenterAsyncRankingManager.PlayerScoresHaveBeenRetrieved(friend.playerId))
                {
                    continue;
                }

                bool friendHasCompletedLevel = false;

                // It's possible this isn't set up properly, so need to make sure before doing entire thing.
                if (!string.IsNullOrEmpty(m_LevelLoadData.m_GameCenterLeaderboardID))
                {
                    GameCenterScore scoreForFriend = GameCenterAsyncRankingManager
                        .GetScoreForPlayerIDAndLeaderboardID(friend.playerId, m_LevelLoadData.m_GameCenterLeaderboardID);

                    if (scoreForFriend != null && scoreForFriend.value > 0)
                    {
                        // Score exists and is at least 1, so friend has completed this level.
                        friendHasCompletedLevel = true;
                    }
                }
                else if (!string.IsNullOrEmpty(m_LevelLoadData.m_GameCenterGroupLeaderboardID))
                {
                    GameCenterScore scoreForFriend = GameCenterAsyncRankingManager
                        .GetScoreForPlayerIDAndLeaderboardID(friend.playerId, m_LevelLoadData.m_GameCenterGroupLeaderboardID);

                    if (scoreForFriend != null && scoreForFriend.value > 0)
                    {
                        // The group leaderboard holds several levels in one score; this level's
                        // part is extracted from the value and context using the level's group
                        // index.
                        long friendsScoreThisLevel = HelperFunctions
                            .GetSingleScoreFromContextValue(scoreForFriend.value,
                                                            (long) scoreForFriend.context,
                                                            m_LevelLoadData.m_GameCenterGroupLeaderboardIndex);

                        if (friendsScoreThisLevel > 0)
                        {
                            friendHasCompletedLevel = true;
                        }
                    }
                }

                if (friendHasCompletedLevel)
                {
                    bool friendHasCompletedNextLevel = false;

                    // Same completion test as above, applied to the next level.
                    if (m_NextLevel != null)
                    {
                        // It's possible this isn't set up properly, so need to make sure before doing entire thing.
                        if (!string.IsNullOrEmpty(m_NextLevel.m_LevelLoadData.m_GameCenterLeaderboardID))
                        {
                            GameCenterScore scoreForFriend = GameCenterAsyncRankingManager
                                .GetScoreForPlayerIDAndLeaderboardID(friend.playerId,
                                                                     m_NextLevel.m_LevelLoadData.m_GameCenterLeaderboardID);

                            if (scoreForFriend != null && scoreForFriend.value > 0)
                            {
                                // Score exists and is at least 1, so friend has completely this level, so don't show them for it.
                                friendHasCompletedNextLevel = true;
                            }
                        }
                        else if (!string.IsNullOrEmpty(m_NextLevel.m_LevelLoadData.m_GameCenterGroupLeaderboardID))
                        {
                            GameCenterScore scoreForFriend = GameCenterAsyncRankingManager
                                .GetScoreForPlayerIDAndLeaderboardID(friend.playerId,
                                                                     m_NextLevel.m_LevelLoadData
                                                                                .m_GameCenterGroupLeaderboardID);

                            if (scoreForFriend != null && scoreForFriend.value > 0)
                            {
                                long friendsScoreThisLevel = HelperFunctions
                                    .GetSingleScoreFromContextValue(scoreForFriend.value,
                                                                    (long) scoreForFriend.context,
                                                                    m_NextLevel.m_LevelLoadData
                                                                               .m_GameCenterGroupLeaderboardIndex);

                                if (friendsScoreThisLevel > 0)
                                {
                                    friendHasCompletedNextLevel = true;
                                }
                            }
                        }
                    }

                    if (!friendHasCompletedNextLevel)
                    {
                        friendsOnThisLevelData.Add(friend);
                    }
                }
            }
        }

        return friendsOnThisLevelData;
    }

    /// <summary>
    /// Called on each player or score update; resets the shared friend counter, then returns early
    /// for endless levels or when there is no network.
    /// </summary>
    private void ShowFriendsOnThisLevel()
    {
        LevelSelectionPerfectIcons.m_CurrentNumFriendsInLevelSelect = 0;

        if (m_LevelLoadData.m_IsEndless
            || Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // With updates at 10 s and 12 s, the deadline becomes 15 s and then 17 s, and the single
        // coroutine started at 10 s refreshes at 17 s.
        if (m_TimeUntilNextFriendReload >= Time.realtimeSinceStartup)
        {
            // It's not far enough away, so update with how far we've come so far and exit.
            m_TimeUntilNextFriendReload = Time.realtimeSinceStartup + 5.0f;
        }
        else
        {
            // Wait for 5 seconds before trying to reload friends so as to not swarm the OnEnable() of this object.
            m_TimeUntilNextFriendReload = Time.realtimeSinceStartup + 5.0f;
            StartCoroutine(ReloadFriendsDataOnThisLevelDelayed());
        }
    }

    private IEnumerator ReloadFriendsDataOnThisLevelDelayed()
    {
        // A destroyed object compares equal to null in Unity, which ends the wait without
        // refreshing.
        GameObject go = gameObject;

        // Rechecks the deadline every frame because later updates may push it further out.
        while (go != null && Time.realtimeSinceStartup < m_TimeUntilNextFriendReload)
        {
            yield return null;
        }

        if (go != null)
        {
            DoShowFriendsOnThisLevel();
        }
    }

    private void DoShowFriendsOnThisLevel()
    {
        // Network is checked again because this also runs after the delayed wait;
        // m_LevelSelectionIcons is used here without a check, so it must be assigned.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            List<GameCenterPlayer> friendsData = GetFriendsOnThisLevel();
            m_LevelSelectionIcons.ShowFriendsOnThisLevel(friendsData);
        }
    }

    private void HidePathImmediately()
    {
        if (m_UnlockPath != null)
        {
            m_UnlockPath.HidePathImmediately();
        }
    }

    /// <summary>
    /// The path helpers do nothing when no unlock path is assigned.
    /// </summary>
    private void ShowUnlockAnimation()
    {
        if (m_UnlockPath != null)
        {
            m_UnlockPath.ShowPathAnimation();
        }
    }

    private void ShowPathImmediately()
    {
        if (m_UnlockPath != null)
        {
            m_UnlockPath.ShowPathImmediately();
        }
    }

    private void LevelOnClick()
    {
        if (CanDoLevelOnClick)
        {
            m_Manager.LevelSelected(this);
        }
    }
}
