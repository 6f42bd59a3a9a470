/*
 * Captures a snapshot of a running level from static game managers, turns it into JSON with
 * JsonFx, and stores it as a text file under the persistent data path. LoadGame reads the file
 * back into a new instance. SaveGame gathers the wave, lives, resources, super weapon progress,
 * stat counts, level settings, tower layout and selected towers and items. ToJSONDict flattens
 * these under string keys. On load, FromJSONDict reads each key through helpers that accept
 * several boxed numeric types and fall back to defaults. Any read of GameSaveString first moves a
 * string left under the old player-prefs key into the file.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System.Text;

public class SiegecraftTDGameSave
{
	/// <summary>
	/// Used both as the old player-prefs key and as the file name stem, so the file ends in
	/// "/SiegecraftTDMidGameSavePprefs.txt".
	/// </summary>
	private const string PLAYER_PREFS_SAVE_KEY = "SiegecraftTDMidGameSavePprefs";
	
	public DateTime m_GameSaveTime;
	public LevelLoadData m_LevelLoadData;
	public int m_CurrentWave;
	public int m_CurrentLives;
	public float m_CurrentSuperWeaponPower;
	public int[] m_CurrentResources;
	public int[] m_TowerData;
	public bool m_IsLevelHard;
	public bool m_HasUsedSuperPower;
	public int m_NumUnitsKilledProgress;
	public int m_NumTowersBuiltProgress;
	public int m_NumTowersUpgradedProgress;
	public int m_NumTowersDestroyedProgress;
	public SiegecraftTowerType[] m_SelectedTowersForLevel;
	public ItemType[] m_SelectedItemsForLevel;
	
	public static bool m_DoLoadFromSave = false;
	
	private static string GAME_SAVE_FILE_PATH
	{
		get
		{
			// Rebuilt on every access from Unity's per-platform persistent folder.
			return Application.persistentDataPath + "/" + PLAYER_PREFS_SAVE_KEY + ".txt";
		}
	}
	
	// Old storage location; its contents are migrated over to the save file.
	private static string OldGameSaveString
	{
		get
		{
			return SecurePlayerPrefsiCloud.GetString(PLAYER_PREFS_SAVE_KEY, string.Empty, false);
		}
		set
		{
			SecurePlayerPrefsiCloud.SetString(PLAYER_PREFS_SAVE_KEY, value);
		}
	}
	
	public static string GameSaveString
	{
		get
		{
			// Each read migrates, so callers never need a separate migration step. The file is
			// written before the old key is blanked, so the old string is cleared only after it
			// has been copied.
			if (!string.IsNullOrEmpty(OldGameSaveString))
			{
				GameSaveString = OldGameSaveString;
				OldGameSaveString = string.Empty;
			}
			return LocalStorage.ReadString(GAME_SAVE_FILE_PATH);
		}
		set
		{
			LocalStorage.SaveString(GAME_SAVE_FILE_PATH, value);
		}
	}
	
	public static bool HasGameSave
	{
		get
		{
			// Reads the whole save string, which also triggers the migration above. An empty file
			// counts as no save.
			return (!string.IsNullOrEmpty(GameSaveString));
		}
	}
	
	public static void ClearGameSave()
	{
		// Writes an empty string rather than deleting the file, which is enough for HasGameSave to
		// report false. The old key is deleted as well, so nothing can be migrated back on the
		// next read.
		GameSaveString = string.Empty;
		SecurePlayerPrefsiCloud.DeleteKey(PLAYER_PREFS_SAVE_KEY);
	}
	
	/// <summary>
	/// Converts between the enum array and plain ints, so the JSON holds numbers. The casts are
	/// unchecked, so any int round-trips even if it names no defined tower type. The setter turns
	/// null into an empty array, so the field is never left null.
	/// </summary>
	private int[] SelectedTowersForLevelInt
	{
		get
		{
			if (m_SelectedTowersForLevel != null)
			{
				int[] intarr = new int[m_SelectedTowersForLevel.Length];
				for (int i = 0; i < m_SelectedTowersForLevel.Length; ++i)
				{
					intarr[i] = (int)m_SelectedTowersForLevel[i];
				}
				return intarr;
			}
			else
			{
				// Return default value.
				return new int[0];
			}
		}
		set
		{
			if (value != null)
			{
				m_SelectedTowersForLevel = new SiegecraftTowerType[value.Length];
				for (int i = 0; i < value.Length; ++i)
				{
					m_SelectedTowersForLevel[i] = (SiegecraftTowerType)value[i];
				}
			}
			else
			{
				// Just set it to a default.
				m_SelectedTowersForLevel = new SiegecraftTowerType[0];
			}
		}
	}
	
	/// <summary>
	/// Same int conversion as SelectedTowersForLevelInt, for item types. A null value is likewise
	/// stored as an empty array.
	/// </summary>
	private int[] SelectedItemsForLevelInt
	{
		get
		{
			if (m_SelectedItemsForLevel != null)
			{
				int[] intarr = new int[m_SelectedItemsForLevel.Length];
				for (int i = 0; i < m_SelectedItemsForLevel.Length; ++i)
				{
					intarr[i] = (int)m_SelectedItemsForLevel[i];
				}
				return intarr;
			}
			else
			{
				// Return default value.
				return new int[0];
			}
		}
		set
		{
			if (value != null)
			{
				m_SelectedItemsForLevel = new ItemType[value.Length];
				for (int i = 0; i < value.Length; ++i)
				{
					m_SelectedItemsForLevel[i] = (ItemType)value[i];
				}
			}
			else
			{
				// Just set it to a default.
				m_SelectedItemsForLevel = new ItemType[0];
			}
		}
	}
	
	public static void SaveGame()
	{
		// Returns before anything is written, so an existing save on disk is left untouched.
		if (LevelSelectScreenManager.m_LevelToLoad == null)
		{
			Debug.LogWarning("Cant save game because Level To Load dat ais null! You didnt run from the GUI Scene, did you? Not saving!");
			return;
		}
		
		SiegecraftTDGameSave save = new SiegecraftTDGameSave();
		// Local time. It is later stored as an OLE Automation date, a double in which the
		// fractional part holds the time of day.
		save.m_GameSaveTime = DateTime.Now;
		save.m_LevelLoadData = LevelSelectScreenManager.m_LevelToLoad;
		save.m_CurrentWave = SpawnManager.GetCurrentWave();
		save.m_CurrentLives = GameControl.GetPlayerLife();
		save.m_CurrentResources = GameControl.GetAllResourceVal();
		save.m_CurrentSuperWeaponPower = SuperWeaponManager.GetCurrentProgress();
		save.m_HasUsedSuperPower = SuperWeaponManager.HasWeaponBeenUsed;
		
		// Three of these progress values are list counts, while upgrades come from a plain
		// counter. Only the totals are kept, not the list contents.
		save.m_NumUnitsKilledProgress = StatTracker.m_Instance.m_UnitsKilled.Count;
		save.m_NumTowersBuiltProgress = StatTracker.m_Instance.m_TowersBuilt.Count;
		save.m_NumTowersUpgradedProgress = StatTracker.m_Instance.m_NumTowerUpgrades;
		save.m_NumTowersDestroyedProgress = StatTracker.m_Instance.m_TowersDestroyed.Count;
		
		save.m_IsLevelHard = LevelSelectScreenManager.m_IsLevelHard;
		
		// The layout encoding is defined by BuildManager. It is stored and restored as an opaque
		// int array.
		save.m_TowerData = BuildManager.PopulateIntTowerDataArrayFromCurrentLayout();
		
		// ERROR CHECKING here.
		UnitTower[] towerTypes = BuildManager.GetTowerList();
		// A null tower list is saved as an empty array so that serialization still succeeds. Each
		// element must be non-null for its tower type to be read.
		if (towerTypes != null)
		{
			save.m_SelectedTowersForLevel = new SiegecraftTowerType[towerTypes.Length];
			for (int i = 0; i < towerTypes.Length; ++i)
			{
				save.m_SelectedTowersForLevel[i] = towerTypes[i].m_SiegecraftTowerType;
			}
		}
		else
		{
			Debug.LogWarning("Selected towers is null! Cant save towers!");
			save.m_SelectedTowersForLevel = new SiegecraftTowerType[0];
		}
		
		ItemData[] gameSaveItems = ItemSelectScreenManager.Items;
		if (gameSaveItems != null)
		{
			save.m_SelectedItemsForLevel = new ItemType[gameSaveItems.Length];
			for (int i = 0; i < gameSaveItems.Length; ++i)
			{
				save.m_SelectedItemsForLevel[i] = gameSaveItems[i].m_ItemType;
			}
		}
		else
		{
			Debug.LogWarning("Selected items is null! Cant save items!");
			save.m_SelectedItemsForLevel = new ItemType[0];
		}
		
		// Pretty-printed. The setter overwrites any previous save file.
		string gameSaveData = save.ToJSONString(true);
		GameSaveString = gameSaveData;
		Debug.Log("Just saved game! Game save data:\n\n" + gameSaveData);
	}
	
	public static SiegecraftTDGameSave LoadGame()
	{
		// The file is read twice: once by HasGameSave and again for parsing. If the parsed
		// dictionary is null, FromJSONDict only logs an error, so a non-null instance with unset
		// fields is still returned.
		if (HasGameSave)
		{
			SiegecraftTDGameSave gameSave = new SiegecraftTDGameSave();
			gameSave.FromJSONString(GameSaveString);
			return gameSave;
		}
		return null;
	}
	
	public override string ToString ()
	{
		// Dereferences the arrays and m_LevelLoadData, so it expects an instance filled by
		// SaveGame or by a complete load.
		return "SiegecraftTDGameSave: Date = " + m_GameSaveTime + ", Wave = " + m_CurrentWave + ", Lives = " + m_CurrentLives
		+ ", TowerData = " + m_TowerData.Length
		+ ", Selected Towers = " + m_SelectedTowersForLevel.Length
		+ ", Selected Items = " + m_SelectedItemsForLevel.Length
		+ ", Scene = " + m_LevelLoadData.m_SceneToLoad + ", Level ID = " + m_LevelLoadData.m_LevelID + ".";
	}
	
	
	
	private string ToJSONString(bool a_Pretty = false)
	{
		// JsonWriter writes straight into the StringBuilder, which is then returned as the JSON
		// text.
		Dictionary<string, object> dict = ToJSONDict();
		StringBuilder jsonString = new StringBuilder();
		JsonWriterSettings settings = new JsonWriterSettings();
		settings.PrettyPrint = a_Pretty;
		JsonWriter writer = new JsonWriter(jsonString, settings);
		writer.Write(dict);
		return jsonString.ToString();
	}
	
	private Dictionary<string, object> ToJSONDict()
	{
		Dictionary<string, object> saveDict = new Dictionary<string, object>();
		
		// JSON has no date type, so the time is stored as a double, and FromOADate turns it back
		// on load.
		saveDict["saveTimeOADate"] = m_GameSaveTime.ToOADate();
		saveDict["currWave"] = m_CurrentWave;
		saveDict["currLives"] = m_CurrentLives;
		saveDict["towerData"] = m_TowerData;
		saveDict["currResources"] = m_CurrentResources;
		saveDict["superWeapon"] = m_CurrentSuperWeaponPower;
		saveDict["hasUsedSuperWeapon"] = m_HasUsedSuperPower;
		
		saveDict["numUnitsKilled"] = m_NumUnitsKilledProgress;
		saveDict["numTowersBuilt"] = m_NumTowersBuiltProgress;
		saveDict["numTowersUpgraded"] = m_NumTowersUpgradedProgress;
		saveDict["numTowersDestroyed"] = m_NumTowersDestroyedProgress;
		
		// Uses the int properties so the enums are written as numbers, with null arrays replaced
		// by empty ones.
		saveDict["selectedTowersInt"] = SelectedTowersForLevelInt;
		saveDict["selectedItemsInt"] = SelectedItemsForLevelInt;
		
		// The level load data is flattened under keys prefixed with lld_. It must be non-null
		// here, which SaveGame ensures by returning early otherwise.
		saveDict["lld_Scene"] = m_LevelLoadData.m_SceneToLoad;
		saveDict["lld_LevelNameTag"] = m_LevelLoadData.m_LevelNameTag;
		saveDict["lld_LevelID"] = m_LevelLoadData.m_LevelID;
		saveDict["lld_LevelIndex"] = m_LevelLoadData.m_LevelIndex;
		saveDict["lld_EasyHealth"] = m_LevelLoadData.m_EasyModeHealthMultiplier;
		saveDict["lld_EasySpeed"] = m_LevelLoadData.m_EasyModeSpeedMultiplier;
		saveDict["lld_EasyBonus"] = m_LevelLoadData.m_EasyModeWaveGoldMultiplier;
		saveDict["lld_HardHealth"] = m_LevelLoadData.m_HardModeHealthMultiplier;
		saveDict["lld_HardSpeed"] = m_LevelLoadData.m_HardModeSpeedMultiplier;
		saveDict["lld_HardBonus"] = m_LevelLoadData.m_HardModeWaveGoldMultiplier;
		saveDict["lld_GPGID"] = m_LevelLoadData.m_GooglePlayGamesLeaderboardID;
		saveDict["lld_GCID"] = m_LevelLoadData.m_GameCenterLeaderboardID;
		saveDict["lld_GCGroupID"] = m_LevelLoadData.m_GameCenterGroupLeaderboardID;
		saveDict["lld_GCGroupIndex"] = m_LevelLoadData.m_GameCenterGroupLeaderboardIndex;
		
		saveDict["isHard"] = m_IsLevelHard;
		
		return saveDict;
	}
	
	private void FromJSONString(string a_JSONString)
	{
		// JsonFx chooses the boxed type of each value from the JSON text. As a result, numbers and
		// arrays may not arrive as the field types, which is why the typed helpers below exist.
		Dictionary<string, object> jDict = JsonReader.Deserialize<Dictionary<string, object>>(a_JSONString);
		FromJSONDict(jDict);
	}
	
	private void FromJSONDict(Dictionary<string, object> a_JSONDict)
	{
		if (a_JSONDict == null)
		{
			Debug.LogError("Json dict is null!");
			return;
		}
		
		// A missing time gives 0, which FromOADate maps to the OA base date.
		double saveTimeOADate = GetValueFromDict(a_JSONDict, "saveTimeOADate", 0d);
		m_GameSaveTime = DateTime.FromOADate(saveTimeOADate);
		// -1 marks a wave or lives count that was missing or unreadable.
		m_CurrentWave = GetIntValueFromDict(a_JSONDict, "currWave", -1);
		m_CurrentLives = GetIntValueFromDict(a_JSONDict, "currLives", -1);
		// A missing resource list becomes two zeros.
		m_CurrentResources = GetIntArrayValueFromDict(a_JSONDict, "currResources", new int[2]);
		m_CurrentSuperWeaponPower = GetFloatValueFromDict(a_JSONDict, "superWeapon", 0);
		m_HasUsedSuperPower = GetValueFromDict(a_JSONDict, "hasUsedSuperWeapon", false);
		
		m_NumUnitsKilledProgress = GetIntValueFromDict(a_JSONDict, "numUnitsKilled", 0);
		m_NumTowersBuiltProgress = GetIntValueFromDict(a_JSONDict, "numTowersBuilt", 0);
		m_NumTowersUpgradedProgress = GetIntValueFromDict(a_JSONDict, "numTowersUpgraded", 0);
		m_NumTowersDestroyedProgress = GetIntValueFromDict(a_JSONDict, "numTowersDestroyed", 0);
		
		m_LevelLoadData = new LevelLoadData();
		m_LevelLoadData.m_SceneToLoad = GetValueFromDict<string>(a_JSONDict, "lld_Scene", null);
		m_LevelLoadData.m_LevelNameTag = GetValueFromDict<string>(a_JSONDict, "lld_LevelNameTag", null);
		m_LevelLoadData.m_LevelID = GetIntValueFromDict(a_JSONDict, "lld_LevelID", -1);
		m_LevelLoadData.m_LevelIndex = GetIntValueFromDict(a_JSONDict, "lld_LevelIndex", -1);
		// Multipliers missing from older saves take these fixed values: easy health and speed
		// 0.65, easy gold 1.5, and hard all 1.
		m_LevelLoadData.m_EasyModeHealthMultiplier = GetFloatValueFromDict(a_JSONDict, "lld_EasyHealth", 0.65f);
		m_LevelLoadData.m_EasyModeSpeedMultiplier = GetFloatValueFromDict(a_JSONDict, "lld_EasySpeed", 0.65f);
		m_LevelLoadData.m_EasyModeWaveGoldMultiplier = GetFloatValueFromDict(a_JSONDict, "lld_EasyBonus", 1.5f);
		m_LevelLoadData.m_HardModeHealthMultiplier = GetFloatValueFromDict(a_JSONDict, "lld_HardHealth", 1f);
		m_LevelLoadData.m_HardModeSpeedMultiplier = GetFloatValueFromDict(a_JSONDict, "lld_HardSpeed", 1f);
		m_LevelLoadData.m_HardModeWaveGoldMultiplier = GetFloatValueFromDict(a_JSONDict, "lld_HardBonus", 1f);
		m_LevelLoadData.m_GooglePlayGamesLeaderboardID = GetValueFromDict(a_JSONDict, "lld_GPGID", "");
		m_LevelLoadData.m_GameCenterLeaderboardID = GetValueFromDict(a_JSONDict, "lld_GCID", "");
		m_LevelLoadData.m_GameCenterGroupLeaderboardID = GetValueFromDict(a_JSONDict, "lld_GCGroupID", "");
		m_LevelLoadData.m_GameCenterGroupLeaderboardIndex = GetIntValueFromDict(a_JSONDict, "lld_GCGroupIndex", 0);
		// A missing flag loads as hard mode.
		m_IsLevelHard = GetValueFromDict(a_JSONDict, "isHard", true);
		
		m_TowerData = GetIntArrayValueFromDict(a_JSONDict, "towerData", new int[0]);
		// These go through the setters, which convert the ints back to enums.
		SelectedTowersForLevelInt = GetIntArrayValueFromDict(a_JSONDict, "selectedTowersInt", new int[0]);
		SelectedItemsForLevelInt = GetIntArrayValueFromDict(a_JSONDict, "selectedItemsInt", new int[0]);
	}
	
	/// <summary>
	/// Tries to read an int array, first as a true int[] and then as a list of boxed objects.
	/// </summary>
	private int[] GetIntArrayValueFromDict(Dictionary<string, object> a_Dict, string a_Key, int[] a_DefaultValue)
	{
		// Succeeds only if the stored object is already an int[].
		int[] value = GetValueFromDict<int[]>(a_Dict, a_Key, null); // Try to get int[].
		
		if (value == null) // Get int[] might have failed because it didnt deserialize to int[] - try to grab it as an IList<object>.
		{
			// With an empty-array default this lookup returns a non-null array, so the list
			// conversion below is attempted.
			value = GetValueFromDict<int[]>(a_Dict, a_Key, new int[0]);
			if (value != null) // Got a value - deserialize all the objects directly.
			{
				// A JSON array that did not arrive as int[] is read as IList<object>.
				IList<object> baseAttemptValue = GetValueFromDict<IList<object>>(a_Dict, a_Key, null);
				
				if (baseAttemptValue != null)
				{
					int[] finalValue = new int[baseAttemptValue.Count];
					for (int i = 0; i < baseAttemptValue.Count; i++)
					{
						int valObj = 0;
						
						if (baseAttemptValue[i] != null)
						{
							// Each element is parsed from its text form. For example, a boxed 4.0
							// prints "4" and parses to 4, while 4.5 prints "4.5", fails to parse
							// and stays 0. Null elements also stay 0.
							int.TryParse(baseAttemptValue[i].ToString(), out valObj);
						}
						finalValue[i] = valObj;
					}
					return finalValue;
				}
				else // complete failure. return default.
				{
					// Reached when the value is neither an int[] nor a list, or when the key is
					// missing.
					return a_DefaultValue;
				}
			}
			else
			{
				return value;
			}
		}
		else // simple int[] returned.
		{
			return value;
		}
	}
	
	/// <summary>
	/// Because GetValueFromDict needs an exact boxed type, this tries int, then long, then float,
	/// then double, each with a sentinel. For example, a boxed long 7 fails the int test and
	/// returns 7, and a double 3.9 truncates to 3. A stored int equal to int.MinValue looks like
	/// the sentinel, so it falls through the later checks to the default.
	/// </summary>
	private int GetIntValueFromDict(Dictionary<string, object> a_Dict, string a_Key, int a_DefaultValue)
	{
		int intValue = GetValueFromDict(a_Dict, a_Key, int.MinValue);
		if (intValue == int.MinValue)
		{
			long longValue = GetValueFromDict(a_Dict, a_Key, long.MinValue);
			if (longValue == long.MinValue)
			{
				float floatValue = GetValueFromDict(a_Dict, a_Key, float.NaN);
				if (float.IsNaN(floatValue))
				{
					double doubleValue = GetValueFromDict(a_Dict, a_Key, double.NaN);
					if (double.IsNaN(doubleValue))
					{
						return a_DefaultValue;
					}
					return (int)doubleValue;
				}
				return (int)floatValue;
			}
			return (int)longValue;
		}
		return intValue;
	}
	
	/// <summary>
	/// Tries double first, then float, then int. A value boxed as long or decimal matches none of
	/// these, so the default is returned.
	/// </summary>
	private float GetFloatValueFromDict(Dictionary<string, object> a_Dict, string a_Key, float a_DefaultValue)
	{
		double doubleValue = GetValueFromDict(a_Dict, a_Key, double.NaN);
		if (double.IsNaN(doubleValue))
		{
			float floatValue = GetValueFromDict(a_Dict, a_Key, float.NaN);
			if (float.IsNaN(floatValue))
			{
				int intValue = GetValueFromDict(a_Dict, a_Key, int.MinValue);
				if (intValue == int.MinValue)
				{
					return a_DefaultValue;
				}
				return intValue;
			}
			return floatValue;
		}
		return (float)doubleValue;
	}
	
	/// <summary>
	/// The is test does no numeric conversion. A boxed long therefore does not match T = int, and a
	/// stored null fails the test. A missing key, a null value or a type mismatch all return
	/// a_DefaultValue.
	/// </summary>
	private T GetValueFromDict<T>(Dictionary<string, object> a_Dict, string a_Key, T a_DefaultValue)
	{
		if (a_Dict.ContainsKey(a_Key))
		{
			object dictValue = a_Dict[a_Key];
			if (dictValue is T)
			{
				return (T)dictValue;
			}
		}
		return a_DefaultValue;
	}
}
