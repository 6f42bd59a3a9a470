using UnityEngine;

/// <summary>
/// A player's panel on the realm overview: its simple and detailed views and their labels.
/// </summary>
public class PlayerWrapper : MonoBehaviour
{
	public GameObject[] m_CurrentPlayersTurnGameObjects = new GameObject[0];
	public GameObject m_SimpleViewParent;
	public GameObject m_DetailedViewParent;
	public UILabel m_SimplePlayerNameLabel;
	public UILabel m_SimplePlayerRankLabel;
	public UILabel m_DetailedPlayerNameLabel;
	public UILabel m_DetailedPlayerKnightsLabel;
	public UILabel m_DetailedPlayerCatapultsLabel;
	public UILabel m_DetailedPlayerEyeInTheSkyLabel;
	public UILabel m_DetailedPlayerScoreLabel;
	public UILabel m_DetailedPlayerRankLabel;
	public UILabel m_DetailedPlayerGCRankingLabel;
}
