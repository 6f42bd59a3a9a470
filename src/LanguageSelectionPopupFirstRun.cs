/*
 * Shows the language popup only until a language has been picked once. The choice is remembered
 * under a stored key, so later scene loads skip the popup and destroy its object. Listeners of
 * OnLanguagePopupDismissed are notified when the player picks a language.
 */
using System;
using UnityEngine;

public class LanguageSelectionPopupFirstRun : MonoBehaviour
{
    public static event Action OnLanguagePopupDismissed;
    private const string POPUP_SHOWN_BEFORE_PLAYER_PREFS_KEY = "LanguageFirstRunSelected";

    public GameObject m_LanguagePopupRoot;

    /// <summary>
    /// Invokes the event only when it has subscribers.
    /// </summary>
    private static void OnLanguagePopupDismissedEvent()
    {
        if (OnLanguagePopupDismissed != null)
        {
            OnLanguagePopupDismissed();
        }
    }

    private void Awake()
    {
        if (!ShouldShowLanguagePopup())
        {
            m_LanguagePopupRoot.SetActive(false);
            Destroy(gameObject);
        }
        else
        {
            m_LanguagePopupRoot.SetActive(true);
        }
    }

    public void LanguageSelected()
    {
        // First player save that the LanguagePopups have been displayed,
        // this is to avoid the player from seeing it in every scene load.
        SecurePlayerPrefsiCloud.SetString(POPUP_SHOWN_BEFORE_PLAYER_PREFS_KEY, "JALVIBEX");

        m_LanguagePopupRoot.SetActive(false);
        OnLanguagePopupDismissedEvent();
        // Destroy takes effect after the current frame's update, so the save below still runs.
        Destroy(gameObject);

        PlayerPrefs.Save();
    }

    public static bool ShouldShowLanguagePopup()
    {
        // Any non-empty stored value counts as already shown.
        return string.IsNullOrEmpty(SecurePlayerPrefsiCloud.GetString(POPUP_SHOWN_BEFORE_PLAYER_PREFS_KEY, string.Empty, false));
    }
}
