/*
 * Holds one translated text under a tag name for a language; saved tag files store each as name,
 * separator, text.
 */
using System;

[Serializable]
public class I18nTag
{
	public const char I18N_TAG_SEPARATING_CHAR = '=';
	/// <summary>
	/// Written in place of each separator inside tag text when saving, and turned back into it when
	/// parsing.
	/// </summary>
	public const string I18N_TAG_REPRESENTS_SEPARATING_CHAR = "_EQ_";

	public string m_TagName;
	public string m_Text;
	public I18nLanguage m_Language;

	public I18nTag ()
	{
	}

	public I18nTag(string tagName, string text, string language, string locale)
	{
		m_TagName = tagName;
		m_Text = text;
		m_Language = new I18nLanguage(language, locale);
	}

	/// <summary>
	/// Copies text and language but keeps this tag's own name.
	/// </summary>
	public void PopulateFromTag(I18nTag a_Other)
	{
		m_Text = a_Other.m_Text;
		m_Language = a_Other.m_Language;
	}
}
