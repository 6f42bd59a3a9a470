using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// A level node's name, perfect medals and the avatars of friends who are at this level.
/// </summary>
public class LevelSelectionPerfectIcons : MonoBehaviour
{
	// Friends shown over the whole map, so the map is never crowded.
	public const int MAX_FRIENDS_IN_LEVEL_SELECT = 10;
	public static int m_CurrentNumFriendsInLevelSelect = 0;

	public GameObject m_LevelNameParent;
	public UILabel m_LevelNameLabel;
	public GameObject m_EasyPerfectParent;
	public GameObject m_HardPerfectParent;
	// One avatar a friend: each label shows a friend's name.
	public UILabel[] m_FriendLabels = new UILabel[0];

	public void ShowFriendsOnThisLevel(List<GameCenterPlayer> a_Friends)
	{
		for (int i = 0; i < m_FriendLabels.Length; i++)
		{
			bool l_Show = i < a_Friends.Count && m_CurrentNumFriendsInLevelSelect < MAX_FRIENDS_IN_LEVEL_SELECT;
			m_FriendLabels[i].gameObject.SetActive(l_Show);
			if (l_Show)
			{
				m_FriendLabels[i].text = a_Friends[i].alias;
				m_CurrentNumFriendsInLevelSelect++;
			}
		}
	}
}
