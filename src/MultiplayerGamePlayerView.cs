/*
 * Serializable view for one player slot: it shows the root, sets the name label and turns on
 * exactly one of four status objects.
 */
using System;
using UnityEngine;

[Serializable]
public class MultiplayerGamePlayerView
{
	public GameObject m_PlayerRoot;
	public UILabel m_PlayerName;
	public GameObject m_Active;
	public GameObject m_Idle;
	public GameObject m_RIP;
	public GameObject m_Disabled;

	public void Show(string a_PlayersName, bool a_IsPlayersTurn, bool a_IsPlayerDefeated, bool a_IsInGame)
	{
		m_PlayerRoot.SetActive(true);
				
		m_PlayerName.text = a_PlayersName;
		
		// Defeat overrides turn, so a defeated player in the game shows only RIP, and a player out
		// of the game shows only Disabled.
		m_Active.SetActive(a_IsInGame && a_IsPlayersTurn && !a_IsPlayerDefeated);
		m_Idle.SetActive(a_IsInGame && !a_IsPlayersTurn && !a_IsPlayerDefeated);
		m_RIP.SetActive(a_IsInGame && a_IsPlayerDefeated);
		m_Disabled.SetActive(!a_IsInGame);
	}

	public void Hide()
	{
		// Blanks the name and shows Disabled; the root object is left active.
		Show(string.Empty, false, false, false);
	}
}
