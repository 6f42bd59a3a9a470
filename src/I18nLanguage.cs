/*
 * A language and locale pair with value equality. Two instances are equal when both strings match,
 * and Equals and GetHashCode use the same two fields, so the type works as a dictionary key. It
 * reads from and writes to a JSON dictionary with two fields, and null strings are written as
 * empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A language and its locale (e.g. English, en_US). Two languages are equal when both match.
/// </summary>
[Serializable]
public class I18nLanguage
{
	private const string JSON_LANGUAGE_KEY = "language";
	private const string JSON_LOCALE_KEY = "locale";

	public string m_Language;
	public string m_Locale;

	public I18nLanguage()
	{
	}

	public I18nLanguage(string a_Language, string a_Locale)
	{
		m_Language = a_Language;
		m_Locale = a_Locale;
	}

	public I18nLanguage(Dictionary<string, object> a_JSON)
	{
		m_Language = I18nManager.GetValueFromDict<string>(a_JSON, JSON_LANGUAGE_KEY, string.Empty);
		m_Locale = I18nManager.GetValueFromDict<string>(a_JSON, JSON_LOCALE_KEY, string.Empty);
	}

	public bool IsEmptyLanguage
	{
		// A language with either part missing counts as empty.
		get { return string.IsNullOrEmpty(m_Language) || string.IsNullOrEmpty(m_Locale); }
	}

	public Dictionary<string, object> ToJSON()
	{
		Dictionary<string, object> _JSON = new Dictionary<string, object>();
		_JSON[JSON_LANGUAGE_KEY] = m_Language ?? string.Empty;
		_JSON[JSON_LOCALE_KEY] = m_Locale ?? string.Empty;
		return _JSON;
	}

	public static bool operator ==(I18nLanguage a, I18nLanguage b)
	{
		// Two nulls are equal, while a null compared with an instance is not.
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
		{
			return ReferenceEquals(a, b);
		}
		return a.m_Language == b.m_Language && a.m_Locale == b.m_Locale;
	}

	public static bool operator !=(I18nLanguage a, I18nLanguage b)
	{
		return !(a == b);
	}

	public override bool Equals(object a_Other)
	{
		// The as cast gives null for any other type, and since this instance is not null, the
		// result is false.
		return this == (a_Other as I18nLanguage);
	}

	public override int GetHashCode()
	{
		// The separator keeps pairs such as ("ab", "c") and ("a", "bc") from joining into the same
		// string.
		return (m_Language + "|" + m_Locale).GetHashCode();
	}

	public override string ToString()
	{
		return m_Language + " (" + m_Locale + ")";
	}
}
