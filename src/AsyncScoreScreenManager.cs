/*
 * Runs the end-of-defense score screen for the async mode and its optional social sharing.
 * ShowScoreScreen shows the root and either the victory or the failure panel.
 * InitialiseScoreScreen then fills the labels and caches m_TotalScore, which the two coroutines
 * started next use to count the total up and fade the buttons in. ContinueOnClick writes the
 * defended zone's gold, wall resources, lives, towers and score into the shared async game data
 * and leaves the level. Sharing to Facebook or Twitter takes a screenshot through
 * m_ScreenshotTaker and runs as a chain of event callbacks, each service guarded by its own
 * uploading flag that every result handler clears.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class AsyncScoreScreenManager : MonoBehaviour
{
	public GameObject m_Root;
	public UITweener[] m_TweenTargets;
	public bool m_PlayTweensDebug;
	public GameObject m_VictoryParent;
	public GameObject m_FailureParent;
	
	public I18nUILabelPrefixSuffix m_EnemiesKilledText;
	public I18nUILabelPrefixSuffix m_TowersBuildText;
	public I18nUILabelPrefixSuffix m_LivesRemainingText;
	public I18nUILabelPrefixSuffix m_GoldRemainingText;
	public I18nUILabelPrefixSuffix m_TowersUpgradedText;
	public I18nUILabelPrefixSuffix m_RoundMultiplierText;
	public I18nUILabelPrefixSuffix m_TotalScoreLabel;
	public UIWidget[] m_ButtonWidgets;
	public GameObject m_ContinueButtonParent;
	public ScreenshotTaker m_ScreenshotTaker;
	
	public GameObject m_VideoParent;
	public UITexture m_VideoScreenshotImage;
	
	public GameObject m_FacebookButtonParent;
	public GameObject m_FacebookLoadingParent;
	public GameObject m_FacebookCompleteParent;

	public GameObject m_TwitterButtonParent;
	public GameObject m_TwitterLoadingParent;
	public GameObject m_TwitterCompleteParent;
	
	public GameObject m_ScoreParent;
	public GameObject m_SocialParent;
	/// <summary>
	/// Local Y that Start gives m_ScoreParent when it hides the social panel.
	/// </summary>
	public float m_ScoreParentYOffset = -45f;
	/// <summary>
	/// Set by InitialiseScoreScreen before ScoreScreenTweensFinished reads it as the target the
	/// total label counts up to.
	/// </summary>
	private int m_TotalScore;
	
	/// <summary>
	/// True from the start of a Facebook share until the upload callback or a failure handler
	/// clears it; while true, ShareOnFacebook ignores further presses.
	/// </summary>
	private bool m_FacebookIsUploading;
	/// <summary>
	/// Twitter counterpart of m_FacebookIsUploading, set in ShareOnTwitter and cleared by the
	/// login-failure and post result handlers.
	/// </summary>
	private bool m_TwitterIsUploading;
	
	
	
	/// <summary>
	/// Puts the screen in its hidden starting state: the root and continue button stay off until
	/// ShowScoreScreen and ShowScoreScreenButtons turn them on, and each social service shows only
	/// its share button.
	/// </summary>
	private void Awake()
	{
		m_ContinueButtonParent.SetActive(false);
		m_Root.SetActive(false);
		
		m_FacebookButtonParent.SetActive(true);
		m_FacebookLoadingParent.SetActive(false);
		m_FacebookCompleteParent.SetActive(false);
		
		m_TwitterButtonParent.SetActive(true);
		m_TwitterLoadingParent.SetActive(false);
		m_TwitterCompleteParent.SetActive(false);
	}
	
	private void Start()
	{		
		// On low quality or with the NO_SOCIAL define, the social panel is hidden and the score
		// block is moved; only its local Y changes, while X and Z keep their scene values.
		if ((JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low) || jalvibexBuildHelper.HasDefine("NO_SOCIAL"))
		{
			//low - no prefab loaded - don't show the social bit
			m_SocialParent.SetActive(false);
			Vector3 scorePos = m_ScoreParent.transform.localPosition;
			scorePos.y = m_ScoreParentYOffset;
			m_ScoreParent.transform.localPosition = scorePos;
		}
	}
	
	/// <summary>
	/// Detaches every Facebook and Twitter handler this screen may have added; removing a handler
	/// that is not subscribed does nothing in C#, so this holds whichever share paths ran.
	/// </summary>
	private void OnDestroy()
	{
		TwitterManager.loginSucceededEvent -= TwitterLoginSucceededAndroid;
		TwitterManager.loginFailedEvent -= TwitterLoginFailed;
		TwitterManager.requestDidFinishEvent -= TwitterPostSucceededAndroid;
		TwitterManager.requestDidFailEvent -= TwitterPostFailed;
		
		FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
        FacebookManager.loginFailedEvent -= FacebookLoginFailed;
        FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
		FacebookManager.reauthorizationFailedEvent -= ReautheriseFailed;
	}
	
	/// <summary>
	/// Clamps to 0..1 first, so the fade coroutine can pass raw progress; null entries in
	/// m_ButtonWidgets are skipped.
	/// </summary>
	private void SetButtonAlpha(float a_Alpha)
	{
		a_Alpha = Mathf.Clamp01(a_Alpha);
		foreach(UIWidget widget in m_ButtonWidgets)
		{
			if (widget != null)
			{
				widget.alpha = a_Alpha;
			}
		}
	}
	
	/// <summary>
	/// Commits the finished defense to the live zone data and leaves the level. Resource 0 is
	/// stored as the zone's gold and resource 1 as its wall resources.
	/// </summary>
	private void ContinueOnClick()
	{
		Debug.Log("Score screen Async continue pressed!");
		
		int tGold = ResourceManager.GetResourceVal(); 
		int tWall = ResourceManager.GetResourceVal(1);
		AsyncZoneData tZoneData = GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(GameLevelAsyncManager.m_AsyncGameData.m_CurrentZoneBeingPlayed);
		
		//Save the current resource state into the live async game state.. 
		tZoneData.m_NumGold = tGold;
		tZoneData.m_NumWallResources = tWall;
		
		
		//Score time! 
		
		int tResources = StatTracker.m_Instance.GetResourcesGained(0);
		int tEnemiesKilled = StatTracker.m_Instance.m_UnitsKilled.Count;
		int towersBuilt = StatTracker.m_Instance.m_TowersBuilt.Count;
		int towerUpgrades = StatTracker.m_Instance.m_NumTowerUpgrades;
		int playerLifeRemaining = GameControl.GetPlayerLife();
		
		int currWave = tZoneData.m_CurrentSpawnWave;
		// The score takes the zero-based wave index and the same arguments, in the same order,
		// that InitialiseScoreScreen uses; each press appends one entry to
		// m_AllScoresForDefending.
		int score = GameLevelAsyncManager.GetScoreForZoneDefense(currWave, tResources, tEnemiesKilled, towersBuilt, towerUpgrades, playerLifeRemaining, tGold);
		
		AsyncPlayerData tPlayerData = GameLevelAsyncManager.m_AsyncGameData.GetPlayerData(GameLevelAsyncManager.m_AsyncGameData.m_CurrentPlayerIndex);
		GameLevelAsyncManager.m_AsyncGameData.m_AllScoresForDefending.Add(score);
		
		// Lives remaining are stored as the zone's sheep count.
		tZoneData.m_NumSheep = playerLifeRemaining;
		
		//Also store some things for the replay, but also for when the zone is attacked to display our defence..
		BuildManager.PopulateAsyncTowerDataFromCurrentLayout( tZoneData );
		// Counts occupied slots after the layout has been written into the zone: an entry counts
		// as a tower when its decoded type is anything other than SiegecraftTowerType.COUNT.
		int numTowers = 0;
		
		if( tZoneData != null && tZoneData.m_ZoneTowerData != null )
		{
			for( int t = 0; t < tZoneData.m_ZoneTowerData.Length; ++t )
			{
				TowerTypeAndLevel towerRef = AsyncGameData.GetTowerTypeAndLevelFromInteger( tZoneData.m_ZoneTowerData[ t ] );
				if( towerRef.m_SiegecraftTowerType != SiegecraftTowerType.COUNT )
				{
					++numTowers;
				}
			}
		}
		
		// The tower count is stored as a byte.
		tZoneData.m_NumTowers = (byte) numTowers ;
		tZoneData.m_HasBeenDefended = true;
		
			
		// Hotseat games go back to the hotseat game; otherwise the async game is loaded, passing
		// whether the tutorial is showing.
		if( GameLevelAsyncManager.m_AsyncGameData.m_GameIsHotseat == true )
		{
			GameLevelAsyncManager.ReturnToHotseatAsyncGame();
		}
		else
		{
			GameLevelAsyncManager.LoadIntoAsyncGame( TutorialManager.m_IsShowingTutorial );
		}
	}
	
	
	/// <summary>
	/// Fills in the labels, then starts the count-up and the button fade at once; the order matters
	/// because the count-up reads m_TotalScore, which InitialiseScoreScreen sets.
	/// </summary>
	public void PlayScoreScreenTweens()
	{
		InitialiseScoreScreen();
		ScoreScreenTweensFinished();
	}
	
	/// <summary>
	/// Each line shows a count and its points: kills x3, towers built x10, lives x5, gold x3,
	/// upgrades x5. For example, 12 kills show "12 = " followed by the formatted 36.
	/// </summary>
	private void InitialiseScoreScreen()
	{
		AsyncZoneData tDefendingZoneData = GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(GameLevelAsyncManager.m_AsyncGameData.m_CurrentZoneBeingPlayed);

		int enemiesKilled = StatTracker.m_Instance.m_UnitsKilled.Count;
		float enemiesKilledScore = enemiesKilled * 3f;
		
		int towersBuilt = StatTracker.m_Instance.m_TowersBuilt.Count;
		float towersBuiltScore = towersBuilt * 10f;
		
		int playerLifeRemaining = GameControl.GetPlayerLife();
		float playerLifeRemainingScore = playerLifeRemaining * 5f;
		
		int goldRemaining = ResourceManager.GetResourceVal();
		float goldRemainingScore = goldRemaining * 3f;
		
		int towerUpgrades = StatTracker.m_Instance.m_NumTowerUpgrades;
		float towerUpgradesScore = towerUpgrades * 5f;
		
		
		int currWave = tDefendingZoneData.m_CurrentSpawnWave + 1;//because the wave is zero-based in code, but show to the player one-based...
		// The multiplier is the reciprocal of the one-based wave: zero-based wave 2 gives currWave
		// 3, shown as 0.33 with N2 formatting.
		float roundMultiplier = 1f / currWave;
		
		m_EnemiesKilledText.Text = enemiesKilled + " = " + HelperFunctions.FormatScore((long)enemiesKilledScore);
		m_TowersBuildText.Text = towersBuilt + " = " + HelperFunctions.FormatScore((long)towersBuiltScore);
		m_LivesRemainingText.Text = playerLifeRemaining + " = " + HelperFunctions.FormatScore((long)playerLifeRemainingScore);
		m_GoldRemainingText.Text = goldRemaining + " = " + HelperFunctions.FormatScore((long)goldRemainingScore);
		m_TowersUpgradedText.Text = towerUpgrades + " = " + HelperFunctions.FormatScore((long)towerUpgradesScore);
		m_RoundMultiplierText.Text = roundMultiplier.ToString("N2");
		// The total and the buttons start at zero so the count-up and the fade begin from nothing.
		m_TotalScoreLabel.IntValue = 0;
		
		SetButtonAlpha(0f);
		
		m_VideoParent.SetActive(false);
		
		int tGold = ResourceManager.GetResourceVal(); 
		int tResources = StatTracker.m_Instance.GetResourcesGained(0);
		int tEnemiesKilled = StatTracker.m_Instance.m_UnitsKilled.Count;
		int tTowersBuilt = StatTracker.m_Instance.m_TowersBuilt.Count;
		int tTowerUpgrades = StatTracker.m_Instance.m_NumTowerUpgrades;
		int tPlayerLifeRemaining = GameControl.GetPlayerLife();
		// The total is computed by GetScoreForZoneDefense from the zero-based wave, not by summing
		// the per-line points shown above.
		m_TotalScore = GameLevelAsyncManager.GetScoreForZoneDefense(tDefendingZoneData.m_CurrentSpawnWave, tResources, tEnemiesKilled, tTowersBuilt, tTowerUpgrades, tPlayerLifeRemaining, tGold);
	}
	
	private void ThumbnailAvailable()
	{
	}
	
	private void SetThumbnailTexture(Texture2D a_Thumbnail)
	{
		m_VideoScreenshotImage.mainTexture = a_Thumbnail;
	}
	
	/// <summary>
	/// Both coroutines start in the same frame and run side by side: a 3 second count-up of the
	/// total and a 1 second button fade.
	/// </summary>
	private void ScoreScreenTweensFinished()
	{
		StartCoroutine(ShowScoreUpdateOverTime(m_TotalScore, 3f));
		StartCoroutine(ShowScoreScreenButtons());
	}
	
	/// <summary>
	/// Enables the continue button first, then raises alpha in step with elapsed f_realDeltaTime.
	/// The last loop step is still below 1, so alpha is set to exactly 1 after the loop.
	/// </summary>
	private IEnumerator ShowScoreScreenButtons()
	{
		float tTotalDuration = 1f;
		float tTimeElapsed = 0f;
		float tPercentComplete = 0f;
		m_ContinueButtonParent.SetActive(true);
		
		while(tTimeElapsed < tTotalDuration)
		{
			tPercentComplete = tTimeElapsed / tTotalDuration;
			SetButtonAlpha(tPercentComplete);
			tTimeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			yield return null;
		}
		
		SetButtonAlpha(1f);
		yield break;
	}
	
	/// <summary>
	/// Entry point: shows the root, turns on exactly one of the victory and failure panels
	/// according to a_GameWon, then runs the score sequence.
	/// </summary>
	public void ShowScoreScreen(bool a_GameWon)
	{
		m_Root.SetActive(true);
		
		
		if(a_GameWon == true)
		{
			m_VictoryParent.SetActive(true);
			m_FailureParent.SetActive(false);
		}
		else
		{
			m_FailureParent.SetActive(true);
			m_VictoryParent.SetActive(false);
		}
		
		PlayScoreScreenTweens();
	}
	
	#region Score Screen Methods
	
	/// <summary>
	/// Counts the label linearly from 0 to a_Score, rounding each frame: with a_Score 900 and
	/// a_Duration 3, it shows 450 at 1.5 seconds. The exact score is written after the loop, which
	/// also covers a duration of 0 or less, where the loop never runs.
	/// </summary>
	private IEnumerator ShowScoreUpdateOverTime(float a_Score, float a_Duration)
	{
		float tTimeElapsed = 0f;
        float tPercentComplete = 0f;
        while(tTimeElapsed < a_Duration)
        {
			tPercentComplete = tTimeElapsed / a_Duration;
			int tCurrentScore = Mathf.RoundToInt(Mathf.Lerp(0f, a_Score, tPercentComplete));
			m_TotalScoreLabel.IntValue = tCurrentScore;
			
			tTimeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			yield return null;
		}
        
		m_TotalScoreLabel.IntValue = (int)a_Score;
	}
	
	/// <summary>
	/// Starts the Facebook chain from the current session. With publish permission it shares at
	/// once; logged in without that permission it requests it; otherwise it logs in first, and
	/// FacebookLoggedIn then requests permission. Presses during a running share only log a
	/// message.
	/// </summary>
	private void ShareOnFacebook()
	{
		if(m_FacebookIsUploading == false)
		{
			m_FacebookIsUploading = true;
			if(m_FacebookLoadingParent != null)
			{
				m_FacebookLoadingParent.SetActive(true);
			}
			// Removed first, so a retry after a failed login does not subscribe them twice, and every
			// path below hears its answer. They stay subscribed until OnDestroy.
			FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
			FacebookManager.loginFailedEvent -= FacebookLoginFailed;
			FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
			FacebookManager.reauthorizationFailedEvent -= ReautheriseFailed;
			FacebookManager.sessionOpenedEvent += FacebookLoggedIn;
			FacebookManager.loginFailedEvent += FacebookLoginFailed;
			FacebookManager.reauthorizationSucceededEvent += ReauthoriseSucceeded;
			FacebookManager.reauthorizationFailedEvent += ReautheriseFailed;
			if(FacebookHelper.IsLoggedIn() == true)
			{
				if(FacebookHelper.HasPermission(FacebookHelper.PERMISSION_PUBLISH_STREAM) == true)
				{
					Debug.Log("OK to share - sharing now...");
					StartCoroutine(DoShareOnFacebook());
				}
				else
				{
					Debug.Log("Logged in but no share permissions - getting them now...");
					DoReauthoriseForPublish();
				}
			}
			else
			{
				Debug.Log("Not logged in - loggin in to fb now...");
				FacebookHelper.LoginWithEmailPermissions();
			}
		}
		else
		{
			Debug.Log("Cant share on facebook now - you are already in the middle of sharing on facebook...");
		}
	}
	
	/// <summary>
	/// Ends a share attempt that failed at login: clears the flag so the button works again and
	/// hides the loading object.
	/// </summary>
	private void FacebookLoginFailed(P31Error a_Error)
	{
		Debug.Log("Facebook login failed with error [" + a_Error.message + "].");
		m_FacebookIsUploading = false;
		m_FacebookLoadingParent.SetActive(false);
	}
	
	/// <summary>
	/// After a login the chain moves on to the publish-permission request, which
	/// ReauthoriseSucceeded or ReautheriseFailed then answers.
	/// </summary>
	private void FacebookLoggedIn()
	{
		Debug.Log("Logged in to facebook! Now need to request publish permissions...");
		DoReauthoriseForPublish();
	}
	
	private void DoReauthoriseForPublish()
	{
		Debug.Log("Authorising for publish now!");
		FacebookHelper.ReauthoriseWithStandardPublishPermissions(FacebookSessionDefaultAudience.Everyone);
	}
	
	/// <summary>
	/// Shared failure exit for the Facebook chain; DoShareOnFacebook also calls it when the capture
	/// returns no bytes.
	/// </summary>
	private void ReautheriseFailed(P31Error a_Error)
	{
		Debug.Log("Reauthorise failed with error [" + a_Error.message + "].");
		m_FacebookIsUploading = false;
		if(m_FacebookLoadingParent != null)
		{
			m_FacebookLoadingParent.SetActive(false);
		}
	}
	
	private void ReauthoriseSucceeded()
	{
		Debug.Log("Got publish permissions OK! Sharing now...");
		StartCoroutine(DoShareOnFacebook());
	}
	
	/// <summary>
	/// Turns on the screenshot camera and logo and waits two frames before capturing, so a rendered
	/// frame includes them. Both are turned off right after capture, whether or not it returned
	/// data; the upload's answer goes to FacebookImageUploadComplete.
	/// </summary>
	private IEnumerator DoShareOnFacebook()
	{
		string tRandomAdjective = "awesome";
		
		m_ScreenshotTaker.EnableCamera();
		m_ScreenshotTaker.EnableSCTDLogo();
		yield return null;
		yield return null;
		byte[] tImageData = m_ScreenshotTaker.SaveScreenshot();
		m_ScreenshotTaker.DisableCamera();
		m_ScreenshotTaker.DisableSCTDLogo();
		if(tImageData != null)
		{
			Debug.Log("Uploading image to facebook... # bytes = [" + tImageData.Length + "].");
			Prime31.Facebook.instance.postImage(tImageData, "Check out my " + tRandomAdjective + " defense in #SiegecraftTD Multiplayer!", FacebookImageUploadComplete);
		}
		else
		{
			Debug.LogWarning("Image data is null - cant upload to facebook!");
			
			ReautheriseFailed(new P31Error());
		}
	}
	
	/// <summary>
	/// Upload callback: clears the flag, swaps the share button and loading object for the complete
	/// object, logs the response and records the share.
	/// </summary>
	private void FacebookImageUploadComplete(string a_String, object a_Object)
	{
		m_FacebookIsUploading = false;
		
		if(m_FacebookButtonParent != null)
		{
			m_FacebookButtonParent.SetActive(false);
		}
		if(m_FacebookLoadingParent != null)
		{
			m_FacebookLoadingParent.SetActive(false);
		}
		if(m_FacebookCompleteParent != null)
		{
			m_FacebookCompleteParent.SetActive(true);
		}
		
		string tStringToPrint = "Response for uploading picture! Data: String = [" + a_String + "], Object = [" + a_Object + "].";
		Debug.Log(tStringToPrint);
		
		HelperFunctions.SharedContentOnSocialMedia();
	}
	
	
	//Twitter
	private static bool TwitterIsLoggedIn()
	{
		return TwitterAndroid.isLoggedIn();
	}
	
	/// <summary>
	/// Like the Facebook path but with one login step. When already logged in it posts at once;
	/// otherwise it subscribes to the login events and shows the login dialog.
	/// </summary>
	private void ShareOnTwitter()
	{
		if(m_TwitterIsUploading==false)
        {
			SocialScreenManager.InitialiseTwitter();
			m_TwitterIsUploading = true;
			m_TwitterLoadingParent.SetActive(true);
			
			if(TwitterIsLoggedIn() == true)
			{
				StartCoroutine(DoPostOnTwitter());
			}
			else
			{
				TwitterManager.loginSucceededEvent += TwitterLoginSucceededAndroid;
				TwitterManager.loginFailedEvent += TwitterLoginFailed;
				TwitterAndroid.showLoginDialog( false );
			}
		}
        else
        {
            Debug.LogWarning("Cant share on twitter now - you are in the middle of sharing on twitter");
        }
	}
	
	/// <summary>
	/// Both login handlers remove themselves before posting, so a later login does not start a
	/// second post and a retry does not stack subscriptions.
	/// </summary>
	private void TwitterLoginSucceededAndroid(string a_String)
    {
        Debug.Log("Twitter login succeded - android! String is [" + a_String + "]. Posting now...");
		TwitterManager.loginSucceededEvent -= TwitterLoginSucceededAndroid;
		TwitterManager.loginFailedEvent -= TwitterLoginFailed;
		StartCoroutine(DoPostOnTwitter());
    }
	
    private void TwitterLoginFailed(string a_Error)
    {
        Debug.Log("Twitter login FAILED with error [" + a_Error + "]!");
		TwitterManager.loginSucceededEvent -= TwitterLoginSucceededAndroid;
		TwitterManager.loginFailedEvent -= TwitterLoginFailed;
		
		m_TwitterIsUploading = false;
		if(m_TwitterLoadingParent != null)
		{
			m_TwitterLoadingParent.SetActive(false);
		}
    }
	
	/// <summary>
	/// Captures the screenshot the same way as DoShareOnFacebook. It subscribes to the request
	/// result events just before posting, and both result handlers remove them again; a null
	/// capture goes straight to TwitterPostFailed.
	/// </summary>
	IEnumerator DoPostOnTwitter()
	{
		System.DateTime tDate = System.DateTime.Now;
		// Slashes in the date are replaced because they would act as path separators in the file
		// name.
		string tShortDate = tDate.ToShortDateString() + "_" + tDate.ToLongTimeString();
		tShortDate = tShortDate.Replace("/", "-");
		string path = Application.persistentDataPath + "/Screenshot" + tShortDate + ".png";
		
		m_ScreenshotTaker.EnableCamera();
		m_ScreenshotTaker.EnableSCTDLogo();
		yield return null;
		yield return null;
		byte[] tImageData = m_ScreenshotTaker.SaveScreenshot();
		m_ScreenshotTaker.DisableCamera();
		m_ScreenshotTaker.DisableSCTDLogo();
		
		if(tImageData != null)
		{
			string tRandomAdjective = "awesome";
			string tTwitterPostString = "Check out my " + tRandomAdjective + " defense in #SiegecraftTD Multiplayer!";
			TwitterManager.requestDidFinishEvent += TwitterPostSucceededAndroid;
			TwitterManager.requestDidFailEvent += TwitterPostFailed;
			TwitterAndroid.postStatusUpdate(tTwitterPostString, tImageData);
		}
		else
		{
			Debug.LogWarning("Image data is null - cant upload to twitter!");
			TwitterPostFailed("ImageDataIsNull");
		}
	}
	
	/// <summary>
	/// This is the handler that is subscribed and unsubscribed; it forwards to
	/// TwitterPostSucceeded.
	/// </summary>
	void TwitterPostSucceededAndroid(object o)
	{
		TwitterPostSucceeded(o);
    }
	
    void TwitterPostSucceeded(object o)
    {
        TwitterManager.requestDidFinishEvent -= TwitterPostSucceededAndroid;
		TwitterManager.requestDidFailEvent -= TwitterPostFailed;
		m_TwitterIsUploading = false;

		if(m_TwitterButtonParent != null)
		{
			m_TwitterButtonParent.SetActive(false);
		}
		if(m_TwitterLoadingParent != null)
		{
			m_TwitterLoadingParent.SetActive(false);
		}
		if(m_TwitterCompleteParent != null)
		{
			m_TwitterCompleteParent.SetActive(true);
		}
		
		HelperFunctions.SharedContentOnSocialMedia();
    }
	
    /// <summary>
    /// Unlike success, this leaves the share button visible so it can be pressed again.
    /// </summary>
    void TwitterPostFailed(string a_Error)
    {
        Debug.Log("Twitter post failed with error [" + a_Error + "].");
		TwitterManager.requestDidFinishEvent -= TwitterPostSucceededAndroid;
		TwitterManager.requestDidFailEvent -= TwitterPostFailed;
		m_TwitterIsUploading = false;
		
		if(m_TwitterLoadingParent != null)
		{
			m_TwitterLoadingParent.SetActive(false);
		}
    }
	
	#endregion
}
