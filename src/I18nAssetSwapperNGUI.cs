/*
 * Swaps NGUI fonts on a language change by setting each configured base font's replacement to the
 * font listed for the new language. The two serializable classes hold inspector-edited pairs of
 * language and font, grouped under their base font. The static entry point forwards to the most
 * recently awakened instance.
 */
using UnityEngine;

[System.Serializable]
public class UIFontCombination
{
    public I18nLanguage m_Language = null;
    public UIFont m_LanguageFont = null;
}

[System.Serializable]
public class UIFontLanguageGroup
{
    public UIFont m_BaseFont = null;
    public UIFontCombination[] m_PossibleCombinations = null;
}

public class I18nAssetSwapperNGUI : MonoBehaviour
{
    private static I18nAssetSwapperNGUI m_Instance;
    
    public UIFontLanguageGroup[] m_FontLanguageGroups;
    
    private void Awake ()
    {
        m_Instance = this;
    }
    
    /// <summary>
    /// Does nothing when no instance has awakened.
    /// </summary>
    public static void UpdateFontsToLanguage (I18nLanguage a_Language)
    {
        if (m_Instance != null) 
        {
            m_Instance._UpdateFontsToLanguage(a_Language);
        }
    }

    public void _UpdateFontsToLanguage (I18nLanguage a_Language)
    {
        foreach (UIFontLanguageGroup l_Group in m_FontLanguageGroups)
        {
            bool l_Found = false;
            foreach (UIFontCombination l_Combination in l_Group.m_PossibleCombinations)
            {
                // A match needs both language and locale to be equal, and the first matching entry
                // wins. A group with no match keeps its previous replacement and only logs a
                // warning.
                if (l_Combination.m_Language.m_Language == a_Language.m_Language 
                        && l_Combination.m_Language.m_Locale == a_Language.m_Locale)
                {
                    l_Group.m_BaseFont.replacement = l_Combination.m_LanguageFont;
                    l_Found = true;
                    break;
                }
            }
            
            if (!l_Found)
            {
                Debug.LogWarning("Couldnt find a matching font for the language [" + a_Language + "] to update the font [" + l_Group.m_BaseFont.name + "].", l_Group.m_BaseFont);
            }
        }
    }
}
