/*
 * Describes one localisation key: which tag's text a label shows, the text case, and the size,
 * spacing and offset used to lay it out. Keys are read from and written to JSON dictionaries with
 * fixed field names, using I18nManager's lookup helpers and passing a default for each field.
 * ToJSON writes floats as doubles and enums as their names, the same forms the constructor reads
 * back. PopulateFromKey lets one key take another key's settings while keeping its own name.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A key names the tag a label shows, the case of its text and how the label lays it out.
/// </summary>
[Serializable]
public class I18nKey
{
	private const string JSON_KEY_NAME = "keyName";
	private const string JSON_TAG_NAME = "tagName";
	private const string JSON_TEXT_CASE = "textCase";
	private const string JSON_CHARACTER_SIZE = "characterSize";
	private const string JSON_CHARACTER_SPACING = "characterSpacing";
	private const string JSON_LINE_SPACING = "lineSpacing";
	private const string JSON_X_OFFSET = "xOffset";
	private const string JSON_Y_OFFSET = "yOffset";
	private const string JSON_PREFIX_SUFFIX_ORDER = "prefixSuffixOrder";

	public string m_KeyName;
	public string m_TagName;
	public TextCase m_TextCase = TextCase.None;
	// The size becomes the label's scale or font size, so a missing size is 1, never 0.
	public float m_CharacterSize = 1.0f;
	public float m_CharacterSpacing;
	public float m_LineSpacing;
	public float m_XOffset;
	public float m_YOffset;
	public PrefixSuffixOrder m_PrefixSuffixOrdering = PrefixSuffixOrder.PrefixCentreSuffix;
	public I18nLanguage m_Language;

	public I18nKey()
	{
	}

	public I18nKey(Dictionary<string, object> a_JSON, I18nLanguage a_Language)
	{
		m_Language = a_Language;
		m_KeyName = I18nManager.GetValueFromDict<string>(a_JSON, JSON_KEY_NAME, string.Empty);
		m_TagName = I18nManager.GetValueFromDict<string>(a_JSON, JSON_TAG_NAME, string.Empty);
		// Enum.Parse matches the stored name exactly and throws for a name that TextCase does not
		// define. This constructor does not catch that.
		m_TextCase = (TextCase)Enum.Parse(typeof(TextCase), I18nManager.GetValueFromDict<string>(a_JSON, JSON_TEXT_CASE, TextCase.None.ToString()));
		m_CharacterSize = I18nManager.GetFloatValueFromDict(a_JSON, JSON_CHARACTER_SIZE, 1.0f);
		m_CharacterSpacing = I18nManager.GetFloatValueFromDict(a_JSON, JSON_CHARACTER_SPACING, 0.0f);
		m_LineSpacing = I18nManager.GetFloatValueFromDict(a_JSON, JSON_LINE_SPACING, 0.0f);
		m_XOffset = I18nManager.GetFloatValueFromDict(a_JSON, JSON_X_OFFSET, 0.0f);
		m_YOffset = I18nManager.GetFloatValueFromDict(a_JSON, JSON_Y_OFFSET, 0.0f);
		m_PrefixSuffixOrdering = (PrefixSuffixOrder)Enum.Parse(typeof(PrefixSuffixOrder),
			I18nManager.GetValueFromDict<string>(a_JSON, JSON_PREFIX_SUFFIX_ORDER, PrefixSuffixOrder.PrefixCentreSuffix.ToString()));
	}

	public Dictionary<string, object> ToJSON()
	{
		Dictionary<string, object> _JSON = new Dictionary<string, object>();
		// Names are never written as null, since a null value can't be read back.
		_JSON[JSON_KEY_NAME] = m_KeyName ?? string.Empty;
		_JSON[JSON_TAG_NAME] = m_TagName ?? string.Empty;
		_JSON[JSON_TEXT_CASE] = m_TextCase.ToString();
		// The floats are widened to double to match the number type that GetFloatValueFromDict is
		// handed when the key is read back.
		_JSON[JSON_CHARACTER_SIZE] = (double)m_CharacterSize;
		_JSON[JSON_CHARACTER_SPACING] = (double)m_CharacterSpacing;
		_JSON[JSON_LINE_SPACING] = (double)m_LineSpacing;
		_JSON[JSON_X_OFFSET] = (double)m_XOffset;
		_JSON[JSON_Y_OFFSET] = (double)m_YOffset;
		_JSON[JSON_PREFIX_SUFFIX_ORDER] = m_PrefixSuffixOrdering.ToString();
		return _JSON;
	}

	/// <summary>
	/// Copies everything but the key's name.
	/// </summary>
	public void PopulateFromKey(I18nKey a_Other)
	{
		m_TagName = a_Other.m_TagName;
		m_TextCase = a_Other.m_TextCase;
		m_CharacterSize = a_Other.m_CharacterSize;
		m_CharacterSpacing = a_Other.m_CharacterSpacing;
		m_LineSpacing = a_Other.m_LineSpacing;
		m_XOffset = a_Other.m_XOffset;
		m_YOffset = a_Other.m_YOffset;
		m_PrefixSuffixOrdering = a_Other.m_PrefixSuffixOrdering;
		// The language is copied by reference, so both keys then point to the same I18nLanguage
		// object.
		m_Language = a_Other.m_Language;
	}

	public override string ToString()
	{
		// For example, a key named Title with tag MenuTitle prints as "Title -> MenuTitle".
		return m_KeyName + " -> " + m_TagName;
	}
}
