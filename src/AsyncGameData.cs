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
