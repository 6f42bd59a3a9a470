/*
 * Drives a settings screen that mirrors stored preferences and writes changes straight back. Each
 * time it is enabled it copies the music and effects volumes, the vibration flag, the build mode
 * and the graphics quality level into its sliders, checkboxes and buttons. UI callbacks then write
 * each change back to AudioHelper, HelperFunctions, UInGUI and JALVIBEXQuality.
 * DisableQualityButtons fades and locks quality options above the device's performance tier; it
 * runs in Awake and again after every quality change. Closing the screen calls
 * SetGraphicsChangeCompletedSuccessfully only when the level was lowered, then saves PlayerPrefs.
 * A reset option confirms in a popup, then deletes saved progress and reloads the current level.
 */
using UnityEngine;

public class SettingsScreenManager : MonoBehaviour
{
    /// <summary>
    /// Quality checkboxes show JALVIBEXQuality.CurrentQualityLevel. UpdateSelectedQuality checks at
    /// most one of them, and the image buttons below show that choice as a pressed sprite.
    /// </summary>
    public UICheckbox m_LowQualityCheckbox;
    public UICheckbox m_MediumQualityCheckbox;
    public UICheckbox m_HighQualityCheckbox;
    public UICheckbox m_UltraQualityCheckbox;
    public UIImageButton m_LowQualityImageButton;
    public UIImageButton m_MediumQualityImageButton;
    public UIImageButton m_HighQualityImageButton;
	public UIImageButton m_UltraQualityImageButton;
    /// <summary>
    /// Asked to rebuild its tower list after progress is reset, before the level reloads.
    /// </summary>
    public TowerSelectScreenManager m_TowerSelectScreenManager;

    public UISlider m_MusicSlider;
    public UISlider m_SFXSlider;

    /// <summary>
    /// UpdateButtons keeps active only the button whose mode matches UInGUI.CurrentBuildMode, so
    /// one of the three is visible at a time.
    /// </summary>
    public UIImageButton m_DragNDropButton;
    public UIImageButton m_PointNBuildButton;
    public UIImageButton m_TowerNPositionButton;

    public UICheckbox m_VideoModeCheckbox;
    public UICheckbox m_VibrationCheckbox;

    /// <summary>
    /// Multiplied into the video-recording widgets' colors. For faded quality options it supplies
    /// the RGB, while each widget keeps its own alpha.
    /// </summary>
    public Color m_DisabledColor = Color.grey;

	public UILabel m_VideoRecordingLabel;
    public UISprite m_VideoRecordingCheckboxBackground;

    // Use this for initialization
    void Awake()
    {
		// Runs once at creation, so options above the device's tier are locked before the screen
		// is first shown.
		DisableQualityButtons();

        // Low-performance devices can't use video mode, so the option is dimmed, unchecked and its
        // collider disabled so it ignores taps. Multiplying by grey halves each color channel: a
        // white label becomes (0.5, 0.5, 0.5, 1).
        if(JALVIBEXQuality.IsLowPerformanceDevice())
        {
            m_VideoRecordingLabel.color *= m_DisabledColor;
            m_VideoRecordingCheckboxBackground.color *= m_DisabledColor;
            m_VideoModeCheckbox.isChecked = false;
            m_VideoModeCheckbox.GetComponent<Collider>().enabled = false;
        }
    }

    void OnEnable()
    {
        // Runs on every activation, so the controls are refreshed from the current stored values
        // rather than kept from the last visit.
        m_MusicSlider.sliderValue = AudioHelper.MusicVolume;
        m_SFXSlider.sliderValue = AudioHelper.SFXVolume;
        m_VibrationCheckbox.isChecked = HelperFunctions.VibrationEnabled;

        // UpdateSelectedQuality must run before UpdateQualityOptions, because the latter reads the
        // checkbox states to pick pressed or normal sprites.
        UpdateButtons();
        UpdateSelectedQuality();
        UpdateQualityOptions();
    }

    void UpdateSelectedQuality()
    {
        // Each checkbox is checked only when its level equals the current one. For example, with
        // High current, only m_HighQualityCheckbox ends up checked.
        JALVIBEXQualityLevel currentQualityLevel = JALVIBEXQuality.CurrentQualityLevel;
        m_LowQualityCheckbox.isChecked = (currentQualityLevel == JALVIBEXQualityLevel.Low);
        m_MediumQualityCheckbox.isChecked = (currentQualityLevel == JALVIBEXQualityLevel.Medium);
        m_HighQualityCheckbox.isChecked = (currentQualityLevel == JALVIBEXQualityLevel.High);
        m_UltraQualityCheckbox.isChecked = (currentQualityLevel == JALVIBEXQualityLevel.Ultra);
    }

    /// <summary>
    /// Activating the object triggers OnEnable, which reloads all control values.
    /// </summary>
    public void ShowSettingsScreen()
    {
        Debug.Log("Showing settings screen now!");
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// SetGraphicsChangeCompletedSuccessfully is called only for a lowered level; a raised or
    /// unchanged level skips it. PlayerPrefs are then written to disk and the screen is
    /// deactivated.
    /// </summary>
    public void HideSettingsScreen()
    {
        // The enum values are compared in order, so this relies on Low < Medium < High < Ultra in
        // declaration order. Only a drop in quality is committed here.
        if(JALVIBEXQuality.CurrentQualityLevel < JALVIBEXQuality.PrevQualityLevel)
        {
            Debug.Log("You reduced your quality settings - applying immediately.");
            JALVIBEXQuality.SetGraphicsChangeCompletedSuccessfully();
        }

        PlayerPrefs.Save();
        this.gameObject.SetActive(false);
    }

    void OnOKPressed()
    {
        // ApplySettings runs before HideSettingsScreen, so the lowered-level check there happens
        // after the settings are applied.
        JALVIBEXQuality.ApplySettings(true);
       
        HideSettingsScreen();
    }

    /// <summary>
    /// Quality handlers act only when their box becomes checked. An unchecked event is ignored, so
    /// only the newly checked level is stored.
    /// </summary>
    void OnLowQualityClicked(bool isChecked)
    {
        if(isChecked)
        {
            JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.Low;
            UpdateQualityOptions();
        }
    }

    void OnMediumQualityClicked(bool isChecked)
    {
        if(isChecked)
        {
            JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.Medium;
            UpdateQualityOptions();
        }
    }

    void OnHighQualityClicked(bool isChecked)
    {
        if(isChecked)
        {
            JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.High;
            UpdateQualityOptions();
        }
    }

    void OnExtremeQualityClicked(bool isChecked)
    {
        // Besides selecting Ultra, this shows a warning popup. HidePopup is attached to the OK
        // event so that pressing OK closes it.
        if (isChecked)
        {
            JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.Ultra;
            UpdateQualityOptions();

            PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
            PopupMessageManager.ShowPopup("Extreme graphics setting can be very unstable on some hardware. "
            + "If you experience crashes it is better to use the High setting.", true, true, true, true);
        }
    }

    void UpdateQualityOptions()
	{
        // Skipped on low-tier devices. Elsewhere, the checked level's image button shows its
        // pressed sprite and stops taking input, while the others show normal sprites and stay
        // clickable.
        if(!JALVIBEXQuality.IsLowPerformanceDevice())
        {
            ShowDownImageButton(m_LowQualityImageButton, m_LowQualityCheckbox);
            ShowDownImageButton(m_MediumQualityImageButton, m_MediumQualityCheckbox);
            ShowDownImageButton(m_HighQualityImageButton, m_HighQualityCheckbox);
            ShowDownImageButton(m_UltraQualityImageButton, m_UltraQualityCheckbox);
        }

		// Runs again after the button states change, so the tier limits are applied once more.
		DisableQualityButtons();
	}

    /// <summary>
    /// Example: with High checked, the High button gets pressedSprite and its collider and
    /// component are disabled, so tapping the selected level does nothing. Low, Medium and Ultra
    /// get normalSprite and are enabled.
    /// </summary>
    void ShowDownImageButton(UIImageButton a_ImageButton, UICheckbox a_Checkbox)
    {
        if(a_Checkbox.isChecked)
        {
            a_ImageButton.target.spriteName = a_ImageButton.pressedSprite;
            a_ImageButton.GetComponent<Collider>().enabled = false;
            a_ImageButton.enabled = false;
        }
        else
        {
            a_ImageButton.target.spriteName = a_ImageButton.normalSprite;
            a_ImageButton.GetComponent<Collider>().enabled = true;
            a_ImageButton.enabled = true;
        }
    }

    /// <summary>
    /// Tiers are tested in order and the first match wins. Low tier keeps only Low, standard keeps
    /// Low and Medium, and high keeps all but Ultra. An ultra-high device locks nothing, and a
    /// device in no tier only logs an error. Nothing is ever re-enabled here.
    /// </summary>
    void DisableQualityButtons()
    {
        if(JALVIBEXQuality.IsLowPerformanceDevice())
        {
            m_MediumQualityCheckbox.GetComponent<Collider>().enabled = false;
            m_HighQualityCheckbox.GetComponent<Collider>().enabled = false;
            m_UltraQualityCheckbox.GetComponent<Collider>().enabled = false;

            FadeOutWidgets(m_MediumQualityCheckbox.GetComponentsInChildren<UIWidget>());
            FadeOutWidgets(m_HighQualityCheckbox.GetComponentsInChildren<UIWidget>());
            FadeOutWidgets(m_UltraQualityCheckbox.GetComponentsInChildren<UIWidget>());
        }
        else if(JALVIBEXQuality.IsStandardPerformanceDevice())
        {
            m_HighQualityCheckbox.GetComponent<Collider>().enabled = false;
            m_UltraQualityCheckbox.GetComponent<Collider>().enabled = false;

            FadeOutWidgets(m_HighQualityCheckbox.GetComponentsInChildren<UIWidget>());
            FadeOutWidgets(m_UltraQualityCheckbox.GetComponentsInChildren<UIWidget>());
        }
        else if(JALVIBEXQuality.IsHighPerformanceDevice())
        {
            m_UltraQualityCheckbox.GetComponent<Collider>().enabled = false;

            FadeOutWidgets(m_UltraQualityCheckbox.GetComponentsInChildren<UIWidget>());
        }
        else if(!JALVIBEXQuality.IsUltraHighPerformanceDevice())
        {
            Debug.LogError("Error - this device is not listed in low, standard or high performance - this should be fixed in JALVIBEXQuality script!");
        }
    }

    /// <summary>
    /// Replaces each widget's RGB with the disabled color's RGB but keeps its own alpha, so faded
    /// options keep any transparency. Null arrays and null entries are skipped. Unlike the
    /// multiplication in Awake, repeating this gives the same result.
    /// </summary>
    void FadeOutWidgets(UIWidget[] a_Widgets)
    {
        if(a_Widgets != null)
        {
            for(int i = 0; i < a_Widgets.Length; ++i)
            {
                if(a_Widgets[i] != null)
                {
                    Color color = new Color(m_DisabledColor.r, m_DisabledColor.g, m_DisabledColor.b, a_Widgets[i].color.a);
                    a_Widgets[i].color = color;
                }
            }
        }
    }

    void ResetTutorials()
    {
        TutorialHelper.ResetTutorials();
    }

    /// <summary>
    /// Only registers the Yes and No handlers and shows a confirmation popup. Nothing is deleted
    /// until DoResetAllProgress runs.
    /// </summary>
    void ResetAllProgress()
    {
        PopupMessageManager.YesButtonPressed += DoResetAllProgress;
        PopupMessageManager.NoButtonPressed += CancelResetAllProgress;
        PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("Popup.ConfirmResetProgress"), false, true, true, true);
    }

    void DoResetAllProgress()
    {
       // Hides the popup first, then clears all secure prefs.
       PopupMessageManager.HidePopup();

       Debug.LogWarning("!!! Deleting all player prefs! Game reset!");
       SecurePlayerPrefsiCloud.DeleteAll();

        // Also deletes the per-level keys for level IDs 0 to 99: the base tag plus the score,
        // been-seen and perfect-boost suffixes. That is four keys per level, 400 in all.
        for(int i=0; i<100; ++i)
        {
            string levelIDTag = LevelLoadData.GetSecurePlayerPrefsTagForLevelID(i);
            SecurePlayerPrefsiCloud.DeleteKey(levelIDTag);
            SecurePlayerPrefsiCloud.DeleteKey(levelIDTag + LevelLoadData.PLAYER_PREFS_SCORE_SUFFIX);
            SecurePlayerPrefsiCloud.DeleteKey(levelIDTag + LevelLoadData.PLAYER_PREFS_BEEN_SEEN_SUFFIX);
            SecurePlayerPrefsiCloud.DeleteKey(levelIDTag + LevelLoadData.PLAYER_PREFS_PERFECT_BOOST_SUFFIX);
        }

        // Also do experience
        ExperienceManager.CurrentExperience = 0.0f;

        // The tower list is refreshed from the cleared data before the currently loaded level is
        // reloaded through LoadLevelThroughBlank.
        m_TowerSelectScreenManager.RefreshTowerSelectionList();

        JALVIBEXApplication.LoadLevelThroughBlank(JALVIBEXApplication.loadedLevelName);
    }

    void CancelResetAllProgress()
    {
        PopupMessageManager.HidePopup();
    }

    /// <summary>
    /// Volumes change live on every slider callback, with no clamping here, so the range is
    /// whatever the slider supplies.
    /// </summary>
    void OnMusicSliderChange(float a_MusicVolume)
    {
        AudioHelper.MusicVolume = a_MusicVolume;
    }

    void OnSFXSliderChange(float a_SFXVolume)
    {
        AudioHelper.SFXVolume = a_SFXVolume;
    }

	/// <summary>
	/// Each of these handlers advances to the next build mode rather than its own: DragNDrop goes
	/// to PointNBuild, PointNBuild to TowerNPosition, and TowerNPosition back to DragNDrop.
	/// UpdateButtons then shows the button for the new mode.
	/// </summary>
	void OnDragNDrop()
    {
        UInGUI.CurrentBuildMode = UInGUI._BuildMode.PointNBuild;
		UpdateButtons();
    }

    void OnPointNBuild()
    {
        UInGUI.CurrentBuildMode = UInGUI._BuildMode.TowerNPosition;
		UpdateButtons();
    }

    void OnTowerNPosition()
    {
        UInGUI.CurrentBuildMode = UInGUI._BuildMode.DragNDrop;
		UpdateButtons();
    }

    void UpdateButtons()
    {
        m_DragNDropButton.gameObject.SetActive(UInGUI.CurrentBuildMode == UInGUI._BuildMode.DragNDrop);
        m_PointNBuildButton.gameObject.SetActive(UInGUI.CurrentBuildMode == UInGUI._BuildMode.PointNBuild);
        m_TowerNPositionButton.gameObject.SetActive(UInGUI.CurrentBuildMode == UInGUI._BuildMode.TowerNPosition);
    }

    void OnVideoModeToggled(bool isChecked)
    {
        // On low-performance devices any attempt to check video mode is undone at once, matching
        // the lock set in Awake.
        if (JALVIBEXQuality.IsLowPerformanceDevice())
        {
            m_VideoModeCheckbox.isChecked = false;
            return;
        }
    }



    void OnVibrationToggled(bool isChecked)
    {
        HelperFunctions.VibrationEnabled = isChecked;
    }

    void HelpClicked()
    {
        HelperFunctions.OnHelpClicked();
    }
}
