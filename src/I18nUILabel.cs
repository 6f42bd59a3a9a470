/*
 * Shows a translated string on an NGUI UILabel, looked up by the key name in m_I18nKeyName. Both
 * the initialise and new-language hooks reload the key and call UpdateText, which writes the
 * translation, logs if the label reports different text, then applies the key's size, spacing and
 * position offsets. Positions are only moved while playing, since the component also runs in edit
 * mode.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode]
public class I18nUILabel : I18nBaseText 
{
	private I18nKey m_I18nKey;
	[HideInInspector]
	public string m_I18nKeyName;

	private UILabel m_UILabel;
	/// <summary>
	/// Fetches the UILabel on first use and caches it; RequireComponent ensures the GameObject has
	/// one.
	/// </summary>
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

	protected override void InitialiseI18nText()
	{
		ReloadKeyFromFile();
	}

	protected override void ReloadStringNewLanguage()
	{
		ReloadKeyFromFile();
	}

	public void ReloadKeyFromFile()
	{
		I18nKey key = I18nManager.GetI18nKey(m_I18nKeyName);
		SetI18nKey(key);
	}

	/// <summary>
	/// With a_UpdateText false only the key is stored; the label keeps its old text until
	/// UpdateText runs.
	/// </summary>
	public void SetI18nKey(I18nKey a_Key, bool a_UpdateText = true)
	{
		m_I18nKey = a_Key;
		if(a_UpdateText)
		{
			UpdateText();
		}
	}

	public override void UpdateText()
	{
		// A null key shows I18nManager.NULL_KEY_STRING so an unconfigured label is visible on
		// screen instead of blank.
		string translatedString = string.Empty;

		if(m_I18nKey == null)
		{
			 translatedString = I18nManager.NULL_KEY_STRING;
			Debug.LogError("I18n Key not configured for I18nUILabel [" + this.gameObject + "]!", this.gameObject);
		}
		else
		{
			translatedString = I18nManager.GetTranslatedString(m_I18nKey);
		}

		if(translatedString == I18nManager.NULL_TAG_STRING)
		{
			Debug.LogError("TAG Not configured for this I18nUILabel!", this.gameObject);
		}
		
		SetText(translatedString);

		// A mismatch between the text set and the text the label reports is only logged, not
		// corrected.
		if(GetText() != translatedString)
		{
			Debug.LogError("I18nUILabel's text on [" + this.gameObject.name + "] is not the same as the translation string! Is now [" + GetText() + "], should be [" + translatedString + "].", this.gameObject);
		}

		// A null key still gets its placeholder text, but size, spacing and offsets are left
		// unchanged.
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
		if(Application.isPlaying && m_I18nKey != null) //Don't do this in the editor...
		{
			// Starts from m_OriginalPosition, not the current position, so repeated updates do not
			// add the offsets twice; e.g. original x 10 and offset 2 always gives 12.
			Vector3 newPos = m_OriginalPosition;
			newPos.x += m_I18nKey.m_XOffset;
			newPos.y += m_I18nKey.m_YOffset;
			transform.localPosition = newPos;
		}
	}

	public override void SetText(string text) 
	{
		Label.text = text;
	}

	public override void SetCharacterSize(float characterSize) 
	{
		// With shrinkToFit the size becomes the maximum font size; otherwise it scales the label's
		// transform uniformly in x and y.
		if(Label.shrinkToFit)
		{
			Label.maxFontSize = characterSize;
		}
		else
		{
			Label.transform.localScale = new Vector3(characterSize, characterSize, 1);
		}
	}

	public override void SetCharacterSpacing(float characterSpacing) 
	{
		Label.characterSpacing = characterSpacing;
	}

	public override void SetLineSpacing(float lineSpacing) 
	{
		Label.lineSpacing = lineSpacing;
	}

	public override string GetText()
	{
		return Label.text;
	}

	public override float GetCharacterSize() 
	{
		// Reports the transform's x scale, the value SetCharacterSize writes when shrinkToFit is
		// off.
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

	public I18nKey GetKey()
	{
		return m_I18nKey;
	}

    public override void UpdateTextMesh()
    {
        //No need to do anything here, I18nUILabel's are handled by the nGUI label.
    }
}
