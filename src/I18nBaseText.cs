/*
 * Base for localised text components: it hooks a text object into I18nManager and leaves the text
 * handling itself to overridable methods. Unity calls Awake, OnEnable and Start in that order. So
 * the local position is recorded and the reload subscription made before the selected language's
 * strings are loaded and InitialiseI18nText runs, and UpdateText follows once at Start. The
 * subscription lasts until destruction, so disabled instances still receive ReloadStrings.
 */
using UnityEngine;

public class I18nBaseText : MonoBehaviour
{
    protected Vector3 m_OriginalPosition;
    
    //////////////////////////////////////////////////////////////////////////////

    protected I18nLanguage SelectedLanguage
    {
        get { return I18nManager.StaticLanguage; }
    }

    //////////////////////////////////////////////////////////////////////////////

    public void ResetOriginalPosition ()
    {
        // This is public so callers can capture the position again after moving the text; Awake
        // records it only once.
        m_OriginalPosition = transform.localPosition;
    }
    
    private void Awake ()
    {
        I18nManager.ReloadStrings += ReloadStringNewLanguage;
        ResetOriginalPosition();
    }
    
    private void OnDestroy ()
    {
        I18nManager.ReloadStrings -= ReloadStringNewLanguage;
    }
    
    private void OnEnable()
    {
        // This runs on every enable, not only the first, so the loader is called again each time
        // the text is re-enabled.
        I18nManager.LoadKeysAndTagsForLanguage(SelectedLanguage, false, false);
        InitialiseI18nText();
    }

    ////////////

    protected virtual void InitialiseI18nText ()
    {
    }

    private void Start()
    {
        UpdateText();
    }

    protected virtual void ReloadStringNewLanguage ()
    {
    }

    //////////////////////////////////////////////////////////////////////////////

    public virtual void UpdateText ()
    {
    }
    
    public virtual void UpdateTextPosition ()
    {
    }

    //////////////////////////////////////////////////////////////////////////////

    public virtual void SetText (string text)
    {
    }

    public virtual void SetCharacterSize (float characterSize)
    {
    }

    public virtual void SetCharacterSpacing (float characterSpacing)
    {
    }

    public virtual void SetLineSpacing (float lineSpacing)
    {
    }

    //////////////////////////////////////////////////////////////////////////////

    public virtual string GetText ()
    {
        return null;
    }

    public virtual float GetCharacterSize ()
    {
        // The base getters return -1, and GetText returns null, until a subclass overrides them
        // with real values.
        return -1.0f;
    }

    public virtual float GetCharacterSpacing ()
    {
        return -1.0f;
    }

    public virtual float GetLineSpacing ()
    {
        return -1.0f;
    }

    //////////////////////////////////////////////////////////////////////////////
    
    public virtual void UpdateTextMesh ()
    {
    }
}
