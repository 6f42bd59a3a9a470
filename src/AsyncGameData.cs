/*
 * Holds the state of a turn-based game and turns it to and from UTF-8 JSON bytes with JsonFx. Each
 * tower slot is packed into one int by the two static helpers, and BuildManager uses that form
 * when it records a zone's layout. LoadFromBytes reads into a separate object first and then
 * copies each field over, so this instance changes only when the whole read succeeds.
 * m_LoadedSuccessfully records the outcome either way.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The state of an async (turn-based) game: its players and zones, sent between the players as bytes
/// (UTF-8 JSON).
/// </summary>
public class AsyncGameData
{
	// Tower slots hold type * TOWER_LEVELS + upgrade level; -1 is an empty slot.
	public const int TOWER_LEVELS = 10;
	public const int EMPTY_TOWER_SLOT = -1;

	public string m_GameID;
	public int m_GameTurn;
	public int m_CurrentZoneBeingPlayed;
	public int m_CurrentPlayerIndex;
	public int m_CurrentZoneBeingPlayedStartingLives;
	public string m_ZoneNameBeingPlayed;
	public AsyncPlayerData[] m_Players = new AsyncPlayerData[0];
	public AsyncZoneData[] m_ZoneData = new AsyncZoneData[0];
	public List<int> m_AllScoresForDefending = new List<int>();
	public bool m_GameIsHotseat;
	public bool m_IsRanked;
	[NonSerialized]
	public bool m_LoadedSuccessfully;

	public static int GetTowerIntegerFromTowerTypeAndLevel (TowerTypeAndLevel a_Tower)
	{
		// The COUNT value stands for no tower, so it maps to the empty slot value instead of being
		// encoded.
		if (a_Tower.m_SiegecraftTowerType == SiegecraftTowerType.COUNT)
		{
			return EMPTY_TOWER_SLOT;
		}
		// For example, type 2 at upgrade level 3 gives 2 * 10 + 3 = 23. The level must stay
		// between 0 and 9, or it spills into the type digit when decoded.
		return (int)a_Tower.m_SiegecraftTowerType * TOWER_LEVELS + a_Tower.m_UpgradeLevel;
	}

	public static TowerTypeAndLevel GetTowerTypeAndLevelFromInteger (int a_Tower)
	{
		TowerTypeAndLevel l_Tower = new TowerTypeAndLevel();
		l_Tower.m_SiegecraftTowerType = SiegecraftTowerType.COUNT;
		// Any value outside the encoded range, including -1, leaves the type at COUNT and the
		// level at 0. A value inside the range decodes back, so 23 gives type 2 and level 3.
		if (a_Tower >= 0 && a_Tower < (int)SiegecraftTowerType.COUNT * TOWER_LEVELS)
		{
			l_Tower.m_SiegecraftTowerType = (SiegecraftTowerType)(a_Tower / TOWER_LEVELS);
			l_Tower.m_UpgradeLevel = a_Tower % TOWER_LEVELS;
		}
		return l_Tower;
	}

	public bool GameIsRanked
	{
		get { return m_IsRanked; }
	}

	public AsyncZoneData GetLiveZoneData (int a_ZoneIndex)
	{
		// An index outside the array throws rather than returning null.
		return m_ZoneData[a_ZoneIndex];
	}

	public AsyncPlayerData GetPlayerData (int a_PlayerIndex)
	{
		return m_Players[a_PlayerIndex];
	}

	public byte[] ToBytes ()
	{
		return Encoding.UTF8.GetBytes(JsonWriter.Serialize(this));
	}

	/// <summary>
	/// Reads the game from a_Bytes; m_LoadedSuccessfully tells whether they could be read.
	/// </summary>
	public void LoadFromBytes (byte[] a_Bytes, bool a_LogErrors)
	{
		try
		{
			// Bad UTF-8, malformed JSON or null bytes all throw here, before any field of this
			// object is touched.
			AsyncGameData l_Loaded = JsonReader.Deserialize<AsyncGameData>(Encoding.UTF8.GetString(a_Bytes));
			m_GameID = l_Loaded.m_GameID;
			m_GameTurn = l_Loaded.m_GameTurn;
			m_CurrentZoneBeingPlayed = l_Loaded.m_CurrentZoneBeingPlayed;
			m_CurrentPlayerIndex = l_Loaded.m_CurrentPlayerIndex;
			m_CurrentZoneBeingPlayedStartingLives = l_Loaded.m_CurrentZoneBeingPlayedStartingLives;
			m_ZoneNameBeingPlayed = l_Loaded.m_ZoneNameBeingPlayed;
			m_Players = l_Loaded.m_Players;
			m_ZoneData = l_Loaded.m_ZoneData;
			m_AllScoresForDefending = l_Loaded.m_AllScoresForDefending;
			m_GameIsHotseat = l_Loaded.m_GameIsHotseat;
			m_IsRanked = l_Loaded.m_IsRanked;
			m_LoadedSuccessfully = true;
		}
		catch (Exception l_Exception)
		{
			if (a_LogErrors)
			{
				Debug.LogError("Couldn't read async game data: " + l_Exception.Message);
			}
			// On failure the fields keep whatever values they held before the call.
			m_LoadedSuccessfully = false;
		}
	}
}
