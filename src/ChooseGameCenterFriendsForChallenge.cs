/*
 * Fills a grid with one row per Game Center friend who has a score on the given leaderboard, then
 * shows the panel. Each call destroys the previous rows first, so calling it again rebuilds the
 * list instead of adding to it. Each row is a clone of a template row, activated and initialised
 * with that friend's data and score.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// Lists the Game Center friends with a score on a leaderboard, to challenge them to beat a score.
/// </summary>
public class ChooseGameCenterFriendsForChallenge : MonoBehaviour
{
	public GameObject m_Root;
	public SingleFriendChallenge m_RowToClone;
	public UIGrid m_Grid;

	private List<SingleFriendChallenge> m_Rows = new List<SingleFriendChallenge>();

	public long ScoreToBeat { get; private set; }
	public string LeaderboardID { get; private set; }

	public void ShowFriendsToChallengeForLeaderboardID (string a_LeaderboardID, long a_Score)
	{
		LeaderboardID = a_LeaderboardID;
		ScoreToBeat = a_Score;
		foreach (SingleFriendChallenge l_Row in m_Rows)
		{
			Destroy(l_Row.gameObject);
		}
		m_Rows.Clear();

		// A null friends list is treated as an empty one, so the panel still opens with no rows.
		List<GameCenterPlayer> l_Friends = GameCenterAsyncGameManager.GetAllGameCenterFriendsData() ?? new List<GameCenterPlayer>();
		foreach (GameCenterPlayer l_Friend in l_Friends)
		{
			GameCenterScore l_Score = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(l_Friend.playerId, a_LeaderboardID);
			// Friends with no score on this leaderboard get no row.
			if (l_Score != null)
			{
				GameObject l_Row = (GameObject)Instantiate(m_RowToClone.gameObject);
				l_Row.transform.parent = m_Grid.transform;
				l_Row.SetActive(true);
				SingleFriendChallenge l_Challenge = l_Row.GetComponent<SingleFriendChallenge>();
				l_Challenge.Initialise(l_Friend, l_Score);
				m_Rows.Add(l_Challenge);
			}
		}
		// The grid is laid out once, after every row has been added.
		m_Grid.Reposition();
		m_Root.SetActive(true);
	}
}
