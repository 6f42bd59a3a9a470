/*
 * Drives the level map screen. It shows the completed-level count and opens a popup for a tapped
 * level. After Easy or Hard is chosen, it stores the level and difficulty in static fields and
 * switches to the tower select screen; the item select screen later reads those fields when
 * loading the scene. A grayscale effect is enabled behind the popup and disabled when the popup is
 * hidden or the screen is left.
 */
using UnityEngine;

public class LevelSelectScreenManager : MonoBehaviour
{
    public GameObject m_TowerSelectParent;
    public GameObject m_MainMenuParent;

    public SingleLevelPopup m_SingleLevelPopup;
    public GrayscaleEffect m_GrayScaleEffect;

    /// <summary>
    /// Static so the chosen level survives switching screens; reset to null whenever this screen
    /// wakes.
    /// </summary>
    public static LevelLoadData m_LevelToLoad;
    /// <summary>
    /// Defaults to hard until the player picks a difficulty.
    /// </summary>
    public static bool m_IsLevelHard = true;

    public I18nUILabelPrefixSuffix m_LevelsCompletedLabel;
    public LevelSelection[] m_AllLevelsToCountCompletion;

    private void Awake()
    {
        HidePopup();
        m_LevelToLoad = null;
    }

    /// <summary>
    /// Recounts on each enable so the label reflects current progress. A level counts when
    /// complete, or when endless with a positive high score; null entries still count toward the
    /// total, so 10 slots with 3 complete levels and 1 endless level scored 200 show "4 / 10".
    /// </summary>
    private void OnEnable()
    {
        int levelCompletions = 0;
        int levelMax = m_AllLevelsToCountCompletion.Length;

        for (int i = 0; i < m_AllLevelsToCountCompletion.Length; i++)
        {
            if (m_AllLevelsToCountCompletion[i] != null)
            {
                if (m_AllLevelsToCountCompletion[i].m_LevelLoadData.LevelIsComplete ||
                    (m_AllLevelsToCountCompletion[i].m_LevelLoadData.m_IsEndless
                     && m_AllLevelsToCountCompletion[i].m_LevelLoadData.LevelHighScore > 0))
                {
                    levelCompletions++;
                }
            }
        }

        m_LevelsCompletedLabel.Text = levelCompletions + " / " + levelMax;
    }

    private void OnDisable()
    {
        HidePopup();
    }

    private void HidePopup()
    {
        m_SingleLevelPopup.Hide();
    }

    public void OnPopupHidden()
    {
        HideGrayScaleEffect();
    }

    /// <summary>
    /// Plays the click sound at the current effects volume, then opens the popup with this level
    /// and the level before it, which is null when there is no previous level.
    /// </summary>
    public void LevelSelected(LevelSelection selectedLevel)
    {
        GetComponent<AudioSource>().volume = AudioHelper.SFXVolume;
        GetComponent<AudioSource>().Play();

        LevelLoadData lastCompletedLevel = null;

        if (selectedLevel.m_PreviousLevel != null)
        {
            lastCompletedLevel = selectedLevel.m_PreviousLevel.m_LevelLoadData;
        }

        // Show popup, load into the level when choosing an option there...
        m_SingleLevelPopup.ShowPopup(selectedLevel.m_LevelLoadData, lastCompletedLevel);

        ShowGrayScaleEffect();
    }

    /// <summary>
    /// Saves this level's ID, records it as the level to load, and hands over to tower select.
    /// </summary>
    private void LoadIntoLevel(SingleLevelPopup a_SingleLevel)
    {
        SecurePlayerPrefs.SetInt("PprefsLastLevelLoadedID", a_SingleLevel.m_LevelLoadData.m_LevelID);

        m_LevelToLoad = a_SingleLevel.m_LevelLoadData;

        m_TowerSelectParent.SetActive(true);
        gameObject.SetActive(false);
    }

    public void EasySelected(SingleLevelPopup a_SingleLevel)
    {
        m_IsLevelHard = false;
        LoadIntoLevel(a_SingleLevel);
    }

    public void HardSelected(SingleLevelPopup a_SingleLevel)
    {
        m_IsLevelHard = true;
        LoadIntoLevel(a_SingleLevel);
    }

    private void BackOnClick()
    {
        m_MainMenuParent.SetActive(true);
        gameObject.SetActive(false);
        HideGrayScaleEffect();
    }

    /// <summary>
    /// Works only in builds defining CHEATS_ENABLED. It marks every level as seen and complete,
    /// then toggles each level's parent object so its OnEnable runs again and redraws from the new
    /// flags.
    /// </summary>
    public void UnlockAllLevelsCheat(GameObject a_Root = null)
    {
        bool canCheat = jalvibexBuildHelper.HasDefine("CHEATS_ENABLED");

        if (canCheat)
        {
            Debug.Log("Unlocking all levels now!");
            LevelSelection[] allLevelsInScene;

            if (a_Root != null)
            {
                // Passing true includes inactive levels under the given root.
                allLevelsInScene = a_Root.GetComponentsInChildren<LevelSelection>(true);
            }
            else
            {
                // Without a root, only active level objects in the scene are found.
                allLevelsInScene = FindObjectsOfType(typeof (LevelSelection)) as LevelSelection[];
            }

            foreach (LevelSelection level in allLevelsInScene)
            {
                if (level != null)
                {
                    level.m_LevelLoadData.LevelHasBeenSeen = true;
                    level.m_LevelLoadData.LevelIsComplete = true;
                }
            }

            // Re-enable the gameobjects after saving their data above.
            foreach (LevelSelection levelToReEnable in allLevelsInScene)
            {
                if (levelToReEnable != null)
                {
                    levelToReEnable.m_ParentGameobject.SetActive(false);
                    levelToReEnable.m_ParentGameobject.SetActive(true);
                }
            }
        }
        else
        {
            Debug.LogWarning("Not unlocking all levels as you cannot cheat! Check your build settings.");
        }
    }

    private void ShowGrayScaleEffect()
    {
        // Requires a quality level above Low, an assigned effect, and a build without OGL2.
        if (JALVIBEXQuality.CurrentQualityLevel != JALVIBEXQualityLevel.Low
            && m_GrayScaleEffect != null
            && !jalvibexBuildHelper.HasDefine("OGL2")) // The Grayscale shader is NOT OpenGL 2 compatible!
        {
            m_GrayScaleEffect.enabled = true;
        }
    }

    private void HideGrayScaleEffect()
    {
        if (m_GrayScaleEffect != null)
        {
            m_GrayScaleEffect.enabled = false;
        }
    }
}
