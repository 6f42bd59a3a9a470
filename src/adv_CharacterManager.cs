/*
 * Reads character records from an XML TextAsset into an ID-keyed dictionary and an ID list in file
 * order, then serves lookups, portraits and an XML dump. At play time, Awake registers the first
 * instance in the static m_CharManager and loads the data. In the editor outside play mode, Update
 * calls ExecuteInEdit once to do the same, and SaveCharacter needs that to have run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

[ExecuteInEditMode]
[AddComponentMenu("Adventure Framework/Managers/Character Manager")]
public class adv_CharacterManager : MonoBehaviour
{
	public static adv_CharacterManager m_CharManager;

    public TextAsset m_Database;
    public string m_PortraitFolder;
    string m_DatabasePath;

	private Dictionary<string, adv_CharacterData> m_CharacterDictionary;
	[HideInInspector]
	public List<string> m_CharacterList;

    bool m_AwakeInEdit;
    bool m_LoadedCorrectly;

	#region Unity Functions
	void Awake()
	{
		// Singleton Pattern
		if(m_CharManager != null && m_CharManager != this)
			return;
		// An instance that finds another already registered returns before this point, so it
		// builds no dictionary and loads nothing.
		m_CharManager = this;

		m_CharacterDictionary = new Dictionary<string, adv_CharacterData>();
		m_CharacterList = new List<string>();

		m_LoadedCorrectly = Load();

		if(m_LoadedCorrectly)
		{
			jalvibexDebug.Log("Character Manager loaded correctly!");
		}
		else
		{
			jalvibexDebug.LogError("Character Manager loaded incorrectly.");
		}
	}

	void Update()
	{
		if(Application.isEditor && Application.isPlaying == false && m_AwakeInEdit == false)
		{
			ExecuteInEdit();
		}
	}
	#endregion
	
	public adv_CharacterData GetCharData(string a_ID)
	{
		adv_CharacterData l_Result = null;
		if(m_CharacterDictionary.TryGetValue(a_ID, out l_Result))
		{
			return l_Result;
		}
        else
        {
            // An empty ID returns null without logging; a missing non-empty ID logs an error and
            // also returns null.
            if(a_ID != string.Empty)
            {
                jalvibexDebug.LogError("Could not find Tag " + a_ID + " in Dictionary. Try Saving it again!");    
            }
        }

        return null;
	}
	
	bool Load()
	{
		return LoadXML();
	}

    public Texture GetPortrait(string a_MaterialName)
    {
        // No separator is added, so the folder must end with one: "Portraits/" plus "Hero" gives
        // "Portraits/Hero". The as-cast yields null for a result that is not a Texture.
        string l_Path = m_PortraitFolder + a_MaterialName;

        return jalvibexResources.Load(l_Path) as Texture;
    }

	public adv_CharacterData GetPlayerData()
	{
		// The player is the first ID read from the file; with no characters loaded, the index
		// throws.
		return GetCharData(m_CharacterList[0]);
	}
	
	bool LoadXML()
	{
        // Returns false only when no TextAsset is set; an empty file, or one with no CharData
        // element, still counts as loaded.
        if(m_Database == null)
            return false;

        // Exit on no data in file
        if (m_Database.text == string.Empty)
        {
            jalvibexDebug.LogWarning("Character Database: No characters found in file - but loaded anyway!");
            return true;
        }

        XmlTextReader reader = new XmlTextReader(new StringReader(m_Database.text));
        reader.XmlResolver = null;

        // Read Document
        reader.Read();

        if(reader.ReadToDescendant("CharData"))
		{
            int l_Depth = reader.Depth; // Save Depth

            do
            {
                // Fields are read in the fixed order id, nametag, material, goodGuy. Each
                // ReadElementString moves past its element, so the next sibling search starts
                // after it.
                reader.ReadToDescendant("id");
                string l_ID = reader.ReadElementString();

                reader.ReadToNextSibling("nametag");
                string l_Tag = reader.ReadElementString();

                reader.ReadToNextSibling("material");
                string l_MaterialName = reader.ReadElementString();

                reader.ReadToNextSibling("goodGuy");
                // If goodGuy is absent, ReadElementString throws and the catch leaves "true"; text
                // that does not parse as a bool also gives true.
                string l_GoodGuyString = "true";
                try
                {
                    l_GoodGuyString = reader.ReadElementString();
                }
                catch{}

                bool l_GoodGuy;
                if(!bool.TryParse(l_GoodGuyString, out l_GoodGuy))
                {
                    l_GoodGuy = true;
                }
                
                adv_CharacterData l_CharData = new adv_CharacterData(l_ID, l_Tag, l_MaterialName, l_GoodGuy);

                // A duplicate ID keeps the first record, and the list only gets IDs that entered
                // the dictionary, so the two stay in step.
                if(m_CharacterDictionary.ContainsKey(l_ID) == false)
                {
                    m_CharacterDictionary.Add(l_ID, l_CharData);
                    m_CharacterList.Add(l_ID);
                }
                else
                {
                    jalvibexDebug.LogWarning("ID: " + l_ID + " found in Character Database twice! Only first version was loaded.");
                }

                // Skip End Sibling
                while(reader.Depth > l_Depth)
                {
                    // Skips leftover child nodes until the reader is back at CharData's depth, so
                    // ReadToNextSibling can find the next record.
                    reader.Skip();
                }

            }while(reader.ReadToNextSibling("CharData"));

            return true;
		}

        return true;
	}
	
    string GetValueFromString(string a_SourceString, string a_BeginningString, string a_EndingString, int a_StartIndex = 0)
    {
        if (a_SourceString == null || a_BeginningString == null || a_EndingString == null) return null;

        if (a_StartIndex < 0)
        {
            a_StartIndex = 0;
        }

        int s = a_SourceString.IndexOf(a_BeginningString, a_StartIndex);

        if (s < 0) return null;

        // Example: source "a[xy]b", begin "[", end "]" gives s=1, e=4, l=2 and returns "xy". The
        // end search starts at s+1, so with begin "[[" and end "[" on "[[x[", e=1 is below l=2 and
        // empty is returned.
        int e = a_SourceString.IndexOf(a_EndingString, s + 1);

        int l = s + a_BeginningString.Length;

        if (l >= 0 && e >= 0)
        {
            if (l >= e)
            {
                return string.Empty;
            }

            return a_SourceString.Substring(l, e - l);
		}
	
		return null;
	}

	public string ToXML()
	{
		string l_RetStr = "<root>\n";
		
		foreach(KeyValuePair<string, adv_CharacterData> l_Data in m_CharacterDictionary)
		{
			l_RetStr += l_Data.Value.ToXML();
		}

		l_RetStr += "</root>";
		
		return l_RetStr;
	}
	
	#region SAVING
	public void SaveCharacter(string a_ID, adv_CharacterData a_Data)
	{
		// EDIT-TIME ONLY
		if(m_AwakeInEdit == true)
		{
			if(m_CharacterDictionary.ContainsKey(a_ID))
			{
				jalvibexDebug.Log("Saving over previous data!");
				m_CharacterDictionary.Remove(a_ID);
			}
			
			m_CharacterDictionary.Add(a_ID, a_Data);
		}
		else
		{
			jalvibexDebug.LogError("This function only works in Edit Mode!");
		}
	}	
	#endregion
	
	#region Editor Functions
	public void ExecuteInEdit()
	{
		m_CharManager = this;
		
		m_CharacterDictionary = new Dictionary<string, adv_CharacterData>();
		m_CharacterList = new List<string>();
		
		m_LoadedCorrectly = LoadXML();
		
		m_AwakeInEdit = true;
	}
	#endregion	
	
	#region Static Functions
	/// <summary>
	/// Searches the scene when nothing has registered yet, and returns null if no instance exists.
	/// </summary>
	public static adv_CharacterManager GetSingle()
	{
		// initialise if required
		if(m_CharManager == null)
			m_CharManager = (adv_CharacterManager)GameObject.FindObjectOfType(typeof(adv_CharacterManager));
		
		// done
		return m_CharManager;
	}
	#endregion
}
