using UnityEngine;
using System;

/* ADV CHARACTER DATA defines all the data for a char. This data gets set on NPC's inside the inspector.
 * 
 * 
*/ 
[System.Serializable]
public class adv_CharacterData
{
	public string							m_CharacterID;
	public string							m_CharacterNameTag;
	public string							m_CharacterTexture;
	public bool 							m_IsGoodGuy;

	/* C'TOR */
	public adv_CharacterData(string a_ID, string a_CharNameTag, string a_MaterialName, bool a_IsGoodGuy)
	{
		m_CharacterID = a_ID;
		m_CharacterNameTag = a_CharNameTag;
		m_CharacterTexture = a_MaterialName;
		m_IsGoodGuy = a_IsGoodGuy;
	}

	/// <summary>
	/// The name is looked up through I18nManager on every read and is not cached.
	/// </summary>
	public string 							CharacterNameTranslated
	{
		get
		{
			I18nTag t_Tag = I18nManager.GetI18nTag(m_CharacterNameTag);
			return I18nManager.GetTranslatedString(t_Tag);
		}
	}

	/* GET PORTRAIT gets the characters portrait to display along side dialogue. */
	public Texture GetPortrait()
	{
		return adv_CharacterManager.m_CharManager.GetPortrait(m_CharacterTexture);
	}

	/* SERIALIZATION */
	public string ToXML()
	{
		// Field values are written as they are with no XML escaping, so characters such as '<' or
		// '&' in them produce invalid XML.
		string xml = string.Empty;
		
		xml += "\t<CharData>\n";
		xml += "\t\t<id>" + m_CharacterID + "</id>\n";
		xml += "\t\t<nametag>" + m_CharacterNameTag + "</nametag>\n";
		xml += "\t\t<material>" + m_CharacterTexture + "</material>\n";
		xml += "\t\t<goodGuy>" + m_IsGoodGuy.ToString() + "</goodGuy>\n";
		xml += "\t</CharData>\n";
		
		return xml;
	}

}
