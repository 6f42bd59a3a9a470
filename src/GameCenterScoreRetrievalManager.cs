/*
 * Serialises Game Center score work through two static queues, one for fetching a player's scores
 * and one for reporting a score, so at most one request of each kind is in flight with
 * GameCenterBinding at a time. The public static methods enqueue a request and start it if nothing
 * of that kind is running. The GameCenterManager result events then fire the request's callback
 * and the static events, clear the current request and start the next one. A failed request goes
 * back to the end of its queue until it has failed MAX_RETRIES times.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class GameCenterScoreRetrievalManager : MonoBehaviour
{
    /// <summary>
    /// This counts failures, not retries: a request starts at attempt 0 and is dropped when the
    /// counter reaches 5, so it is sent at most five times in all.
    /// </summary>
    private const int MAX_RETRIES = 5;
    
    /// <summary>
    /// This is the retrieval in flight, or null when none is. ProcessNextRequestItemInQueue only
    /// starts a new one while this is null, and each result handler nulls it before moving on.
    /// </summary>
    private static GameCenterScoreRetrievalRequest m_CurrentRetrievalRequest = null;
    /// <summary>
    /// Pending retrievals are taken from index 0. High-priority requests are inserted at the front
    /// and failed ones are appended at the back.
    /// </summary>
    private static List<GameCenterScoreRetrievalRequest> m_GameCenterScoreRetrievalQueue = new List<GameCenterScoreRetrievalRequest>();
    
    /// <summary>
    /// The submission in flight gates its own queue the same way, independently of the retrieval
    /// queue, so one of each kind can be pending with the binding at once.
    /// </summary>
    private static GameCenterScoreSubmissionRequest m_CurrentSubmissionRequest = null;
    private static List<GameCenterScoreSubmissionRequest> m_GameCenterScoreSubmissionQueue = new List<GameCenterScoreSubmissionRequest>();

    /// <summary>
    /// Raised for every retrieval outcome: with the scores on success, and with a null list on
    /// every failure, including failures that will still be retried.
    /// </summary>
    public static event System.Action<GameCenterScoreRetrievalRequest, List<GameCenterScore>> GameCenterScoresReceived;
    /// <summary>
    /// Raised after every report outcome, success or failure alike; only the per-request callback's
    /// bool tells the two apart.
    /// </summary>
    public static event System.Action<GameCenterScoreSubmissionRequest> GameCenterScoreSubmitted;
    private static void GameCenterScoresReceivedEvent (GameCenterScoreRetrievalRequest a_Request, List<GameCenterScore> a_Scores) { if (GameCenterScoresReceived != null) { GameCenterScoresReceived(a_Request, a_Scores); } }
    private static void GameCenterScoreSubmittedEvent (GameCenterScoreSubmissionRequest a_Request) { if (GameCenterScoreSubmitted != null) { GameCenterScoreSubmitted(a_Request); } }
    
    #region Events
    /// <summary>
    /// The handlers are instance methods, so results only reach the static queues while some
    /// instance of this component is enabled. A request started without one stays current, and
    /// later requests wait behind it.
    /// </summary>
    private void OnEnable()
    {
        GameCenterManager.scoresForPlayerIdLoadedEvent += ScoresForPlayerIDLoaded;
        GameCenterManager.retrieveScoresForPlayerIdFailedEvent += RetrieveScoresForPlayerIDFailed;
        GameCenterManager.reportScoreFinishedEvent += ReportScoreFinished;
        GameCenterManager.reportScoreFailedEvent += ReportScoreFailed;
    }
    
    private void OnDisable()
    {
        GameCenterManager.scoresForPlayerIdLoadedEvent -= ScoresForPlayerIDLoaded;
        GameCenterManager.retrieveScoresForPlayerIdFailedEvent -= RetrieveScoresForPlayerIDFailed;
        GameCenterManager.reportScoreFinishedEvent -= ReportScoreFinished;
        GameCenterManager.reportScoreFailedEvent -= ReportScoreFailed;
    }
    
    private void ScoresForPlayerIDLoaded(GameCenterRetrieveScoresResult a_Scores)
    {
        if (m_CurrentRetrievalRequest != null)
        {
            // The player ID is registered with GameCenterAsyncRankingManager before the request's
            // own callback runs.
            GameCenterAsyncRankingManager.AddNewGCIDScoresRetrieved(m_CurrentRetrievalRequest.m_PlayerID);
        
            m_CurrentRetrievalRequest.FireCallback(a_Scores.scores);
        }
        
        // This is fired outside the null check, so listeners can receive a null request if a
        // result arrives with nothing in flight.
        GameCenterScoresReceivedEvent(m_CurrentRetrievalRequest, a_Scores.scores);
        
        // The current request must be cleared before ProcessNextRequestItemInQueue, which only
        // dequeues while no request is current.
        m_CurrentRetrievalRequest = null;
        
        ProcessNextRequestItemInQueue();
    }
    
    private void RetrieveScoresForPlayerIDFailed(string a_Error)
    {
        Debug.LogWarning("Retrieve scores for request [" + m_CurrentRetrievalRequest + "] just failed with error [" + a_Error + "].");
        
        if (m_CurrentRetrievalRequest != null)
        {
            // Trace: the first failure takes the count from 0 to 1 and requeues the request. The
            // fifth takes it to 5, fires the callback with null and drops the request.
            m_CurrentRetrievalRequest.m_AttemptNumber++;
            
            if (m_CurrentRetrievalRequest.m_AttemptNumber >= MAX_RETRIES)
            {
                Debug.LogWarning("Just hit max number of retries for [" + m_CurrentRetrievalRequest + "] - giving up!");
                m_CurrentRetrievalRequest.FireCallback(null);
            }
            else
            {
                // The request is requeued behind everything already waiting, and its callback is
                // not fired yet.
                m_GameCenterScoreRetrievalQueue.Add(m_CurrentRetrievalRequest);
            }
        }
        
        // As on success, listeners get the failed request with a null list, then it is cleared.
        GameCenterScoresReceivedEvent(m_CurrentRetrievalRequest, null);
        
        m_CurrentRetrievalRequest = null;
        
        ProcessNextRequestItemInQueue();
    }
    
    private void ReportScoreFinished(string a_LeaderboardID)
    {
        Debug.Log("Just successfully submitted request [" + m_CurrentSubmissionRequest + "] to leaderboard [" + a_LeaderboardID + "].");
        
        // The callback runs first, then the static event, both with the same request object.
        m_CurrentSubmissionRequest.FireCallback(true);
        
        GameCenterScoreSubmittedEvent(m_CurrentSubmissionRequest);
        
        m_CurrentSubmissionRequest = null;
        
        ProcessNextSubmitItemInQueue();
    }
    
    private void ReportScoreFailed(string a_Error)
    {
        Debug.LogWarning("Report score for request [" + m_CurrentSubmissionRequest + "] just failed with error [" + a_Error + "].");
        
        m_CurrentSubmissionRequest.m_AttemptNumber++;
        
        if (m_CurrentSubmissionRequest.m_AttemptNumber >= MAX_RETRIES)
        {
            Debug.LogWarning("Just hit max number of retries for [" + m_CurrentSubmissionRequest + "] - giving up!");
            m_CurrentSubmissionRequest.FireCallback(false);
        }
        else
        {
            // A submission that will be retried still raises GameCenterScoreSubmitted below, so
            // listeners see the same request once per failed attempt.
            m_GameCenterScoreSubmissionQueue.Add(m_CurrentSubmissionRequest);
        }
        
        GameCenterScoreSubmittedEvent(m_CurrentSubmissionRequest);
        
        m_CurrentSubmissionRequest = null;
        
        ProcessNextSubmitItemInQueue();
    }
    #endregion
    
    #region Retrieval Methods
    /// <summary>
    /// A high-priority request goes ahead of all waiting ones but not ahead of the one already in
    /// flight. The leaderboard ID defaults to null and is passed unchanged to GameCenterBinding.
    /// </summary>
    public static void RetrieveGameCenterScoresForPlayer (string a_PlayerID, string a_LeaderboardID = null, 
            System.Action<GameCenterScoreRetrievalRequest, List<GameCenterScore>> a_Callback = null, 
            bool a_HighPriority = false)
    {
        GameCenterScoreRetrievalRequest l_Request = new GameCenterScoreRetrievalRequest(a_PlayerID, a_LeaderboardID, 0, a_Callback);
        
        if (a_HighPriority)
        {
            m_GameCenterScoreRetrievalQueue.Insert(0, l_Request);
        }
        else
        {
            m_GameCenterScoreRetrievalQueue.Add(l_Request);
        }
        
        // The queue is only started here when idle; otherwise the new request is started by the
        // result handler of the one in flight.
        if (m_CurrentRetrievalRequest == null)
        {
            ProcessNextRequestItemInQueue();
        }
    }

    private static void ProcessNextRequestItemInQueue ()
    {
        if (m_CurrentRetrievalRequest == null && m_GameCenterScoreRetrievalQueue.Count > 0)
        {
            // The request is taken from index 0 and marked current before the binding is called,
            // so a result for this call finds it set.
            m_CurrentRetrievalRequest = m_GameCenterScoreRetrievalQueue[0];
            m_GameCenterScoreRetrievalQueue.RemoveAt(0);
            GameCenterBinding.retrieveScoresForPlayerId(m_CurrentRetrievalRequest.m_PlayerID, m_CurrentRetrievalRequest.m_LeaderboardID);
        }
    }
    #endregion
    
    #region Submission Methods
    public static void ReportGameCenterScore (string a_LeaderboardID, long a_Value, long a_Context, System.Action<GameCenterScoreSubmissionRequest, bool> a_Callback = null)
    {
        // Negative values and contexts are clamped to zero; for example, a value of -3 is reported
        // as 0.
        if (a_Value < 0L) { a_Value = 0L; }
        if (a_Context < 0L) { a_Context = 0L; }
        
        GameCenterScoreSubmissionRequest l_Request = new GameCenterScoreSubmissionRequest(a_LeaderboardID, a_Value, a_Context, 0, a_Callback);
        // Submissions have no priority option and join the back of the queue.
        m_GameCenterScoreSubmissionQueue.Add(l_Request);
        
        if (m_CurrentSubmissionRequest == null)
        {
            ProcessNextSubmitItemInQueue();
        }
    }
    
    private static void ProcessNextSubmitItemInQueue ()
    {
        if (m_CurrentSubmissionRequest == null && m_GameCenterScoreSubmissionQueue.Count > 0)
        {
            m_CurrentSubmissionRequest = m_GameCenterScoreSubmissionQueue[0];
            m_GameCenterScoreSubmissionQueue.RemoveAt(0);
            GameCenterBinding.reportScore(m_CurrentSubmissionRequest.m_Value, m_CurrentSubmissionRequest.m_Context, m_CurrentSubmissionRequest.m_LeaderboardID);
        }
    }
    #endregion
}

/// <summary>
/// Carries one retrieval's player and leaderboard IDs, its failure count and an optional callback
/// that receives this request and the scores.
/// </summary>
public class GameCenterScoreRetrievalRequest
{
    public string m_PlayerID;
    public string m_LeaderboardID;
    public int m_AttemptNumber;
    public System.Action<GameCenterScoreRetrievalRequest, List<GameCenterScore>> m_Callback;
    
    public GameCenterScoreRetrievalRequest ()
    {
        m_PlayerID = string.Empty;
        m_LeaderboardID = string.Empty;
        m_AttemptNumber = 0;
        m_Callback = null;
    }
    
    public GameCenterScoreRetrievalRequest (string a_PlayerID, 
            string a_LeaderboardID,
            int a_AttemptNumber = 0, 
            System.Action<GameCenterScoreRetrievalRequest, List<GameCenterScore>> a_Callback = null)
    {
        m_PlayerID = a_PlayerID;
        m_LeaderboardID = a_LeaderboardID;
        m_AttemptNumber = a_AttemptNumber;
        m_Callback = a_Callback;
    }
    
    /// <summary>
    /// Does nothing when no callback was given. The manager calls it once on success, or with null
    /// after the last failed attempt, never on failures that are retried.
    /// </summary>
    public void FireCallback(List<GameCenterScore> a_ScoresRetrieved)
    {
        if (m_Callback != null)
        {
            m_Callback(this, a_ScoresRetrieved);
        }
    }
    
    /// <summary>
    /// Used in the manager's log messages, so the attempt number shows which try failed.
    /// </summary>
    public override string ToString ()
    {
        return "GCID = " + m_PlayerID + " | Leaderboard = " + m_LeaderboardID + " | Attempt #" + m_AttemptNumber;
    }
}

/// <summary>
/// Carries one score report, its failure count and an optional callback told whether the report
/// succeeded.
/// </summary>
public class GameCenterScoreSubmissionRequest
{
    public string m_LeaderboardID;
    public long m_Value;
    public long m_Context;
    public int m_AttemptNumber;
    public System.Action<GameCenterScoreSubmissionRequest, bool> m_Callback;
    
    public GameCenterScoreSubmissionRequest () : this (string.Empty, 0L, 0L, 0, null)
    {
    }
    
    public GameCenterScoreSubmissionRequest (string a_LeaderboardID, long a_Value, long a_Context,
            int a_AttemptNumber = 0, System.Action<GameCenterScoreSubmissionRequest, bool> a_Callback = null)
    {
        m_LeaderboardID = a_LeaderboardID;
        m_Value = a_Value;
        m_Context = a_Context;
        m_AttemptNumber = a_AttemptNumber;
        m_Callback = a_Callback;
    }
    
    /// <summary>
    /// Called with true on success and with false only after MAX_RETRIES failures.
    /// </summary>
    public void FireCallback(bool a_Success)
    {
        if (m_Callback != null)
        {
            m_Callback(this, a_Success);
        }
    }
    
    public override string ToString ()
    {
        return "Leaderboard [" + m_LeaderboardID + "] - Score [" + m_Value + "] - Attempt #" + m_AttemptNumber;
    }
}
