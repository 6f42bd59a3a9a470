using System;
using UnityEngine;
using JsonFx.Json;
using System.Text;
using System.Threading;
using System.Collections.Generic;

/// <summary>
/// Static facade over the translation data: keys map a key name to a tag name and a text case, and
/// tags hold the translated text. Keys and tags for only one language are held at a time, in the
/// static fields below, so every load for another language replaces them.
/// </summary>
public class I18nManager
{
	public const string RESOURCES_FOLDER = "/Resources/";

	public const string I18N_FOLDER_NAME = "I18n/";
	public const string JSON_EXTENSION   = ".json";
	public const string TXT_EXTENSION    = ".txt";

	public const string KEYS_FILE_NAME_PREFIX  = "i18n_";
	public const string KEYS_FILE_NAME_SUFFIX  = "_keys";

	public const string TAGS_FILE_NAME_PREFIX  = "i18n_";
	public const string TAGS_FILE_NAME_SUFFIX  = "_tags";

	public const string CACHED_FILE_NAME_SUFFIX  = "_Cached";

	//this is a place-holder for keys and tag using the i18n system (i.e. we use 
	//this if the given key is null and thus we can't actually translate).
	public const string NULL_TAG_STRING		=	"I18N_NULL_TAG";
	public const string NULL_KEY_STRING		=	"I18N_NULL_KEY";
	public const string NULL_LANGUAGE_STRING = 	"I18N_NULL_LANG";
	public const string NULL_INSTANCE_STRING =	"I18N_NULL_INST";

	//we're using the player prefs to save the language selection so that it is persistent across launches.
	private const string PLAYER_PREFS_LANGUAGE_KEY = "PprefsI18nLanguage";
	private const string PLAYER_PREFS_LOCALE_KEY = "PprefsI18nLocale";

	private static I18nManager m_Instance;
	private static List<I18nKey> m_AllKeys;
	private static List<I18nTag> m_AllTags;
	private static I18nLanguage m_LoadedLanguage;

	#region Events

	//NOTE: triggered when the strings need to be reloaded.
	public static event Action ReloadStrings;
	//even that is triggered when a language with incomplete keys is cached.
	public static event Action<I18nLanguage> OnKeysCached;
	//even that is triggered when a language with incomplete tags is cached.
	public static event Action<I18nLanguage> OnTagsCached;

	#endregion

	public static I18nManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new I18nManager();
			}
			return m_Instance;
		}
	}

	public static void ReloadStringsEvent()
	{
		if (ReloadStrings != null)
		{
			ReloadStrings();
		}
	}

	private static void OnKeysCachedEvent(I18nLanguage a_Language)
	{
		if (OnKeysCached != null)
		{
			OnKeysCached(a_Language);
		}
	}

	private static void OnTagsCachedEvent(I18nLanguage a_Language)
	{
		if (OnTagsCached != null)
		{
			OnTagsCached(a_Language);
		}
	}

	#region Keys and Tags loading

	/// <summary>
	/// Loads the keys and tags for a given language.
	/// </summary>
	/// <param name="a_Language">Language to use.</param>
	/// <param name="a_ForceReload">If set to <c>true</c> force reload.</param>
	/// <param name="a_UseCache">If set to <c>true</c> use cache.</param>
	public static void LoadKeysAndTagsForLanguage(I18nLanguage a_Language, bool a_ForceReload = false, bool a_UseCache = false)
	{
		// Reload when the language changes or either list was never loaded. A null language also
		// forces the path, and LoadKeys and LoadTags then return null, leaving both lists null.
		if (a_ForceReload || a_Language != m_LoadedLanguage || a_Language == null || m_AllKeys == null || m_AllTags == null)
		{
			m_AllKeys = LoadKeys(a_Language, a_UseCache);
			m_AllTags = LoadTags(a_Language, a_UseCache);
			m_LoadedLanguage = a_Language;
		}
	}

	public static List<I18nKey> GetAllKeysForLanguage(I18nLanguage a_Language)
	{
		LoadKeysAndTagsForLanguage(a_Language);
		return m_AllKeys;
	}

	public static List<I18nTag> GetAllTagsForLanguage(I18nLanguage a_Language)
	{
		LoadKeysAndTagsForLanguage(a_Language);
		return m_AllTags;
	}

	public static I18nKey GetI18nKey(string a_KeyName)
	{
		if (Instance != null)
		{
			return Instance._GetI18nKey(a_KeyName);
		}
		return null;
	}

	private I18nKey _GetI18nKey(string a_KeyName)
	{
		if (m_AllKeys != null)
		{
			// The first key with a matching name wins, and null is returned if none is loaded yet.
			foreach (I18nKey _AKey in m_AllKeys)
			{
				if (_AKey.m_KeyName == a_KeyName)
				{
					return _AKey;
				}
			}
		}
		return null;
	}

	public static I18nTag GetI18nTag(string a_TagName)
	{
		if (Instance != null)
		{
			return Instance._GetI18nTag(a_TagName);
		}
		return null;
	}

	private I18nTag _GetI18nTag(string a_TagName)
	{
		if (m_AllTags != null)
		{
			foreach (I18nTag _ATag in m_AllTags)
			{
				if (_ATag.m_TagName == a_TagName)
				{
					return _ATag;
				}
			}
		}
		return null;
	}

	#endregion

	#region Main GetTranslateStrings functions

	public static string GetTranslatedString(I18nKey a_Key)
	{
		if (Instance != null)
		{
			return Instance._GetTranslatedString(a_Key);
		}
		return NULL_INSTANCE_STRING;
	}

	public static string GetTranslatedString(I18nTag a_Tag)
	{
		if (Instance != null)
		{
			return Instance._GetTranslatedString(a_Tag);
		}
		return NULL_INSTANCE_STRING;
	}

	public static string GetTranslatedString(I18nTag a_Tag, TextCase a_TextCase)
	{
		if (Instance != null)
		{
			return Instance._GetTranslatedString(a_Tag, a_TextCase);
		}
		return NULL_INSTANCE_STRING;
	}

	public static string GetTranslatedString(string a_TagName)
	{
		I18nTag _ITag = GetI18nTag (a_TagName);
		return GetTranslatedString (_ITag);
	}

	public static string GetTranslatedString(string a_TagName, TextCase a_TextCase)
	{
		I18nTag _ITag = GetI18nTag (a_TagName);
		return GetTranslatedString (_ITag, a_TextCase);
	}

	private string _GetTranslatedString(I18nKey a_Key)
	{
		if (a_Key == null)
		{
			return NULL_KEY_STRING;
		}

		I18nTag _ITag = _GetI18nTag (a_Key.m_TagName);
		return _GetTranslatedString (_ITag, a_Key.m_TextCase);
	}

	private string _GetTranslatedString(I18nTag a_Tag)
	{
		return _GetTranslatedString(a_Tag, TextCase.None);
	}

	private string _GetTranslatedString(I18nTag a_Tag, TextCase a_TextCase)
	{
		if (a_Tag == null)
		{
			return NULL_TAG_STRING;
		}

		return StringForCase (a_Tag.m_Text, a_TextCase);
	}

	#endregion
	
	#region Cases

	public static string StringForCase(string a_String, TextCase a_TextCase)
	{
		// Null text stays null in every case, so callers can get null even when the tag was found.
		if (a_String == null)
		{
			return a_String;
		}

		switch (a_TextCase)
		{
			case TextCase.UpperCase:
			return a_String.ToUpper ();

			case TextCase.LowerCase:
			return a_String.ToLower ();

			case TextCase.CamelCase:
			// Title case uses the current thread culture, so the result can differ with the device
			// locale. ToUpper and ToLower are culture-sensitive too.
			return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase (a_String);

			default:
			return a_String;
		}
	}

	#endregion
	
	#region File paths

	/// <summary>
	/// Gets the keys resource file path.
	/// </summary>
	/// <returns>The keys file path.</returns>
	/// <param name="a_Language">Language.</param>
	private static string KeysResourcesFilePath(I18nLanguage a_Language)
	{
		return I18N_FOLDER_NAME + KEYS_FILE_NAME_PREFIX + a_Language.m_Locale + KEYS_FILE_NAME_SUFFIX;
	}

	/// <summary>
	/// Gets the tags resource file path.
	/// </summary>
	/// <returns>The tags file path.</returns>
	/// <param name="a_Language">Language.</param>
	private static string TagsResourcesFilePath(I18nLanguage a_Language)
	{
		return I18N_FOLDER_NAME + TAGS_FILE_NAME_PREFIX + a_Language.m_Locale + TAGS_FILE_NAME_SUFFIX;
	}

	/// <summary>
	/// Gets the keys file path.
	/// </summary>
	/// <returns>The keys file path.</returns>
	/// <param name="a_Language">Language.</param>
	private static string KeysFilePath(I18nLanguage a_Language)
	{
		return Application.dataPath + RESOURCES_FOLDER + I18N_FOLDER_NAME + KEYS_FILE_NAME_PREFIX + a_Language.m_Locale + KEYS_FILE_NAME_SUFFIX + TXT_EXTENSION;
	}

	/// <summary>
	/// Gets the tags file path.
	/// </summary>
	/// <returns>The tags file path.</returns>
	/// <param name="a_Language">Language.</param>
	private static string TagsFilePath(I18nLanguage a_Language)
	{
		return Application.dataPath + RESOURCES_FOLDER + I18N_FOLDER_NAME + TAGS_FILE_NAME_PREFIX + a_Language.m_Locale + TAGS_FILE_NAME_SUFFIX + TXT_EXTENSION;
	}

	/// <summary>
	/// Gets the keys cache file path.
	/// </summary>
	/// <returns>The keys cache file path.</returns>
	/// <param name="a_Language">Language.</param>
	public static string KeysCacheFilePath(I18nLanguage a_Language)
	{
		// CacheFilesPath + "i18n_" + Locale + "_keys" + "_Cached" + ".txt"
		return Application.persistentDataPath + '/' + I18N_FOLDER_NAME + KEYS_FILE_NAME_PREFIX + a_Language.m_Locale + KEYS_FILE_NAME_SUFFIX + CACHED_FILE_NAME_SUFFIX + TXT_EXTENSION;
	}

	/// <summary>
	/// Gets the tags cache file path.
	/// </summary>
	/// <returns>The tags cache file path.</returns>
	/// <param name="a_Language">Language.</param>
	public static string TagsCacheFilePath(I18nLanguage a_Language)
	{
		// CacheFilesPath + "i18n_" + Locale + "_tags" + "_Cached" + ".txt"
		return Application.persistentDataPath + '/' + I18N_FOLDER_NAME + TAGS_FILE_NAME_PREFIX + a_Language.m_Locale + TAGS_FILE_NAME_SUFFIX + CACHED_FILE_NAME_SUFFIX + TXT_EXTENSION;
	}

	/// <summary>
	/// Gets the keys cache back up file path.
	/// </summary>
	/// <returns>The keys cache back up file path.</returns>
	/// <param name="a_Language">Language.</param>
	public static string KeysCacheBackupFilePath(I18nLanguage a_Language)
	{
		DateTime _Time = System.DateTime.Now;
		// Down to the second, so two backups in the same second get the same name. The ':'
		// separators are not allowed in Windows file names.
		string _DateTime = "" + _Time.Year + ":" + _Time.Month + ":" + _Time.Day + "_" + _Time.Hour + "-" + _Time.Minute + "-" + _Time.Second;

		// CacheFilesPath + "i18n_" + Locale + "_keys" + "_Cached" + _DateTime + ".txt"
		return Application.persistentDataPath + '/' + I18N_FOLDER_NAME + "Backup" + '/' + KEYS_FILE_NAME_PREFIX + a_Language.m_Locale + KEYS_FILE_NAME_SUFFIX + CACHED_FILE_NAME_SUFFIX + _DateTime + TXT_EXTENSION;
	}

	/// <summary>
	/// Gets the tags cache back up file path.
	/// </summary>
	/// <returns>The tags cache back up file path.</returns>
	/// <param name="a_Language">Language.</param>
	public static string TagsCacheBackupFilePath(I18nLanguage a_Language)
	{
		DateTime _Time = System.DateTime.Now;
		string _DateTime = "" + _Time.Year + ":" + _Time.Month + ":" + _Time.Day + "_" + _Time.Hour + "-" + _Time.Minute + "-" + _Time.Second;

		// CacheFilesPath + "i18n_" + Locale + "_tags" + "_Cached" + _DateTime + ".txt"
		return Application.persistentDataPath + '/' + I18N_FOLDER_NAME + "Backup" + '/' + TAGS_FILE_NAME_PREFIX + a_Language.m_Locale + TAGS_FILE_NAME_SUFFIX + CACHED_FILE_NAME_SUFFIX + _DateTime + TXT_EXTENSION;
	}

	#endregion
	
	#region Saving / Writing

	/// <summary>
	/// Serializes a set of keys to JSON.
	/// Also syncs the tag references of the keys of all the other languages.
	/// </summary>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_Keys">Keys.</param>
	/// <param name="a_DoAssetRefresh">Passed on to the other languages.</param>
	public static void SaveKeys(I18nLanguage a_Language, List<I18nKey> a_Keys, bool a_DoAssetRefresh = true)
	{
		if (a_Language == null || a_Language.IsEmptyLanguage || a_Keys == null)
		{
			Debug.LogError("Cannot save keys when language and / or keys is null! Language = [" + a_Language + "], keys = [" + a_Keys + "].");
			return;
		}

		// Sorting changes the caller's list in place, so the caller sees its keys reordered by
		// name.
		a_Keys.Sort (SortI18nKeys);

		Dictionary<string, object> _KeysJSON = new Dictionary<string, object>();
		_KeysJSON["language"] = a_Language.ToJSON();

		Dictionary<string, object>[] _KeysListJSON = new Dictionary<string, object>[a_Keys.Count]; 
		for (int i = 0; i < a_Keys.Count; i++)
		{
			_KeysListJSON[i] = a_Keys[i].ToJSON();
		}
		_KeysJSON["keys"] = _KeysListJSON;

		string _KeyForJson = SerializeJSONString(_KeysJSON, true);

		string _KeysFilePath = KeysFilePath (a_Language);
		LocalStorage.SaveString(_KeysFilePath, _KeyForJson);

		//now we need to add any new keys that have been created to every other language has well.
		List<I18nLanguage> _AvailableLanguages = GetAllAvailableLanguages ();
		foreach (I18nLanguage _ALanguage in _AvailableLanguages)
		{
			//don't do the language we just serialized ...
			if (_ALanguage == a_Language)
			{
				continue;
			}

			// The other language's keys come from the bundled resource only (no cache), and only
			// their tag names are overwritten from a_Keys.
			List<I18nKey> _OtherLanguageKeys = LoadKeys(_ALanguage, false);
			SaveKeysTagReferenceOnly(_ALanguage, _OtherLanguageKeys, a_Keys, a_DoAssetRefresh);
		}
	}

	/// <summary>
	/// Serializes a keys list to JSON.
	/// NOTE: This means that only the tags in the keys het overriden ... the 
	/// translated text is NOT taken from the keys,a s this function is used to synch up
	/// all the languages' keys with the current language (i.e. the original keys 
	/// shouldn't always be the source of truth for the translated text).
	/// </summary>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_Keys">Keys.</param>
	/// <param name="a_TagReferenceKeys">Tag reference keys.</param>
	/// <param name="a_DoAssetRefresh">Not used.</param>
	public static void SaveKeysTagReferenceOnly(I18nLanguage a_Language, List<I18nKey> a_Keys, List<I18nKey> a_TagReferenceKeys, bool a_DoAssetRefresh = true)
	{
		if (a_Language == null || a_Language.IsEmptyLanguage || a_Keys == null || a_TagReferenceKeys == null)
		{
			Debug.LogError("Cannot save keys when language and / or keys is null! Language = [" + a_Language + "], keys = [" + a_Keys + "], tag ref keys = [" + a_TagReferenceKeys + "].");
			return;
		}

		a_Keys.Sort (SortI18nKeys);
		a_TagReferenceKeys.Sort (SortI18nKeys);

		Dictionary<string, object> _KeysJSON = new Dictionary<string, object>();
		_KeysJSON["language"] = a_Language.ToJSON();

		Dictionary<string, object>[] _KeysListJSON = new Dictionary<string, object>[a_Keys.Count]; 
		for (int i = 0; i < a_Keys.Count; i++)
		{
			I18nKey _ThisKey = a_Keys[i];
			I18nKey _TagReferenceKey = null;
			// Linear search by key name, so with n keys this is O(n squared). If key names repeat,
			// the first match wins.
			foreach (I18nKey _AKey in a_TagReferenceKeys)
			{
				if (_AKey.m_KeyName == _ThisKey.m_KeyName)
				{
					_TagReferenceKey = _AKey;
					break;
				}
			}

			if (_TagReferenceKey != null)
			{
				_ThisKey.m_TagName = _TagReferenceKey.m_TagName;
			}
			else
			{
				Debug.LogWarning("Tag ref key is null! thisKey = [" + _ThisKey + "] for language [" + a_Language + "].");
			}

			_KeysListJSON[i] = _ThisKey.ToJSON();
		}
		_KeysJSON["keys"] = _KeysListJSON;

		string _KeyForJson = SerializeJSONString(_KeysJSON, true);

		string _KeysFilePath = KeysFilePath (a_Language);
		LocalStorage.SaveString(_KeysFilePath, _KeyForJson);
	}

	/// <summary>
	/// Loads the keys for a given language.
	/// </summary>
	/// <returns>The keys.</returns>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_UseCache">If set to <c>true</c> use cache.</param>
	public static List<I18nKey> LoadKeys(I18nLanguage a_Language, bool a_UseCache = true)
	{
		if (a_Language == null || a_Language.IsEmptyLanguage)
		{
			Debug.LogError("Cannot load keys when language is null!");
			return null;
		}

		List<I18nKey> _ReturnKeys = new List<I18nKey> ();

		string _KeysFileContents = null;
		//somehow we can't use File.ReadAllText here ...
		TextAsset _TextFile = Resources.Load(KeysResourcesFilePath(a_Language), typeof(TextAsset)) as TextAsset;
		if (_TextFile != null)
		{
			_KeysFileContents = _TextFile.text;
		}

		string _CachedKeysFileContents = GetCachedKeysFile(a_Language);

		// If the resource is missing, the contents stay null and the parser returns an empty list,
		// logging a warning.
		List<I18nKey> _KeysFromFile = ParseKeysFromJSONString(_KeysFileContents, a_Language);
		List<I18nKey> _KeysFromCache = new List<I18nKey>();

		// The cache is only parsed when it is asked for and not empty. A missing cache gives an
		// empty list, so only the bundled keys are used.
		if (a_UseCache && !string.IsNullOrEmpty(_CachedKeysFileContents))
		{
			_KeysFromCache = ParseKeysFromJSONString(_CachedKeysFileContents, a_Language);
		}

		for (int i = 0; i < _KeysFromFile.Count; i++)
		{
			_ReturnKeys.Add(_KeysFromFile[i]);
		}

		if (a_UseCache)
		{
			for (int i = 0; i < _KeysFromCache.Count; i++)
			{
				bool _HasCachedKeyInFile = false;
				I18nKey _CachedKey = _KeysFromCache[i];
				for (int j = 0; j < _ReturnKeys.Count; j++)
				{
					I18nKey _Key = _ReturnKeys[j];
					if (_CachedKey.m_KeyName == _Key.m_KeyName)
					{
						_HasCachedKeyInFile = true;
						// The cached entry overwrites the bundled one with the same name, so the
						// cache always wins. Every file key with that name is updated, not only
						// the first.
						_Key.PopulateFromKey(_CachedKey);
					}
				}
				//no cached key in the file, so just add it. This is only possible if we aren't using this in the editor ...
				if (!_HasCachedKeyInFile)
				{
					// A key that is only in the cache is kept, so the cache can add keys that are
					// not bundled.
					_ReturnKeys.Add(_CachedKey);
				}
			}
		}

		_ReturnKeys.Sort(SortI18nKeys);
		return _ReturnKeys;
	}
	
	/// <summary>
	/// Parses a list of keys from a JSON string.
	/// </summary>
	/// <returns>The keys from json string.</returns>
	/// <param name="a_JSONKeysString">KeysJsonString.</param>
	/// <param name="a_Language">Language.</param>
	public static List<I18nKey> ParseKeysFromJSONString(string a_JSONKeysString, I18nLanguage a_Language)
	{
		List<I18nKey> _ReturnKeys = new List<I18nKey> ();

		if (!string.IsNullOrEmpty(a_JSONKeysString))
		{
			//some java based language analysis software is telling me my JSON map is not a valid dictionary object?
			//so first we need to create dictionary object type
			Dictionary<string, object> _RawKeys = JsonReader.Deserialize<Dictionary<string, object>>(a_JSONKeysString);

			Dictionary<string, object> _LanguageDict = GetValueFromDict<Dictionary<string, object>>(_RawKeys, "language", null, true);

			if (_LanguageDict != null)
			{
				I18nLanguage _Language = new I18nLanguage(_LanguageDict);
				// A language mismatch is only warned about, and parsing goes on with the requested
				// language.
				if (_Language != a_Language)
				{
					Debug.LogWarning("Language loaded is different from language requested! Loaded = [" + _Language + "], requested = [" + a_Language + "].");
				}
			}
			else 
			{
				Debug.LogWarning("Language dict is null from JSON dictionary! JsonString:\n" + a_JSONKeysString);
			}

			Dictionary<string, object>[] _KeysDicts = GetValueFromDict<Dictionary<string, object>[]>(_RawKeys, "keys", null, true);
			
			if (_KeysDicts != null)
			{
				for (int i = 0; i < _KeysDicts.Length; i++)
				{
					I18nKey _NewKey = new I18nKey(_KeysDicts[i], a_Language);
					_ReturnKeys.Add(_NewKey);
				}
				
			}
			else 
			{
				Debug.LogWarning("Keys dict array is null from JSON dictionary! JsonString:\n" + a_JSONKeysString);
			}
		}
		else
		{
			Debug.LogWarning("KeysJSONString is null. Cannot parse any keys.");
		}

		return _ReturnKeys;
	}

	/// <summary>
	/// Parses the language from a JSON keys string.
	/// </summary>
	/// <returns>The language from json string.</returns>
	/// <param name="a_JSONKeysString">KeysJsonString.</param>
	public static I18nLanguage ParseLanguageFromJSONString(string a_JSONKeysString)
	{
		if (!string.IsNullOrEmpty(a_JSONKeysString))
		{
			//some java based language analysis software is telling me my JSON map is not a valid dictionary object?
			//so first we need to create dictionary object type
			Dictionary<string, object> _RawKeys = JsonReader.Deserialize<Dictionary<string, object>>(a_JSONKeysString);
			
			Dictionary<string, object> _LanguageDict = GetValueFromDict<Dictionary<string, object>>(_RawKeys, "language", null, true);
			
			if (_LanguageDict != null)
			{
				return new I18nLanguage(_LanguageDict);
			}
			else 
			{
				Debug.LogWarning("Language dict is null from JSON dictionary! JsonString:\n" + a_JSONKeysString);
			}
		}
		else
		{
			Debug.LogWarning("KeysJSONString is null. Cannot parse a language.");
		}
		
		return null;
	}

	/// <summary>
	/// Serializes a set of tags to their text form.
	/// </summary>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_Tags">Tags.</param>
	/// <param name="a_DoAssetRefresh">Not used.</param>
	public static void SaveTags(I18nLanguage a_Language, List<I18nTag> a_Tags, bool a_DoAssetRefresh = true)
	{
		if (a_Language == null || a_Language.IsEmptyLanguage || a_Tags == null)
		{
			Debug.LogError("Cannot save tags when language and / or keys is null! Language = [" + a_Language + "], tags = [" + a_Tags + "].");
			return;
		}

		a_Tags.Sort (SortI18nTags);
		
		StringBuilder _Builder = new StringBuilder();
		for (int i = 0; i < a_Tags.Count; i++)
		{
			I18nTag _Tag = a_Tags[i];
			//replace the separating character in the text with its representative char sequence.
			string _TagString = _Tag.m_Text;
			string _SeparatingChar = I18nTag.I18N_TAG_SEPARATING_CHAR + string.Empty;
			// '=' in the text is saved as "_EQ_" so the loader does not take it as a name
			// separator. Text that already holds "_EQ_" comes back as '=' when loaded.
			_TagString = _TagString.Replace(_SeparatingChar, I18nTag.I18N_TAG_REPRESENTS_SEPARATING_CHAR);
			
			_Builder.Append(_Tag.m_TagName);
			_Builder.Append(I18nTag.I18N_TAG_SEPARATING_CHAR);
			_Builder.Append(_TagString);
			// Lines are split by '\n' only, and there is no newline after the last line. Text with
			// embedded newlines is read back as continuation lines of the same tag.
			if (i < a_Tags.Count - 1)
			{
				_Builder.Append('\n');
			}
		}

		string _TagsFilePath = TagsFilePath (a_Language);
		LocalStorage.SaveString(_TagsFilePath, _Builder.ToString());
	}

	/// <summary>
	/// Loads the tags for a given language.
	/// </summary>
	/// <returns>The tags.</returns>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_UseCache">If set to <c>true</c> use cache.</param>
	public static List<I18nTag> LoadTags(I18nLanguage a_Language, bool a_UseCache = true)
	{
		if (a_Language == null || a_Language.IsEmptyLanguage)
		{
			Debug.LogError("Cannot load tags when language is null!");
			return null;
		}
		
		List<I18nTag> _ReturnTags = new List<I18nTag> ();
		
		string _TagsFileContents = null;
		//somehow we can't use File.ReadAllText here ...
		TextAsset _TextFile = Resources.Load(TagsResourcesFilePath(a_Language), typeof(TextAsset)) as TextAsset;
		if (_TextFile != null)
		{
			_TagsFileContents = _TextFile.text;
		}

		string _CachedTagsFileContents = GetCachedTagsFile(a_Language);

		List<I18nTag> _TagsFromFile = ParseTagsFromTextString(_TagsFileContents, a_Language);
		List<I18nTag> _TagsFromCache = new List<I18nTag>();

		if (a_UseCache && !string.IsNullOrEmpty(_CachedTagsFileContents))
		{
			_TagsFromCache = ParseTagsFromTextString(_CachedTagsFileContents, a_Language);
		}

		for (int i = 0; i < _TagsFromFile.Count; i++)
		{			
			_ReturnTags.Add(_TagsFromFile[i]);
		}

		if (a_UseCache)
		{
			for (int i = 0; i < _TagsFromCache.Count; i++)
			{				
				bool _HasCachedTag = false;
				I18nTag _CachedTag = _TagsFromCache[i];
				for (int j = 0; j < _ReturnTags.Count; j++)
				{				
					I18nTag _Tag = _ReturnTags[j];
					if (_CachedTag.m_TagName == _Tag.m_TagName)
					{					
						_HasCachedTag = true;
						_Tag.PopulateFromTag(_CachedTag);
					}
				}
				//no cached key in the file, so just add it. This is only possible if we aren't using this in the editor ...
				if (!_HasCachedTag)
				{				
					_ReturnTags.Add(_CachedTag);
				}
			}
		}

		_ReturnTags.Sort(SortI18nTags);
		return _ReturnTags;
	}

	/// <summary>
	/// Parses a list of tags from a TEXT string.
	/// </summary>
	/// <returns>The tags from text string.</returns>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_TagsTextString">Tags text string.</param>
	public static List<I18nTag> ParseTagsFromTextString(string a_TagsTextString, I18nLanguage a_Language)
	{
		List<I18nTag> _ReturnTags = new List<I18nTag> ();
		if (!string.IsNullOrEmpty(a_TagsTextString))
		{
			//split by newline
			string[] _TextLines = a_TagsTextString.Split(new char[] {'\n'});
			//iterate over the lines and create new I18nTags as we go
			I18nTag _CurrentTag = null;
			for (int i = 0; i < _TextLines.Length; i++)
			{
				// Every '=' splits the line, so the tag name is the text before the first '='.
				// Later parts are joined back without the '=' between them, which is why a literal
				// '=' in text must be saved as "_EQ_".
				string[] _TokensByEquals = _TextLines[i].Split(new char[] {I18nTag.I18N_TAG_SEPARATING_CHAR});
				string _SeparatingChar = I18nTag.I18N_TAG_SEPARATING_CHAR + string.Empty;
				// A line with at least one '=' starts a new tag. Example: "Hi=Hello" gives tag
				// "Hi" with text "Hello".
				if (_TokensByEquals.Length > 1)
				{
					//if the current tag isn't null, add it, since we now have a new tag
					if (_CurrentTag != null)
					{
						_ReturnTags.Add(_CurrentTag);
					}

					_CurrentTag = new I18nTag();
					_CurrentTag.m_Language = new I18nLanguage(a_Language.m_Language, a_Language.m_Locale);

					_CurrentTag.m_TagName = _TokensByEquals[0];
					_CurrentTag.m_Text = string.Empty;
					//append the rest of the tokens.
					for (int j = 1; j < _TokensByEquals.Length; j++)
					{
						string _String = _TokensByEquals[j];
						//do the replacements for the representative chars and the separating char.
						_String = _String.Replace(I18nTag.I18N_TAG_REPRESENTS_SEPARATING_CHAR, _SeparatingChar);
						_CurrentTag.m_Text += _String;
					}
				}
				else
				{
					//if the current tag isn't null, append this to it
					if (_CurrentTag != null)
					{
						//do the replacements for the representative chars and the separating char.
						string _String = _TokensByEquals[0];
						_String = _String.Replace(I18nTag.I18N_TAG_REPRESENTS_SEPARATING_CHAR, _SeparatingChar);
						//a new line embedded in the text will look like '...text\n...more text'
						_CurrentTag.m_Text = _CurrentTag.m_Text + '\n' + _String;
					}
					else
					{
						//this is basically the case when this is a new line but there is no separating char (and so no tag name).
						Debug.LogWarning("Current tag is null and this line has no separator char! Line = [" + _TokensByEquals[0] + "].");
					}
				}
			}
			// The last tag is only added after the loop, because a tag is otherwise added when the
			// next one starts.
			if (_CurrentTag != null)
			{
				_ReturnTags.Add(_CurrentTag);
			}
		}
		else
		{
			Debug.LogWarning("TagsTextString is null. Cannot parse and tags.");
		}
		return _ReturnTags;
	}

	//helper functions so that we can sort keys and tags with .List#Sort(Comparison<T>)
	private static int SortI18nKeys(I18nKey a, I18nKey b)
	{
		if (a == null)
		{
			if (b == null)
			{
				// If x is null and y is null, they're
				// equal. 
				return 0;
			}
			// If x is null and y is not null, y
			// is greater. 
			else
			{
				return -1;
			}
		}
		else
		{
			// If x is not null...
			//
			if (b == null) // ...and y is null, x is greater.
			{
				return 1;
			}
			else
			{
				// ...and y is not null, compare the 
				// key names.
				return String.Compare (a.m_KeyName, b.m_KeyName);
			}
		}
	}

	private static int SortI18nTags(I18nTag a, I18nTag b)
	{
		if (a == null)
		{
			if (b == null)
			{
				// If x is null and y is null, they're
				// equal. 
				return 0;
			}
			// If x is null and y is not null, y
			// is greater. 
			else
			{
				return -1;
			}
		}
		else
		{
			// If x is not null...
			//
			if (b == null) // ...and y is null, x is greater.
			{
				return 1;
			}
			else
			{
				// ...and y is not null, compare the 
				// tag names.
				return String.Compare (a.m_TagName, b.m_TagName);
			}
		}
	}
	
	/// <summary>
	/// Helper to add new keys.
	/// </summary>
	/// <param name="a_NewKey">New key.</param>
	public static void AddNewKey(I18nKey a_NewKey)
	{
		List<I18nLanguage> _Languages = GetAllAvailableLanguages();
		foreach (I18nLanguage _Language in _Languages)
		{
			AddNewKey(a_NewKey, _Language, false);
		}
	}

	/// <summary>
	/// Helper to add new keys.
	/// </summary>
	/// <param name="a_NewKey">New key.</param>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_DoAssetRefresh">Passed on to SaveKeys.</param>
	private static void AddNewKey(I18nKey a_NewKey, I18nLanguage a_Language, bool a_DoAssetRefresh = true)
	{
		List<I18nKey> _ExistingKeys = LoadKeys (a_Language, false);
		_ExistingKeys.Add (a_NewKey);
		SaveKeys (a_Language, _ExistingKeys, a_DoAssetRefresh);
	}

	/// <summary>
	/// Adds a new tag.
	/// </summary>
	/// <param name="a_NewTag">A new tag.</param>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_DoRefresh">Not used.</param>
	public static void AddNewTag(I18nTag a_NewTag, I18nLanguage a_Language, bool a_DoRefresh = true)
	{		
		List<I18nLanguage> _Languages = GetAllAvailableLanguages();
		foreach (I18nLanguage _Language in _Languages)
		{
			List<I18nTag> _ExistingTags = LoadTags (_Language, false);
			_ExistingTags.Add (a_NewTag);
			SaveTags (_Language, _ExistingTags, false);

			//now we need to make sure all languages point to the same keys as the chosen language
			List<I18nKey> _AllKeysForOtherLanguage = LoadKeys(_Language, false);
			List<I18nKey> _AllKeysForTargetLanguage = LoadKeys(a_Language, false);
			// The keys of a_Language are used as the source of tag names for every language, so
			// all languages point to the same tags.
			SaveKeysTagReferenceOnly(_Language, _AllKeysForOtherLanguage, _AllKeysForTargetLanguage, false);
		}
	}

	/// <summary>
	/// Deletes the key for all languages.
	/// </summary>
	/// <param name="a_KeyToDelete">Key to delete.</param>
	/// <param name="a_DoAssetRefresh">Not used.</param>
	public static void DeleteKey(I18nKey a_KeyToDelete, bool a_DoAssetRefresh = true)
	{
		// The key is looked up by name among the loaded keys, so a copy with the same name is found
		// too. With no keys loaded it is reported missing.
		if (m_AllKeys != null && m_AllKeys.Exists(_AKey => _AKey.m_KeyName == a_KeyToDelete.m_KeyName))
		{
			List<I18nLanguage> _Languages = GetAllAvailableLanguages();
			foreach (I18nLanguage _Language in _Languages)
			{
				DeleteKey(a_KeyToDelete, _Language);
			}
		}
		else
		{
			Debug.LogError("Can't delete a key that doesn't exist.");
		}
	}

	/// <summary>
	/// Deletes the key for a single language.
	/// </summary>
	/// <param name="a_KeyToDelete">Key to delete.</param>
	/// <param name="a_Language">Language.</param>
	private static void DeleteKey(I18nKey a_KeyToDelete, I18nLanguage a_Language)
	{
		List<I18nKey> _Keys = LoadKeys (a_Language, false);
		
		int _Index = -1;
		for (int i = 0; i < _Keys.Count; i++)
		{
			if (_Keys[i].m_KeyName == a_KeyToDelete.m_KeyName)
			{
				_Index = i;
				break;
			}
		}
		
		if (_Index != -1)
		{
			_Keys.RemoveAt(_Index);
			SaveKeys(a_Language, _Keys, true);
		}
		else
		{
			Debug.LogError("Key not found for language: " + a_Language.m_Language);
		}
	}

	/// <summary>
	/// Deletes the tag.
	/// </summary>
	/// <param name="a_TagToDelete">A tag to delete.</param>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_DoAssetRefresh">Not used.</param>
	public static void DeleteTag(I18nTag a_TagToDelete, I18nLanguage a_Language, bool a_DoAssetRefresh = true)
	{
		List<I18nLanguage> _Languages = GetAllAvailableLanguages();
		foreach (I18nLanguage _Language in _Languages)
		{
			List<I18nTag> _Tags = LoadTags (_Language, false);
			List<I18nKey> _Keys = LoadKeys (_Language, false);
			
			int _Index = -1;
			for (int i = 0; i < _Tags.Count; i++)
			{
				if (_Tags[i].m_TagName == a_TagToDelete.m_TagName)
				{
					_Index = i;
					break;
				}
			}
			
			if (_Index != -1)
			{			
				_Tags.RemoveAt(_Index);
				SaveTags(_Language, _Tags, false);
				for (int i = 0; i < _Keys.Count; i++)
				{				
					//set the key to the very first one if we are deleting it ...
					if (_Keys[i].m_TagName == a_TagToDelete.m_TagName)
					{					
						// A key whose tag is removed is pointed at the first remaining tag of this
						// language. This throws if the language has no tags left.
						_Keys[i].m_TagName = _Tags[0].m_TagName;
					}
				}
				SaveKeys(_Language, _Keys, false);
			}
			else
			{
				Debug.LogError("Tag not found for language: " + _Language.m_Language);
			}
			
			//now we need to make sure all languages point to the same keys as the chosen language
			List<I18nKey> _AllKeysForOtherLanguage = LoadKeys(_Language, false);
			// Both lists are reloaded from the bundled resources, which hold the keys saved above.
			List<I18nKey> _AllKeysForTargetLanguage = LoadKeys(a_Language, false);
			SaveKeysTagReferenceOnly(_Language, _AllKeysForOtherLanguage, _AllKeysForTargetLanguage, false);
		}
	}

	#endregion
	
	#region Static Current Language and language changed Event

	public static bool HasLanguageSavedToPlayerPrefs
	{
		get
		{
			// Both the language and the locale must be saved, or the stored choice is ignored.
			return (SecurePlayerPrefs.HasKey(PLAYER_PREFS_LANGUAGE_KEY) && SecurePlayerPrefs.HasKey(PLAYER_PREFS_LOCALE_KEY));
		}
	}

	/// <summary>
	/// Gets or sets the language.
	/// </summary>
	/// <value>The language.</value>
	public static I18nLanguage StaticLanguage
	{
		get
		{
			// The live behaviour's language takes priority over the saved prefs. With neither,
			// English en_US is the default.
			if (I18nMonoBehaviour.m_Instance != null)
			{
				return I18nMonoBehaviour.m_Instance.m_Language;
			}
			else if (HasLanguageSavedToPlayerPrefs)
			{
				string _StaticLanguage = SecurePlayerPrefs.GetString(PLAYER_PREFS_LANGUAGE_KEY, string.Empty, false);
				string _StaticLocale = SecurePlayerPrefs.GetString(PLAYER_PREFS_LOCALE_KEY, string.Empty, false);
				return new I18nLanguage(_StaticLanguage, _StaticLocale);
			}

			return new I18nLanguage("English", "en_US");
		}
		set
		{
			// Null clears the saved choice, so the next read falls back to the default.
			if (value == null)
			{
				SecurePlayerPrefs.DeleteKey(PLAYER_PREFS_LANGUAGE_KEY);
				SecurePlayerPrefs.DeleteKey(PLAYER_PREFS_LOCALE_KEY);
			}
			else
			{
				SecurePlayerPrefs.SetString(PLAYER_PREFS_LANGUAGE_KEY, value.m_Language);
				SecurePlayerPrefs.SetString(PLAYER_PREFS_LOCALE_KEY, value.m_Locale);
			}

			if (I18nMonoBehaviour.m_Instance != null)
			{
				I18nMonoBehaviour.m_Instance.m_Language = value;
			}
		}
	}

	/// <summary>
	/// Gets the languages that are available (while playing, only the current one).
	/// </summary>
	/// <returns>All available languages.</returns>
	public static List<I18nLanguage> GetAllAvailableLanguages()
	{
		List<I18nLanguage> _ReturnLanguages = new List<I18nLanguage>();

		if (Application.isPlaying)
		{
			// During play only the language on the live I18nMonoBehaviour counts. With no such
			// instance the list is empty.
			if (I18nMonoBehaviour.m_Instance != null)
			{
				_ReturnLanguages.Add(I18nMonoBehaviour.m_Instance.m_Language);
			}
		}
		else
		{
			// The empty language only serves to build the folder path, since KeysFilePath needs a
			// locale. Outside play mode the returned list is still empty, so the add, delete and
			// sync loops that go over all languages do nothing in the editor.
			I18nLanguage _Dummy = new I18nLanguage(string.Empty, string.Empty);
			string _KeysFilePath = KeysFilePath(_Dummy);
			
			int _LastSlashIndex = _KeysFilePath.LastIndexOf('/');
			_KeysFilePath = _KeysFilePath.Substring (0, _LastSlashIndex);
		}

		return _ReturnLanguages;
	}

	/// <summary>
	/// Adds new language by copying an existing one to use as a seed.
	/// </summary>
	/// <param name="a_LanguageToAdd">New language.</param>
	/// <param name="a_LanguageToCopy">Language to copy.</param>
	public static void AddNewLanguage(I18nLanguage a_LanguageToAdd, I18nLanguage a_LanguageToCopy)
	{
		List<I18nKey> _ExistingKeys = LoadKeys(a_LanguageToCopy, false);
		List<I18nTag> _ExistingTags = LoadTags(a_LanguageToCopy, false);

		// The seed's keys carry the seed's language but are saved under the new one. SaveKeys then
		// syncs tag names into every other language.
		SaveKeys(a_LanguageToAdd, _ExistingKeys, true);
		SaveTags(a_LanguageToAdd, _ExistingTags, true);
	}

	/// <summary>
	/// Sets the language.
	/// </summary>
	/// <param name="a_NewLanguage">A new language.</param>
	public void SetLanguage(I18nLanguage a_NewLanguage)
	{
		StaticLanguage = a_NewLanguage;
	}

	#endregion
	
	#region Cache file handling

	/// <summary>
	/// Gets the cached keys file.
	/// </summary>
	/// <returns>The keys file.</returns>
	/// <param name="a_Language">Language.</param>
	public static string GetCachedKeysFile(I18nLanguage a_Language)
	{
		if (a_Language == null || a_Language.IsEmptyLanguage)
		{
			Debug.LogError("Cannot load cached keys when language is null!");
			return null;
		}
		
		string _CacheFilePath = KeysCacheFilePath(a_Language);
		string _Contents = LocalStorage.ReadString(_CacheFilePath);
		return _Contents;
	}

	/// <summary>
	/// Gets the cached tags file.
	/// </summary>
	/// <returns>The tags file.</returns>
	/// <param name="a_Language">Language.</param>
	public static string GetCachedTagsFile(I18nLanguage a_Language)
	{
		if (a_Language == null || a_Language.IsEmptyLanguage)
		{
			Debug.LogError("Cannot load cached tags when language is null!");
			return null;
		}
		
		string _CacheFilePath = TagsCacheFilePath(a_Language);
		string _Contents = LocalStorage.ReadString(_CacheFilePath);
		return _Contents;
	}

	/// <summary>
	/// Caches the keys file.
	/// </summary>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_JSONKeysFileContents">JSON keys file contents.</param>
	public static void CacheKeysFile(I18nLanguage a_Language, string a_JSONKeysFileContents)
	{
		if (a_Language == null || a_Language.IsEmptyLanguage || string.IsNullOrEmpty(a_JSONKeysFileContents))
		{
			Debug.LogWarning("Cannot cache keys file when language / file contents are null / empty! Language = [" + a_Language + "], fileContents = [" + a_JSONKeysFileContents + "].");
			return;
		}
		
		string _CacheFilePath = KeysCacheFilePath(a_Language);
		LocalStorage.SaveString(_CacheFilePath, a_JSONKeysFileContents);
		
		// Listeners are only told after the write, and only when there was something to write.
		OnKeysCachedEvent(a_Language);
	}
	
	/// <summary>
	/// Caches the tags file.
	/// </summary>
	/// <param name="a_Language">Language.</param>
	/// <param name="a_TagsFileContents">Tags file contents.</param>
	public static void CacheTagsFile(I18nLanguage a_Language, string a_TagsFileContents)
	{
		if (a_Language == null || a_Language.IsEmptyLanguage || string.IsNullOrEmpty(a_TagsFileContents))
		{
			Debug.LogWarning("Cannot cache tags file when language / file contents are null / empty! Language = [" + a_Language + "], fileContents = [" + a_TagsFileContents + "].");
			return;
		}
		
		string _CacheFilePath = TagsCacheFilePath(a_Language);
		LocalStorage.SaveString(_CacheFilePath, a_TagsFileContents);
		
		OnTagsCachedEvent(a_Language);
	}

	#endregion
	
	#region JSON Parsing helpers

	/// <summary>
	/// Serializes the JSON string.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="a_Pretty">If set to <c>true</c> a pretty.</param>
	public static string SerializeJSONString(object obj, bool a_Pretty = false)
	{
		JsonWriterSettings _Settings = new JsonWriterSettings();
		_Settings.PrettyPrint = a_Pretty;
		StringBuilder _Builder = new StringBuilder();
		JsonWriter _Writer = new JsonWriter(_Builder, _Settings);
		_Writer.Write(obj);
		return _Builder.ToString();
	}

	/// <summary>
	/// Gets the float value from dictionary.
	/// </summary>
	/// <returns>The float value from dict.</returns>
	/// <param name="a_Dict">Dict.</param>
	/// <param name="a_Key">Key.</param>
	public static float GetFloatValueFromDict(Dictionary<string, object> a_Dict, string a_Key, float a_DefaultValue)
	{
		// JsonFx may give a number as double, float or int, so each type is tried in turn.
		// int.MinValue is used as the "missing" marker, so a stored int.MinValue also returns the
		// default.
		double _RawValue = GetValueFromDict<double>(a_Dict, a_Key, double.NaN, false);
		if (double.IsNaN(_RawValue))
		{
			float _RawValueFloat = GetValueFromDict<float>(a_Dict, a_Key, float.NaN, false);
			if (float.IsNaN(_RawValueFloat))
			{
				int _RawValueInt = GetValueFromDict<int>(a_Dict, a_Key, int.MinValue, false);
				if (_RawValueInt == int.MinValue)
				{
					Debug.LogWarning("Dictionary does not have key [" + a_Key + "], returning default float value of [" + a_DefaultValue + "]...");
					return a_DefaultValue;
				}
				
				return _RawValueInt;
			}
			
			return _RawValueFloat;
		}
		
		return (float)_RawValue;
	}

	/// <summary>
	/// Gets the value from dictionary.
	/// </summary>
	/// <returns>The value from dictionary.</returns>
	/// <param name="a_Dict">Dict.</param>
	/// <param name="a_Key">Key.</param>
	public static T GetValueFromDict<T> (Dictionary<string, object> a_Dict, string a_Key, T a_DefaultValue, bool a_DoDebug = true)
	{
		// a_Dict must not be null, or this throws. The JSON root is read without a null check.
		if (a_Dict.ContainsKey(a_Key))
		{
			object _Value = a_Dict[a_Key];
			// A present value of the wrong type logs a warning, then the "missing key" warning
			// too, and returns the default. A null value fails the type test, and the call to
			// GetType on it throws.
			if (_Value is T)
			{
				return (T)_Value;
			}
			else
			{
				Debug.LogWarning("Dictionary has key [" + a_Key + "] but it is of type [" + _Value.GetType() + "], not [" + typeof(T) + "].");
			}
		}

		if (a_DoDebug)
		{
			Debug.LogWarning("Dictionary does not have key [" + a_Key + "], returning default value of [" + a_DefaultValue + "]...");
		}
		
		return a_DefaultValue;
	}

	#endregion
}
