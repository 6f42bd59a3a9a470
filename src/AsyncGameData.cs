using System;
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The state of an async (turn-based) game, sent between the players as bytes (UTF-8 JSON).
/// </summary>
public class AsyncGameData
{
	private const string JSON_GAME_ID = "gameID";
	private const string JSON_IS_RANKED = "isRanked";
	private const string JSON_ZONE_NAME_BEING_PLAYED = "zoneNameBeingPlayed";

	public string m_GameID;
	public bool m_IsRanked;
	public string m_ZoneNameBeingPlayed;
	public bool m_LoadedSuccessfully;

	// Tower slots hold type * TOWER_LEVELS + upgrade level; -1 is an empty slot.
	public const int TOWER_LEVELS = 10;
	public const int EMPTY_TOWER_SLOT = -1;

	public static int GetTowerIntegerFromTowerTypeAndLevel (TowerTypeAndLevel a_Tower)
	{
		if (a_Tower.m_SiegecraftTowerType == SiegecraftTowerType.COUNT)
		{
			return EMPTY_TOWER_SLOT;
		}
		return (int)a_Tower.m_SiegecraftTowerType * TOWER_LEVELS + a_Tower.m_UpgradeLevel;
	}

	public static TowerTypeAndLevel GetTowerTypeAndLevelFromInteger (int a_Tower)
	{
		TowerTypeAndLevel l_Tower = new TowerTypeAndLevel();
		l_Tower.m_SiegecraftTowerType = SiegecraftTowerType.COUNT;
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

	public byte[] ToBytes ()
	{
		Dictionary<string, object> l_JSON = new Dictionary<string, object>();
		l_JSON[JSON_GAME_ID] = m_GameID;
		l_JSON[JSON_IS_RANKED] = m_IsRanked;
		l_JSON[JSON_ZONE_NAME_BEING_PLAYED] = m_ZoneNameBeingPlayed;
		return Encoding.UTF8.GetBytes(JsonWriter.Serialize(l_JSON));
	}

	/// <summary>
	/// Reads the game from a_Bytes; m_LoadedSuccessfully tells whether they could be read.
	/// </summary>
	public void LoadFromBytes (byte[] a_Bytes, bool a_LogErrors)
	{
		try
		{
			Dictionary<string, object> l_JSON = JsonReader.Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(a_Bytes));
			m_GameID = I18nManager.GetValueFromDict<string>(l_JSON, JSON_GAME_ID, null, false);
			m_IsRanked = I18nManager.GetValueFromDict<bool>(l_JSON, JSON_IS_RANKED, false, false);
			m_ZoneNameBeingPlayed = I18nManager.GetValueFromDict<string>(l_JSON, JSON_ZONE_NAME_BEING_PLAYED, null, false);
			m_LoadedSuccessfully = true;
		}
		catch (Exception l_Exception)
		{
			if (a_LogErrors)
			{
				Debug.LogError("Couldn't read async game data: " + l_Exception.Message);
			}
			m_LoadedSuccessfully = false;
		}
	}
}
