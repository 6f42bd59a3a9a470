/*
 * Exposes static methods that any code can call to drive one persistent loading-screen object:
 * each method raises a private static event, and the instance subscribes its handlers to those
 * events in Awake and removes them in OnDestroy. ShowStandardLoadingScreen registers optional
 * callbacks, sets the current stage and hands back an integer ticket; each ticket must be returned
 * through NotifyLoadingComplete. When no tickets remain, the stage callbacks fire, and after the
 * LoadingGameSetup stage the full-completion callbacks fire and the screen hides.
 * ForciblyHideLoadingScreen skips the ticket count and runs the same completion and hide sequence
 * at once.
 */
using UnityEngine;

/// <summary>
/// Provides an interface for coordinating asset loaded during a loading screen.
/// 
/// Any loading screen activity can be triggered by calling the
/// desired static method. For example:
/// LoadingScreen.ShowGenericLoadingScreen();
/// 
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// Count is not a real stage; m_CurrentDatabaseUpdateLoadingStage holds Count to mean that no
    /// database update is in progress.
    /// </summary>
    public enum DatabaseUpdateLoadingStage
    {
        CheckingForUpdates = 0,
        DownloadingFiles = 1,
        Count = 2,
    }

    /// <summary>
    /// Count sets how many progress bands the bar is split into, so adding a stage before it
    /// changes every band's size.
    /// </summary>
    public enum LoadingStage
    {
        LoadingResources = 0,
        LoadingGameSetup = 1,
        Count = 2,
    }

    #region Right after load events.
    public static event System.Action LoadingScreenShown;
    public static event System.Action LoadingScreenHidden;
	
	/// <summary>
	/// These events are private, so only this class can subscribe; the public static methods below
	/// raise them.
	/// </summary>
	private static event System.Action<DatabaseUpdateLoadingStage> ShowLoadingScreenDatabaseUpdate = null;
	private static event System.Action<LoadingStage> ShowLoadingScreenStandard = null;
    private static event System.Action ShowLoadingScreenGeneric = null;
    private static event System.Action ForceHideLoadingScreen = null;	
	private static event System.Action<string> LoadingScene = null;
    private static event System.Action<string> SettingUpScene = null;
	private static event System.Action<float> SetProgressBarValue = null;

    private static event System.Action<LoadingStage> LoadingStageCompleteCallback = null;
    private static event System.Action LoadingFullyCompleteCallback = null;
    /// <summary>
    /// The ref parameters let each subscriber in the chain add to running sums: two subscribers
    /// each adding 0.5 done of 1.0 total leave 1.0 of 2.0.
    /// </summary>
    public delegate void LoadingProgressDelegate(ref float amountComplete, ref float totalAmount);
    public static event LoadingProgressDelegate LoadingProgress;

    private static event System.Action ShowMiniSpinner = null;
    private static event System.Action HideMiniSpinner = null;
    #endregion


    #region Event Static Methods - these will automatically handle null check
    /// <summary>
    /// Any other value, such as Count, logs a warning and falls back to a generic text.
    /// </summary>
    public static string GetDatabaseUpdateLoadingStageDescription(LoadingScreen.DatabaseUpdateLoadingStage stage)
    {
        switch (stage)
        {
            case LoadingScreen.DatabaseUpdateLoadingStage.CheckingForUpdates:
                return "Checking for Updates...";
            case LoadingScreen.DatabaseUpdateLoadingStage.DownloadingFiles:
                return "Downloading Updates...";
            default:
                Debug.LogWarning("Default case for database update loading stage [" + stage + "]...");
                return "Updating...";
        }
    }

    public static string GetLoadingStageDescription(LoadingScreen.LoadingStage stage)
    {
        switch (stage)
        {
            case LoadingScreen.LoadingStage.LoadingResources:
                return "Loading Resources...";
            case LoadingScreen.LoadingStage.LoadingGameSetup:
                return "Loading Game Setup...";
            default:
                Debug.LogWarning("Default case for loading stage [" + stage + "]...");
                return "Loading...";
        }
    }
    
	public static void ShowDatabaseUpdateLoadingSceen(LoadingScreen.DatabaseUpdateLoadingStage loadingStage)
	{
        ShowLoadingScreenDatabaseUpdateEvent(loadingStage);
    }

    private static int NUM_STAGES { get { return (int)LoadingStage.Count; } }
    /// <summary>
    /// With Count at 2 this is 0.5, so stage 0 fills the band 0 to 0.5 and stage 1 fills 0.5 to
    /// 1.0.
    /// </summary>
    private static float STAGE_STEP_AMOUNT { get { return 1.0f / NUM_STAGES; } }
    private static float m_LastStageFinishedLoadingPoint = 0.0f;
    
    private static float GetCurrentLoadingPercentage(LoadingStage loadingStage, LoadingScreen.DatabaseUpdateLoadingStage databaseLoadingStage, float amountComplete, float totalAmount)
    {
        // Count here means no database update is running, so the staged calculation is used.
        if (databaseLoadingStage == DatabaseUpdateLoadingStage.Count)
        {
            return GetCurrentLoadingPercentage((int)loadingStage, amountComplete, totalAmount);
        }
        // In a database update the raw ratio is used directly; a totalAmount of 0 counts as no
        // progress.
        return totalAmount != 0 ? amountComplete / totalAmount : 0.0f;
    }

    /// <summary>
    /// Maps a stage's own progress ratio into its band of the whole bar. For stage 1 with 3 of 4
    /// done and m_LastStageFinishedLoadingPoint at 0: the band starts at Min(0, 0.5) = 0 and ends
    /// at 1.0, so the result is 0 + 0.75 * 1.0 = 0.75.
    /// </summary>
    private static float GetCurrentLoadingPercentage(int loadingStage, float amountComplete, float totalAmount)
    {
        float singleStagePercentage = 0.0f;
        if (totalAmount != 0)
        {
            singleStagePercentage = amountComplete / totalAmount;
        }

        float effectiveStageMin = Mathf.Min(m_LastStageFinishedLoadingPoint, GetStageMinLoading(loadingStage));
        

        float effectiveStageSize = GetStageTotal(loadingStage) - effectiveStageMin;
        return effectiveStageMin + (singleStagePercentage * effectiveStageSize);
    }

    private static float GetStageMinLoading(LoadingScreen.LoadingStage loadingStage) { return GetStageMinLoading((int)loadingStage); }
    private static float GetStageMinLoading(int loadingStage)
    {
        return (loadingStage * STAGE_STEP_AMOUNT);
    }

    private static float GetStageTotal(LoadingScreen.LoadingStage loadingStage) { return GetStageTotal((int)loadingStage); }
    private static float GetStageTotal(int loadingStage)
    {
        return ((loadingStage + 1) * STAGE_STEP_AMOUNT);
    }

    public static int NUM_FRAMES_TO_WAIT = 3; //From what I have seen, Unity needs 2, so 3 should cover us well
    private int m_NumFramesWaited;
    private bool m_IsActive;
    private bool m_IsShowingMiniSpinner = false;

	private static LoadingScreen.LoadingStage m_CurrentLoadingStage;
	/// <summary>
	/// Starts at Count so that no database update counts as active until one is shown.
	/// </summary>
	private static LoadingScreen.DatabaseUpdateLoadingStage m_CurrentDatabaseUpdateLoadingStage = LoadingScreen.DatabaseUpdateLoadingStage.Count;

    /// <summary>
    /// Callbacks are added with +=, so repeated calls stack them, and each runs once when its stage
    /// ends.
    /// </summary>
    public static int ShowStandardLoadingScreen( LoadingStage loadingStage,
                                                System.Action<LoadingStage> loadingStageCompleteCallback = null,
                                                System.Action loadingFullyCompleteCallback = null)
	{
        // Add Callbacks
        if (loadingStageCompleteCallback != null)
        {
            LoadingStageCompleteCallback += loadingStageCompleteCallback;
        }

        if (loadingFullyCompleteCallback != null)
        {
            LoadingFullyCompleteCallback += loadingFullyCompleteCallback;
        }


        // Set out current loading stage
        ShowLoadingScreenStandardEvent(loadingStage);

        // Find the next available ID
        int nextID = 0;
        // The new ticket is one more than the highest outstanding ticket: with {0, 2} outstanding
        // it is 3, and with none it is 0. IDs can be reused after all are returned.
        foreach (int i in m_RemainingCallbacks)
        {
            nextID = Mathf.Max(nextID, i + 1);
        }
        m_RemainingCallbacks.Add(nextID);

        return nextID;
	}

	// Shows the loading screen
	public static void ShowGenericLoadingScreen()
	{
        ShowLoadingScreenGenericEvent();
	}

    /// <summary>
    /// Outstanding tickets from ShowStandardLoadingScreen; the stage ends only when this list is
    /// empty.
    /// </summary>
    private static System.Collections.Generic.List<int> m_RemainingCallbacks = new System.Collections.Generic.List<int>();

	//	Called from the scene that this instance of the loading screen was sent to when
	//	that scene has completed loading. It is IMPERATIVE that this be called from each scene!!
	public static void NotifyLoadingComplete(int id)
	{
        // An unknown or repeated id only logs an error; if the list is already empty the
        // completion block below still runs again.
        if (!m_RemainingCallbacks.Remove(id))
        {
            Debug.LogError("Notifying loading complete with ID [" + id + "], but this doesnt exist in the callbacks list!");
        }

        // Stage callbacks and progress providers are cleared once every outstanding ticket is
        // returned, before the stage callbacks run, so a next stage that they start keeps its own;
        // the screen hides only after LoadingGameSetup.
        if (m_RemainingCallbacks.Count == 0)
        {
            // The stage is captured before the callbacks run, because a callback may start the
            // next stage and change m_CurrentLoadingStage; the captured value decides whether to
            // hide.
            LoadingScreen.LoadingStage completedStage = m_CurrentLoadingStage;
            System.Action<LoadingStage> stageCompleteCallback = LoadingStageCompleteCallback;
            LoadingStageCompleteCallback = null;
            LoadingProgress = null;
            m_CurrentDatabaseUpdateLoadingStage = DatabaseUpdateLoadingStage.Count;
            if (stageCompleteCallback != null)
            {
                stageCompleteCallback(completedStage);
            }

            // If we are at the end, we need to finish everything up
            if (completedStage == LoadingScreen.LoadingStage.LoadingGameSetup)
            {
                Debug.Log("All loading is complete - hiding the loading screen now!");
                // Full-completion callbacks run before the hide event, and the event is then
                // cleared so each callback fires only once.
                LoadingFullyCompleteCallbackEvent();
                LoadingFullyCompleteCallback = null;
                

                // Hide the loading screen immediately!
                ForceHideLoadingScreenEvent();
            }
        }
	}

    // Hides the loading screen and finishes loading regardless of number of notifications!
    public static void ForciblyHideLoadingScreen()
	{
        ForceHideLoadingScreenEvent();
	}

	public static void NotifyLoadingScene(string sceneName)
	{
		LoadingSceneEvent(sceneName);
	}
	
    public static void NotifySettingUpScene(string sceneName)
    {
        SettingUpSceneEvent(sceneName);
    }

    public static void UpdateProgressBarValue(float a_Value)
    {
        SetProgressBarValueEvent(a_Value);
    }

    public static void DoShowMiniSpinner()
    {
        ShowMiniSpinnerEvent();
    }

    public static void DoHideMiniSpinner()
    {
        HideMiniSpinnerEvent();
    }
    #endregion

    #region Event Invoking
    //  NOTE: The following methods automatically handle invokation checking for null.
    private static void LoadingScreenShownEvent()
    {
        if (LoadingScreenShown != null)
        {
            LoadingScreenShown();
        }
    }

    private static void LoadingScreenHiddenEvent()
    {
        if (LoadingScreenHidden != null)
        {
            LoadingScreenHidden();
        }
    }

    private static void ShowLoadingScreenDatabaseUpdateEvent(LoadingScreen.DatabaseUpdateLoadingStage stage)
    {
        if (ShowLoadingScreenDatabaseUpdate != null)
        {
            ShowLoadingScreenDatabaseUpdate(stage);
        }
    }

    private static void ShowLoadingScreenStandardEvent(LoadingScreen.LoadingStage stage)
    {
        if (ShowLoadingScreenStandard != null)
        {
            ShowLoadingScreenStandard(stage);
        }
    }

    private static void ShowLoadingScreenGenericEvent()
    {
        if (ShowLoadingScreenGeneric != null)
        {
            ShowLoadingScreenGeneric();
        }
    }

    private static void ForceHideLoadingScreenEvent()
    {
        if (ForceHideLoadingScreen != null)
        {
            ForceHideLoadingScreen();
        }
	}

    private static void LoadingSceneEvent(string sceneName)
    {
        if (LoadingScene != null)
        {
            LoadingScene(sceneName);
        }
    }

    private static void SettingUpSceneEvent(string sceneName)
    {
        if (SettingUpScene != null)
        {
            SettingUpScene(sceneName);
        }
    }

	private static void SetProgressBarValueEvent(float a_Value)
	{
		if (SetProgressBarValue != null)
		{
			SetProgressBarValue(a_Value);
		}
	}

    private static void LoadingStageCompleteCallbackEvent(LoadingScreen.LoadingStage stageCompleted)
    {
        if (LoadingStageCompleteCallback != null)
        {
            LoadingStageCompleteCallback(stageCompleted);
        }
    }

    private static void LoadingFullyCompleteCallbackEvent()
    {
        if (LoadingFullyCompleteCallback != null)
        {
            LoadingFullyCompleteCallback();
        }
    }

    private static void LoadingProgressEvent(ref float amountComplete, ref float totalAmount)
    {
        if (LoadingProgress != null)
        {
            LoadingProgress(ref amountComplete, ref totalAmount);
        }
    }

    private static void ShowMiniSpinnerEvent()
    {
        if (ShowMiniSpinner != null)
        {
            ShowMiniSpinner();
        }
    }

    private static void HideMiniSpinnerEvent()
    {
        if (HideMiniSpinner != null)
        {
            HideMiniSpinner();
        }
    }


    #endregion
    
    #region Game Object Callbacks
    public UnityEngine.GameObject m_LoadingScreen;
	public UISlider m_ProgressBar;	
	public UILabel m_LoadingDescriptionText;
    public UnityEngine.GameObject m_Spinner;
    public UnityEngine.GameObject m_SmallSpinner;

    /// <summary>
    /// The object survives scene loads, so the loading screen can stay on screen while scenes
    /// change.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        // All four element references must be assigned in the inspector, or this throws before any
        // handler is subscribed.
        HideAllElements();

        ShowLoadingScreenDatabaseUpdate += OnShowLoadingScreenDatabaseUpdate;
        ShowLoadingScreenStandard += OnShowLoadingScreenStandard;
        ShowLoadingScreenGeneric += OnShowLoadingScreenGeneric;
        ForceHideLoadingScreen += OnForceHideLoadingScreen;
        LoadingScene += OnLoadingScene;
        SettingUpScene += OnSettingUpScene;
        SetProgressBarValue += OnSetProgressBarValue;
        ShowMiniSpinner += OnShowMiniSpinner;
        HideMiniSpinner += OnHideMiniSpinner;
    }

    /// <summary>
    /// The events are static and outlive the instance, so handlers must be removed here or later
    /// raises would call into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        ShowLoadingScreenDatabaseUpdate -= OnShowLoadingScreenDatabaseUpdate;
        ShowLoadingScreenStandard -= OnShowLoadingScreenStandard;
        ShowLoadingScreenGeneric -= OnShowLoadingScreenGeneric;
        ForceHideLoadingScreen -= OnForceHideLoadingScreen;
        LoadingScene -= OnLoadingScene;
        SettingUpScene -= OnSettingUpScene;
        SetProgressBarValue -= OnSetProgressBarValue;
        ShowMiniSpinner -= OnShowMiniSpinner;
        HideMiniSpinner -= OnHideMiniSpinner;
    }

	private void HideAllElements()
	{
        m_LoadingScreen.SetActive(false);
        m_LoadingDescriptionText.gameObject.SetActive(false);
		m_Spinner.SetActive(false);
        m_SmallSpinner.SetActive(false);
	}

	// Get streaming level progress
	void GetStreamingLevelProgress(ref float progressComplete, ref float totalAmount)
	{
        string sceneName = "TODO";

		if(jalvibexBuildHelper.HasSceneInBuild(sceneName))
		{
			progressComplete += JALVIBEXApplication.GetStreamProgressForLevel(sceneName);
			totalAmount += 1.0f;
		}      
	}
	#endregion

    #region Event Handling
    void OnShowLoadingScreenStandard(LoadingScreen.LoadingStage loadingStage)
    {
        // The setup runs only on the first show; later calls while active just switch the current
        // stage, so the screen is not reset mid-load.
        if (!m_IsActive)
        {
            // Activate this object
            m_IsActive = true;

            // Zero amounts
            m_LastStageFinishedLoadingPoint = 0.0f;

           	// Zero frame count
            m_NumFramesWaited = 0;

            // Show Loading Screen
            m_LoadingScreen.SetActive(true);

            // Show Loading Description
            m_LoadingDescriptionText.gameObject.SetActive(true);

            // Show Small Spinner
            ShowMiniSpinnerEvent();

            // Show all
            LoadingScreenShownEvent();
        }

        m_CurrentLoadingStage = loadingStage;
    }

    void OnShowLoadingScreenGeneric()
    {
        // Unlike the standard show, this sets no stage and resets the bar to 0 through the static
        // path, so any bar handler also receives the value.
        if (!m_IsActive)
        {
            // Activate this object
            m_IsActive = true;

            // Zero Progress
            UpdateProgressBarValue(0.0f);
            
            // Show Loading Screen
            m_LoadingScreen.SetActive(true);

            // Show Loading Description
            m_LoadingDescriptionText.text = I18nManager.GetTranslatedString("LoadingScreen.Loading") + "...";
            m_LoadingDescriptionText.gameObject.SetActive(true);

            // Show Small Spinner
            ShowMiniSpinnerEvent();

            // Show all
            LoadingScreenShownEvent();
        }
    }

    void OnShowLoadingScreenDatabaseUpdate(LoadingScreen.DatabaseUpdateLoadingStage loadingStage)
    {
        // Repeated calls while active only update the spinner and the stage.
        if (!m_IsActive)
        {
            //Activate this object
            m_IsActive = true;

            // Zero amounts
            m_LastStageFinishedLoadingPoint = 0.0f;

            // Zero frame count
            m_NumFramesWaited = 0;

            // Show Loading Screen
            m_LoadingScreen.SetActive(true);

            // Show Loading Description
            m_LoadingDescriptionText.gameObject.SetActive(true);

            // Show Small Spinner
            ShowMiniSpinnerEvent();

            // Show all
            LoadingScreenShownEvent();
        }
        
        // Show correct spinner
        if (loadingStage == DatabaseUpdateLoadingStage.CheckingForUpdates)
        {
            m_Spinner.SetActive(true);
        }
        else
        {
            m_Spinner.SetActive(false);
        }
        
        m_CurrentDatabaseUpdateLoadingStage = loadingStage;
    }    
   
    void OnForceHideLoadingScreen()
    {
        // Nothing happens when the screen is not active, so calling it twice is harmless.
        if (m_IsActive)
        {
            // Clear all remaining callbacks
            m_RemainingCallbacks.Clear();

            // Indicate the loading stage has been notified according to our best ability
            LoadingStageCompleteCallbackEvent(m_CurrentLoadingStage);
            LoadingStageCompleteCallback = null;
            LoadingProgress = null;

            // And now everything is completely done 
            LoadingFullyCompleteCallbackEvent();
            LoadingFullyCompleteCallback = null;
            
            // Resetting to Count marks that no database update is in progress for the next show.
            m_CurrentDatabaseUpdateLoadingStage = DatabaseUpdateLoadingStage.Count;
            
            // Hide all
            m_IsActive = false;
            m_LoadingScreen.SetActive(false);
            m_LoadingDescriptionText.gameObject.SetActive(false);
            m_Spinner.SetActive(false);
            HideMiniSpinnerEvent();
            LoadingScreenHiddenEvent();
        }
    }

	void OnLoadingScene(string sceneName)
	{
		// Keeps the bar untouched and only swaps the description text, built from a translated
		// prefix and the scene's display name.
		m_LoadingDescriptionText.text = I18nManager.GetTranslatedString("LoadingScreen.Loading") + " " + HelperFunctions.GetNiceSceneName(sceneName) + "...";
	}

    void OnSettingUpScene(string sceneName)
    {
        m_LoadingDescriptionText.text = I18nManager.GetTranslatedString("LoadingScreen.SettingUp") + " " + HelperFunctions.GetNiceSceneName(sceneName) + "...";
    }

	void OnSetProgressBarValue(float a_Value)
	{
		m_ProgressBar.sliderValue = a_Value;
	}

    /// <summary>
    /// Only the flag is tracked here, and a repeated show or hide returns early, so pairs do not
    /// need to balance.
    /// </summary>
    void OnShowMiniSpinner()
    {
        if (m_IsShowingMiniSpinner)
        {
            return;
        }

        m_IsShowingMiniSpinner = true;
    }

    void OnHideMiniSpinner()
    {
        if (!m_IsShowingMiniSpinner)
        {
            return;
        }

        m_IsShowingMiniSpinner = false;
    }
    #endregion
}
