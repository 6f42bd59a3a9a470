/*
 * Builds a UILabel's text from a centre value plus an optional translated prefix tag, suffix tag
 * and literal prefix and suffix texts, arranged in the order the I18n key names. The key and both
 * tags are looked up by their stored names on initialisation and language change; setting Text,
 * FloatValue, IntValue, or any key or tag with updating on, rebuilds the string through
 * UpdateText. The key also supplies the text case used for the tags and the size, spacing and
 * position offsets.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode]
public class I18nUILabelPrefixSuffix : I18nBaseText 
{
	private I18nKey m_I18nKey;
	private I18nTag m_PrefixTag;
	private I18nTag m_SuffixTag;
	
	[HideInInspector]
	public string m_I18nKeyName;
	[HideInInspector]
	public string m_PrefixTagName;
	[HideInInspector]
	public string m_SuffixTagName;
    [HideInInspector]
    public string m_Text;
	[HideInInspector]
	public string m_PrefixText;
	[HideInInspector]
	public string m_SuffixText;
    /// <summary>
    /// The four Show flags pick which parts appear: m_ShowPrefixText and m_ShowSuffixText gate the
    /// literal texts, m_ShowPrefix and m_ShowSuffix the translated tags.
    /// </summary>
    [HideInInspector]
	public bool m_ShowPrefixText;
	[HideInInspector]
	public bool m_ShowSuffixText;
	[HideInInspector]
	public bool m_ShowPrefix = true;
	[HideInInspector]
	public bool m_ShowSuffix = true;
    /// <summary>
    /// Holds the last string written to the label by SetText.
    /// </summary>
    [HideInInspector]
    public string m_CombinedText;

	private UILabel m_UILabel;
	public UILabel Label
	{
		get
		{
			if(m_UILabel == null)
			{
				m_UILabel = GetComponent<UILabel>();
			}
			return m_UILabel;
		}
		set
		{
			m_UILabel = value;
		}
	}

    public string Text
    {
        get
        {
            return m_Text;
        }
        set
        {
            m_Text = value;
            UpdateText();
        }
    }

    public float FloatValue
    {
        get
        {
            float textToFloat = float.NaN;
            float.TryParse(Text, out textToFloat);
            return textToFloat;
        }
        set
        {
            // "N0" rounds to a whole number with group separators, e.g. 1234.6 becomes "1,235"
            // under an English culture.
            Text = value.ToString("N0");
        }
    }

    public int IntValue
    {
        get
        {
            // As with FloatValue, a failed parse yields 0, not int.MinValue. Group separators are
            // allowed, since the setter's "N0" adds them.
            int textToInt = int.MinValue;
            int.TryParse(Text, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowThousands, null, out textToInt);
            return textToInt;
        }
        set
        {
            // Same format as FloatValue, e.g. 1234567 becomes "1,234,567" under an English
            // culture.
            Text = value.ToString("N0");
        }
    }

	protected override void InitialiseI18nText()
	{
		ReloadKeyAndTagsFromFile();
	}

	protected override void ReloadStringNewLanguage()
	{
		ReloadKeyAndTagsFromFile();
	}

	public void ReloadKeyAndTagsFromFile()
	{
		I18nKey key = I18nManager.GetI18nKey(m_I18nKeyName);
		I18nTag prefixTag = I18nManager.GetI18nTag(m_PrefixTagName);
		I18nTag suffixTag = I18nManager.GetI18nTag(m_SuffixTagName);
		// The three setters skip redrawing so UpdateText runs once, after the key and both tags
		// are in place.
		SetI18nKey(key, false);
		SetI18nPrefixTag(prefixTag, false);
		SetI18nSuffixTag(suffixTag, false);
		UpdateText();
	}

	public void SetI18nKey(I18nKey a_Key, bool a_UpdateText = true)
	{
		m_I18nKey = a_Key;
		if(a_UpdateText)
		{
			UpdateText();
		}
	}

	public void SetI18nPrefixTag(I18nTag a_PrefixTag, bool a_UpdateText = true)
	{
		m_PrefixTag = a_PrefixTag;
		if(a_UpdateText)
		{
			UpdateText();
		}
	}

	public void SetI18nSuffixTag(I18nTag a_SuffixTag, bool a_UpdateText = true)
	{
		m_SuffixTag = a_SuffixTag;
		if(a_UpdateText)
		{
			UpdateText();
		}
	}

	public override void UpdateText()
	{
        TextCase textCase = TextCase.None;
		if(m_I18nKey != null)
		{
            textCase = m_I18nKey.m_TextCase;
		}
		else
		{
			Debug.LogWarning("I18nKey not set for I18nLabelPrefixSuffix [" + this.gameObject + "]!", this.gameObject);
			// Without a key the label keeps whatever text it had; no parts are built.
			return;
		}

		string prefixString = I18nManager.GetTranslatedString(m_PrefixTag, textCase);
		string suffixString = I18nManager.GetTranslatedString(m_SuffixTag, textCase);
		
		// A tag the manager reports as NULL_TAG_STRING is replaced by an empty string, so the
		// placeholder never appears in the label.
		if(prefixString == I18nManager.NULL_TAG_STRING)
		{
			Debug.Log("Prefix tag is null!");
			prefixString = string.Empty;
		}
		
		if(suffixString == I18nManager.NULL_TAG_STRING)
		{
			Debug.Log("Suffix tag is null!");
			suffixString = string.Empty;
		}

		string finalString = string.Empty;

		string prefixTag = string.Empty;
		string suffixTag = string.Empty;
		string prefixText = string.Empty;
		string suffixText = string.Empty;

		if(m_ShowPrefix)
		{
			prefixTag = prefixString;
		}

		if(m_ShowPrefixText)
		{
			prefixText = m_PrefixText;
		}

		if(m_ShowSuffixText)
		{
			suffixText = m_SuffixText;
		}
		
		if(m_ShowSuffix)
		{
			suffixTag = suffixString;
		}

		// Literal prefix text always follows the first part and literal suffix text always
		// precedes the last; the ordering only moves the centre value and the two tags. E.g.
		// PrefixCentreSuffix with tags "$" and " each", literal texts hidden and m_Text "5" gives
		// "$5 each". An ordering matching no branch leaves the label empty.
		if(m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.CentrePrefixSuffix)
		{
            finalString = m_Text + prefixText + prefixTag + suffixText + suffixTag;
		}
		else if(m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.CentreSuffixPrefix)
		{
			finalString = m_Text + prefixText + suffixTag + suffixText + prefixTag;
		}
        else if(m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.PrefixCentreSuffix)
		{
			finalString = prefixTag + prefixText + m_Text + suffixText + suffixTag;
		}
		else if(m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.PrefixSuffixCentre)
		{
			finalString = prefixTag + prefixText + suffixTag + suffixText + m_Text;
		}
		else if(m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.SuffixCentrePrefix)
		{
			finalString = suffixTag + prefixText + m_Text + suffixText + prefixTag;
		}
		else if(m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.SuffixPrefixCentre)
		{
			finalString = suffixTag + prefixText + prefixTag + suffixText + m_Text;
		}

		SetText(finalString);

		// A mismatch is only logged; the label is not rewritten.
		if(GetText() != finalString)
		{
			Debug.LogError("I18nUILabelPrefixSuffix's text on [" + this.gameObject + "] is not the same as the translation string! Is now [" + GetText() + "], should be [" + finalString + "].", this.gameObject);
		}
		
		if(m_I18nKey != null)
		{
			SetCharacterSize(m_I18nKey.m_CharacterSize);
			SetCharacterSpacing(m_I18nKey.m_CharacterSpacing);
			SetLineSpacing(m_I18nKey.m_LineSpacing);
		}
		
		UpdateTextMesh();
		UpdateTextPosition();
	}

	public override void UpdateTextPosition()
	{
		// Offsets are applied to m_OriginalPosition, so repeated rebuilds do not accumulate them.
		if(Application.isPlaying && m_I18nKey != null) //Don't do this in the editor...
		{
			Vector3 newPos = m_OriginalPosition;
			newPos.x += m_I18nKey.m_XOffset;
			newPos.y += m_I18nKey.m_YOffset;
			transform.localPosition = newPos;
		}
	}

	public override void SetText(string a_Text) 
	{
		Label.text = a_Text;
        // Kept in step with the label so the combined string is also held in a serialized field.
        m_CombinedText = a_Text;
	}
	
	public override void SetCharacterSize(float a_CharacterSize) 
	{
		// shrinkToFit labels take the size as their maximum font size; others are scaled uniformly
		// in x and y.
		if(Label.shrinkToFit)
		{
			Label.maxFontSize = a_CharacterSize;
		}
		else
		{
			Label.transform.localScale = new Vector3(a_CharacterSize, a_CharacterSize, 1);
		}
	}
	
	public override void SetCharacterSpacing(float a_CharacterSpacing) 
	{
		Label.characterSpacing = a_CharacterSpacing;
	}
	
	public override void SetLineSpacing(float a_LineSpacing) 
	{
		Label.lineSpacing = a_LineSpacing;
	}
	
	public override string GetText()
	{
		return Label.text;
	}
	
	public override float GetCharacterSize() 
	{
		return Label.transform.localScale.x;
	}
	
	public override float GetCharacterSpacing() 
	{
		return Label.characterSpacing;
	}

	public override float GetLineSpacing() 
	{
		return Label.lineSpacing;
	}

    public override void UpdateTextMesh()
    {
        //No need to do anything here, I18nUILabel's are handled by the nGUI label.
    }
}
