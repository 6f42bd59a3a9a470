/*
 * Runs the end-of-level results screen. ShowScoreScreen records whether the level was won and
 * makes the root visible. When no async game data is present, InitialiseScoreScreen then computes
 * the score, stores the high score and completion flags on the selected level, and adds
 * experience. It always fills the breakdown labels. ScoreScreenTweensFinished then starts parallel
 * coroutines: the experience bar fill with rising audio pitch, the total score counting up, a
 * looping crossfade through the score detail pages, and the buttons fading in. All of them are
 * timed by scrTimeKeeper.Instance.f_realDeltaTime. Facebook and Twitter sharing reuse m_GameWon,
 * m_PerfectWin and m_ScoreAchieved, take a screenshot, and chain login and permission events, with
 * a busy flag per service.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Prime31;

/// <summary>
/// MonoBehaviour whose inspector references must all be assigned: most methods dereference their
/// fields without null checks, and only some of the social and fade code checks for null.
/// </summary>
public class ScoreScreenManager : MonoBehaviour
{
	/// <summary>
	/// Hidden in Awake and activated by PlayScoreScreenTweens, so nothing under it shows until
	/// ShowScoreScreen is called.
	/// </summary>
	public GameObject m_Root;

	public bool m_PlayTweensDebug = false;

	public GameObject m_VictoryParent, m_FailureParent;

	/// <summary>
	/// Started on every level-up through DoPlayerLevelledUp, together with m_LevelUpAudioClip.
	/// </summary>
	public FireworksParticlesManager m_FireworksManager;
	public AudioClip m_LevelUpAudioClip;
	public bool m_PlayLevelUpParticleSystem;
	public float m_LevelUpParticleSystemTimer;

	/// <summary>
	/// Looped while the experience bar fills. Its pitch rises linearly from m_MinPitch to
	/// m_MaxPitch over m_PitchSpeedGainTime seconds and then holds. With the defaults, at 0.5 s the
	/// pitch is 1 + 0.25 × 2 = 1.5.
	/// </summary>
	public AudioSource m_ExperienceGainAudioSource;
	public float m_MinPitch = 1f, m_MaxPitch = 3f;
	public float m_PitchSpeedGainTime = 2f;

	public scrGui_BarGraph m_ExperienceBar;
	public I18nUILabelPrefixSuffix m_CurrentLevelLabel;
	/// <summary>
	/// True means the experience bar is pinned (range min equals max) and per-frame bar updates are
	/// skipped. InitialiseExperienceBarAndAddExperience sets it true first and clears it only when
	/// a next tower unlock is found.
	/// </summary>
	bool m_IsMaxLevel = false;

	/// <summary>
	/// The fill duration is the min time plus the gained fraction of the level's max experience
	/// times (max − min). That fraction is not clamped, so a large gain can run longer than
	/// m_MaxExperienceGainTime.
	/// </summary>
	public float m_MinExperienceGainTime = 1f, m_MaxExperienceGainTime = 3f;

	public I18nUILabelPrefixSuffix m_TotalScoreLabel;

	public GameObject m_NextUnlockParent;
	public UISprite m_NextTowerUnlockSprite;

	/// <summary>
	/// Enabled by ShowTowerUnlocked on level-up; nothing in this class disables them again.
	/// </summary>
	public GameObject[] m_ObjectsToEnableOnTowerUnlock;
	public UISprite m_HighscoreSprite;
	public UISprite m_PerfectSprite, m_PerfectSpriteGold;

	/// <summary>
	/// The transform to find the components to fade
	/// </summary>
	public Transform m_FadingParentTransform;
	/// <summary>
	/// One widget array per child of m_FadingParentTransform, at the same index as the child. An
	/// entry stays null if GetChild returned null. It is rebuilt by InitialiseFadeScoreDetails.
	/// </summary>
	UIWidget[][] m_FadingParentWidgets;
	/// <summary>
	/// Index of the child page currently shown; ShowNextFadeIndexDelayed advances it and wraps it
	/// to 0.
	/// </summary>
	int m_CurrentFadeIndex = 0;
	/// <summary>
	/// Set for the whole of FadeScoreDetailsInAndOut, so at most one crossfade runs at a time.
	/// Requests made during a fade are dropped, not queued.
	/// </summary>
	bool m_CurrentlyFading = false;

	public I18nUILabelPrefixSuffix m_GoldRemainingLabel;
	public UILabel m_GoldRemainingScoreLabel;
	public I18nUILabelPrefixSuffix m_NumLizardsKilledLabel;
	public UILabel m_NumLizardsKilledScoreLabel;
	public I18nUILabelPrefixSuffix m_NumTowersBuiltLabel;
	public UILabel m_NumTowersBuiltScoreLabel;
	public I18nUILabelPrefixSuffix m_NumTowersUpgradedLabel;
	public UILabel m_NumTowersUpgradedScoreLabel;
	public I18nUILabelPrefixSuffix m_NumTowersSoldLabel;
	public UILabel m_NumTowersSoldScoreLabel;
	public UILabel m_DifficultyLabel;
	public UILabel m_DifficultyMultiplierLabel;

	/// <summary>
	/// Faded together by SetButtonAlpha; null entries are skipped.
	/// </summary>
	public UIWidget[] m_ButtonWidgets;
	public GameObject m_ReplayButtonParent, m_ContinueButtonParent;

	/// <summary>
	/// Its localScale.x is copied into the particle system's local x each frame, so the particles
	/// track the bar's current fill.
	/// </summary>
	public Transform m_ProgressBarTransform;
	public ParticleSystem m_ExperienceGainParticleSystem;

	/// <summary>
	/// Results of the finished level, written by ShowScoreScreen and InitialiseScoreScreen and read
	/// later by the coroutines, the share posts and the friend challenge.
	/// </summary>
	bool m_GameWon, m_PerfectWin;
	float m_ExperienceGained;
	int m_ScoreAchieved;


	public ScreenshotTaker m_ScreenshotTaker;
	public GameObject m_VideoParent;

	public GameObject m_LeaderboardScoresParent;

	public UITexture m_VideoScreenshotImage; // The texture for the thumbnail for the marketing cam

	/// <summary>
	/// Each flag blocks a second share on that service until a success or failure handler clears
	/// it.
	/// </summary>
	bool m_FacebookIsUploading = false, m_TwitterIsUploading = false;
	public GameObject m_FacebookButtonParent, m_FacebookLoadingParent, m_FacebookCompleteParent;
	public GameObject m_TwitterButtonParent, m_TwitterLoadingParent, m_TwitterCompleteParent;

	public UIDraggablePanel m_DragPanel;
	public UIGrid m_DragPanelGrid;
	/// <summary>
	/// Rows created by ClonePlayer; DeleteAllClonedPlayers destroys them and empties the list.
	/// </summary>
	List<SingleLevelGameCenterPlayerDetails> m_ClonedPlayers = new List<SingleLevelGameCenterPlayerDetails>();

	// Things that appear/disappear based on what is showing up on the leaderboard
	public GameObject m_NotSignedInToGameCenterParent;
	public GameObject m_NoFriendsParent;
	public GameObject m_NoScoresAtThisLevelParent;
	public GameObject m_ChallengeFriendsParent;

	public SingleLevelGameCenterPlayerDetails m_PlayerToClone;
	public ChooseGameCenterFriendsForChallenge m_ChallengeFriendsChooser;

	public GameObject m_ScoreParent, m_SocialParent;
	/// <summary>
	/// Local y given to m_ScoreParent when the social section is hidden in Start.
	/// </summary>
	public float m_ScoreParentYOffset = -45f;
	
	public UIPanel m_FriendsScrollPanel;
	/// <summary>
	/// Applied to the y centre and w height of m_FriendsScrollPanel.clipRange when the challenge
	/// button is hidden, so the list can take over the freed space.
	/// </summary>
	public float m_BiggerYValue = -210, m_BiggerYSize = 515;

	public Color m_MyScoreColor = Color.yellow; // the color of my score, when displayed in the score lits



	
	/// <summary>
	/// Puts everything in its idle state before the screen is shown: buttons and root hidden, each
	/// share button visible with its loading and complete markers off.
	/// </summary>
	void Awake()
	{
		this.m_ReplayButtonParent.SetActive(false);
		this.m_ContinueButtonParent.SetActive(false);
		this.m_Root.SetActive(false);
		
		this.m_FacebookButtonParent.SetActive(true);
		this.m_FacebookLoadingParent.SetActive(false);
		this.m_FacebookCompleteParent.SetActive(false);
		
		m_TwitterButtonParent.SetActive(true);
		m_TwitterLoadingParent.SetActive(false);
		m_TwitterCompleteParent.SetActive(false);
	}

	void Start()
	{
		// On the low quality level, or when the NO_SOCIAL define is present, the social section is
		// removed and the score block is moved to m_ScoreParentYOffset to fill the gap.
		if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low || jalvibexBuildHelper.HasDefine("NO_SOCIAL"))
		{
			// Disable the social section...
			m_SocialParent.SetActive(false);

			// Move the score parent down...
			Vector3 newPos = m_ScoreParent.transform.localPosition;
			newPos.y = m_ScoreParentYOffset;
			m_ScoreParent.transform.localPosition = newPos;

		}
	}
	
	/// <summary>
	/// Removes the Twitter and Facebook handlers in case the screen is destroyed while a login or
	/// post is pending. Removing a handler that isn't subscribed does nothing.
	/// </summary>
	void OnDestroy()
	{
		Prime31.TwitterManager.loginSucceededEvent -= TwitterLoginSucceededAndroid;
		Prime31.TwitterManager.loginFailedEvent -= TwitterLoginFailed;
		Prime31.TwitterManager.requestDidFinishEvent -= TwitterPostSucceededAndroid;
		Prime31.TwitterManager.requestDidFailEvent -= TwitterPostFailed;

		FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
		FacebookManager.loginFailedEvent -= FacebookLoginFailed;
		FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
		FacebookManager.reauthorizationFailedEvent -= ReautheriseFailed;
	}

	/// <summary>
	/// Clamps to 0..1 so that callers may pass raw progress values.
	/// </summary>
	void SetButtonAlpha(float a_Alpha)
	{
		a_Alpha = Mathf.Clamp01(a_Alpha);
		foreach(UIWidget widget in m_ButtonWidgets)
		{
			if (widget != null)
				widget.alpha = a_Alpha;
		}
	}

	void ContinueOnClick()
	{
		Debug.Log ("Score Screen Continue Pressed");
		// The flag is set before the load so the main menu can read it when it starts.
		MainMenuScreenManager.m_LoadStraightToLevelSelect = true;

		JALVIBEXApplication.LoadLevelThroughBlank("scMainMenu");
	}

	/// <summary>
	/// Restarts the level music when a sequencer instance exists, then reloads the currently loaded
	/// level by name.
	/// </summary>
	void ReplayOnClick()
	{
		Debug.Log ("Score Screen Replay Pressed");

		if (scrAudioSequencer.Instance != null)
		{
			scrAudioSequencer.Instance.PlayLevelMusic();
		}

		JALVIBEXApplication.LoadLevelThroughBlank(JALVIBEXApplication.loadedLevelName);
	}

	/// <summary>
	/// Entry point after the root is shown: setup runs first, then every animation starts in the
	/// same call.
	/// </summary>
	public void PlayScoreScreenTweens()
	{
		// Enable all the objects..
		m_Root.SetActive(true);

		InitialiseScoreScreen();
	
		ScoreScreenTweensFinished();
	}

	void InitialiseScoreScreen()
	{
		// The score, high score, perfect flags and experience are handled only when
		// GameLevelAsyncManager.m_AsyncGameData is null. Otherwise m_ScoreAchieved,
		// m_ExperienceGained and m_PerfectWin keep the values they already held, while the labels
		// below are still filled.
		if (GameLevelAsyncManager.m_AsyncGameData == null)
		{
			// Perfect means the player's life equals the life the round started with.
			m_PerfectWin = (GameControl.GetPlayerLife() == GameControl.GetRoundStartPlayerLife());
			
			// Worked example: 20 life gives 500. A perfect win adds 2000. Resource 0 at 300 adds
			// 1500, and resource 1 at 2 adds 100. Forty units killed add 80, five towers built add
			// 500, and three upgrades add 300. One entry in m_TowersDestroyed subtracts 1000. The
			// total is 3980, which becomes 7960 on hard.
			float finalScore = GameControl.GetPlayerLife() * 25;

			// no score bonus for not using weapons
			if (!SuperWeaponManager.HasWeaponBeenUsed)
				finalScore += 150 * 0;
			
			if (m_PerfectWin)
				finalScore += 2000;
			finalScore += GameControl.GetResourceVal(0) * 5;
			finalScore += GameControl.GetResourceVal(1) * 50;
			finalScore += StatTracker.m_Instance.m_UnitsKilled.Count * 2;
			finalScore += StatTracker.m_Instance.m_TowersBuilt.Count * 100;
			finalScore += StatTracker.m_Instance.m_NumTowerUpgrades * 100;
			finalScore += StatTracker.m_Instance.m_TowersDestroyed.Count * (-1000);
			
			// Hard difficulty doubles the whole total. The breakdown labels further down show this
			// as X2.00 or X1.00.
			if (LevelSelectScreenManager.m_IsLevelHard)
				finalScore *= 2;
			else
				finalScore *= 1;
			
			m_ScoreAchieved = Mathf.RoundToInt(finalScore);
			// Rounded, then floored at zero, because each destroyed tower subtracts 1000 and can
			// push the total negative.
			if (m_ScoreAchieved < 0)
				m_ScoreAchieved = 0;
			
			// Clears any cloned leaderboard rows before the list is refreshed.
			ShowFriendsOnThisLevel();
			
			// Hidden first so that only a new record shows it. An equal score does not replace the
			// stored high score.
			m_HighscoreSprite.gameObject.SetActive(false);
			if (LevelSelectScreenManager.m_LevelToLoad != null)
			{
				if (LevelSelectScreenManager.m_LevelToLoad.LevelHighScore < m_ScoreAchieved)
				{
					LevelSelectScreenManager.m_LevelToLoad.LevelHighScore = m_ScoreAchieved;
					m_HighscoreSprite.gameObject.SetActive(true);
				}
			}
			
			// At most one perfect badge shows: the plain one on easy, the gold one on hard.
			m_PerfectSprite.gameObject.SetActive(m_PerfectWin && !LevelSelectScreenManager.m_IsLevelHard);
			m_PerfectSpriteGold.gameObject.SetActive(m_PerfectWin && LevelSelectScreenManager.m_IsLevelHard);

			if (LevelSelectScreenManager.m_LevelToLoad != null)
			{
				// The level works out the gain from the win flag, remaining and starting life, and
				// the current and total wave counts.
				m_ExperienceGained = LevelSelectScreenManager.m_LevelToLoad.GetExperienceToAdd(m_GameWon, GameControl.GetPlayerLife(), GameControl.GetRoundStartPlayerLife(), SpawnManager.GetCurrentWave(), SpawnManager.GetTotalWave());
				
				Debug.Log("Game complete - adding experience! Won = [" + m_GameWon + "], perfect = [" + m_PerfectWin + "]. Experience to add = [" + m_ExperienceGained + "]");
				
				// Endless levels count as complete whether or not the level was won.
				if (m_GameWon || LevelSelectScreenManager.m_LevelToLoad.m_IsEndless)
					LevelSelectScreenManager.m_LevelToLoad.LevelIsComplete = true;
				// The perfect flags are only ever set here, per difficulty, never cleared.
				if (m_PerfectWin)
				{
					if (LevelSelectScreenManager.m_IsLevelHard)
						LevelSelectScreenManager.m_LevelToLoad.LevelIsCompletePerfectHard = true;
					else
						LevelSelectScreenManager.m_LevelToLoad.LevelIsCompletePerfectEasy = true;
				}
			}
			else
			{
				Debug.LogWarning("Level to load is null! Can't add experience! Won = [" + m_GameWon + "], perfect = [" + m_PerfectWin + "].");
				// A zero gain gives a bar animation with no movement and the minimum duration.
				m_ExperienceGained = 0;
			}
			
			// Must follow the assignment of m_ExperienceGained. That call adds the gain to
			// ExperienceManager.CurrentExperience, and ShowExperienceGainCoroutine later rebuilds
			// the starting value by subtracting the gain again.
			InitialiseExperienceBarAndAddExperience();
			
		}
		
		// The breakdown fades with or without async game data, so its widgets are set up either way.
		InitialiseFadeScoreDetails();
		
		// Update the score labels
		m_GoldRemainingLabel.IntValue = GameControl.GetResourceVal(0);
		// Each score column uses the same multiplier as the score formula, prefixed with "+" when
		// zero or positive. For example, 300 gold shows "+1,500", with the separator taken from
		// the current culture's N0 format.
		int goldRemainingScore = Mathf.RoundToInt(GameControl.GetResourceVal(0) * 5);
		m_GoldRemainingScoreLabel.text = (goldRemainingScore >= 0 ? "+" : string.Empty) + goldRemainingScore.ToString("N0");
		
		m_NumLizardsKilledLabel.IntValue = StatTracker.m_Instance.m_UnitsKilled.Count;
		int numLizardsKilledScore = Mathf.RoundToInt(StatTracker.m_Instance.m_UnitsKilled.Count * 2);
		m_NumLizardsKilledScoreLabel.text = (numLizardsKilledScore >= 0 ? "+" : string.Empty) + numLizardsKilledScore.ToString("N0");
		
		m_NumTowersBuiltLabel.IntValue = StatTracker.m_Instance.m_TowersBuilt.Count;
		int numTowersBuiltScore = Mathf.RoundToInt(StatTracker.m_Instance.m_TowersBuilt.Count * 100);
		m_NumTowersBuiltScoreLabel.text = (numTowersBuiltScore >= 0 ? "+" : string.Empty) + numTowersBuiltScore.ToString("N0");
		
		m_NumTowersUpgradedLabel.IntValue = StatTracker.m_Instance.m_NumTowerUpgrades;
		int numTowersUpgradedScore = Mathf.RoundToInt(StatTracker.m_Instance.m_NumTowerUpgrades * 100);
		m_NumTowersUpgradedScoreLabel.text = (numTowersUpgradedScore >= 0 ? "+" : string.Empty) + numTowersUpgradedScore.ToString("N0");
		
		m_NumTowersSoldLabel.IntValue = StatTracker.m_Instance.m_TowersDestroyed.Count;
		int numTowersSoldScore = Mathf.RoundToInt(StatTracker.m_Instance.m_TowersDestroyed.Count * -1000);
		// Unlike the other rows, zero shows as "-0". Two destroyed towers show "-2,000", where the
		// minus sign comes from the number format itself.
		m_NumTowersSoldScoreLabel.text = (numTowersSoldScore == 0 ? "-" : numTowersSoldScore < 0 ? string.Empty : "+") + numTowersSoldScore.ToString("N0");
		
		// Fixed English text. The multiplier shown matches the doubling applied to finalScore.
		if (LevelSelectScreenManager.m_IsLevelHard)
		{
			m_DifficultyLabel.text = "Hard Difficulty:";
			m_DifficultyMultiplierLabel.text = "X" + 2f.ToString("N2");
		}
		else
		{
			m_DifficultyLabel.text = "Easy Difficulty:";
			m_DifficultyMultiplierLabel.text = "X" + 1f.ToString("N2");
		}
		
		// Starts at zero; ShowScoreUpdateOverTime counts it up to m_ScoreAchieved.
		m_TotalScoreLabel.IntValue = 0;
		
		// Buttons stay invisible until ShowScoreScreenButtons ramps them in.
		SetButtonAlpha(0f);
		
		// Particles stay off until ShowExperienceGainCoroutine turns them on, and it turns them
		// off again when the fill ends.
		m_ExperienceGainParticleSystem.enableEmission = false;
		
		m_VideoParent.SetActive(false);
	}
	
	void ThumbnailAvailable()
	{
	}
	
	void SetThumbnailTexture(Texture2D a_Thumbnail)
	{
		m_VideoScreenshotImage.mainTexture = a_Thumbnail;
	}

	/// <summary>
	/// Caches the widgets of each child page and shows only page 0. GetComponentsInChildren without
	/// includeInactive skips widgets that are inactive at this moment, so those widgets never take
	/// part in the crossfade.
	/// </summary>
	void InitialiseFadeScoreDetails()
	{	
		// Initialise the fade index parent widgets
		// Set the first widget's alpha to 1, set all the other ones to 0
		int childCount = m_FadingParentTransform.GetChildCount();
		m_FadingParentWidgets = new UIWidget[childCount][];
		for(int i=0; i<childCount; i++)
		{
			Transform t = m_FadingParentTransform.GetChild(i);
			if (t != null)
			{
				UIWidget[] newWidgets = t.GetComponentsInChildren<UIWidget>();
				foreach(UIWidget widget in newWidgets)
				{
					if (widget != null)
					{
						if (i == 0)
							widget.alpha = 1;
						else
							widget.alpha = 0;
					}
				}
				m_FadingParentWidgets[i] = newWidgets;
			}
		}
	}

	/// <summary>
	/// The experience fill and the score count-up get the same duration, so both finish together.
	/// The fade cycle then starts from page 0.
	/// </summary>
	void StartShowingThisLevelInfo()
	{
		// Calculate the time it will take to show XP gain. Min time plus the amount required to go from 0 percent to this percentage..
		float duration = m_MinExperienceGainTime;
		// CurrentLevel here is the level after the gain was added. Example: a gain of 500 against
		// a max of 1000 gives 0.5, so the duration is 1 + 0.5 × (3 − 1) = 2 s with the defaults.
		float percentGained = m_ExperienceGained / ExperienceManager.GetMaxExperienceForLevel(ExperienceManager.CurrentLevel);
		duration += percentGained * (m_MaxExperienceGainTime - m_MinExperienceGainTime);
		
		ShowExperienceGain(duration);
		StartCoroutine(ShowScoreUpdateOverTime(m_ScoreAchieved, duration));
		
		// Reset so the first crossfade goes from page 0 to page 1.
		m_CurrentFadeIndex = 0;
		ShowFirstFadeIndexImmediately();
	}
	
	void ShowExperienceGain(float a_Duration)
	{
		StartCoroutine(ShowExperienceGainCoroutine(a_Duration));
	}
	
	IEnumerator ShowExperienceGainCoroutine(float a_Duration)
	{
		// Experience was added during setup, so the current value is the final one and the
		// starting value is recovered by subtracting the gain.
		float experienceAfter = ExperienceManager.CurrentExperience;
		float experienceBefore = experienceAfter - m_ExperienceGained;
		
		int levelAfter = ExperienceManager.CurrentLevel;
		int levelBefore = ExperienceManager.GetLevelForExperience(experienceBefore);
		
		float maxXPAfter = ExperienceManager.GetMaxExperienceForLevel(levelAfter);
		float maxXPBefore = ExperienceManager.GetMaxExperienceForLevel(levelBefore);
		float minXPAfter = ExperienceManager.GetMinExperienceForLevel(levelAfter);
		float minXPBefore = ExperienceManager.GetMinExperienceForLevel(levelBefore);
		
		// update the xp gain particle system...
		Vector3 localPos = m_ExperienceGainParticleSystem.transform.localPosition;
		// Placed at the bar's fill end before emission starts, so the first frame is already in
		// position.
		localPos.x = m_ProgressBarTransform.localScale.x;
		m_ExperienceGainParticleSystem.transform.localPosition = localPos;
		m_ExperienceGainParticleSystem.enableEmission = true;
		
		// The label shows the old level until the level-up moment is reached.
		m_CurrentLevelLabel.IntValue = levelBefore;
		
		// Initialise oour levelling/pitching stuff
		bool showingLevelAfter = true;
		float currentPitch = m_MinPitch;
		float pitchPercentage = 0;
		float pitchDifference = m_MaxPitch - m_MinPitch;
		
		m_ExperienceGainAudioSource.pitch = currentPitch;
		// Looping during the fill. Loop is cleared at the end, so the clip stops after its current
		// pass. Volume and mute follow the SFX settings.
		m_ExperienceGainAudioSource.loop = true;
		m_ExperienceGainAudioSource.volume = AudioHelper.SFXVolume;
		m_ExperienceGainAudioSource.mute = AudioHelper.SFXIsMuted;
		m_ExperienceGainAudioSource.Play();
		
		// A level-up splits the fill into two phases: first from experienceBefore to maxXPBefore,
		// then from minXPAfter to experienceAfter. Any levels in between are not animated.
		if (levelAfter > levelBefore)
		{
			Debug.Log("You have levelled up over this experience gain!");

			float experienceGainedOnBeforeLevel = maxXPBefore - experienceBefore;
			float percentageOfExperienceGainedBeforeLevelUp = experienceGainedOnBeforeLevel / m_ExperienceGained;
			// Example: before 800, max 1000, gain 500 gives 200 / 500 = 0.4. Of a 2 s fill, 0.8 s
			// reaches 1000, and the remaining 1.2 s runs from minXPAfter to 1300.
			float durationOfBeforeLevelUp = a_Duration * percentageOfExperienceGainedBeforeLevelUp;
			
			float timeElapsed = 0;
			float totalPercentComplete = 0;
			float percentCompleteBefore = 0, percentCompleteAfter = 0;
			float shownExperience = experienceBefore; // the experience displayed on the progress bar
			
			showingLevelAfter = false;
			
			while(timeElapsed < a_Duration)
			{
				totalPercentComplete = (timeElapsed / a_Duration);
				
				// The phase is chosen by overall progress compared with the share of the gain used
				// to finish the old level.
				if (totalPercentComplete < percentageOfExperienceGainedBeforeLevelUp)
				{
					percentCompleteBefore = (timeElapsed / durationOfBeforeLevelUp);
					shownExperience = Mathf.Lerp(experienceBefore, maxXPBefore, percentCompleteBefore);
					
					if (!m_IsMaxLevel) m_ExperienceBar.CurrValue = Mathf.RoundToInt(shownExperience);
				}
				else
				{
					// One-time switch: rebases the bar on the new level's range, updates the label
					// and plays the level-up effects.
					if (!showingLevelAfter)
					{
						if (!m_IsMaxLevel)
						{
							m_ExperienceBar.rangeMin = minXPAfter;
							m_ExperienceBar.rangeMax = maxXPAfter;
							m_ExperienceBar.CurrValue = 0;
						}
						
						Debug.Log("Bing! Levelled up!");
						m_CurrentLevelLabel.IntValue = levelAfter;
						showingLevelAfter = true;
						
						DoPlayerLevelledUp();
						
						// Check if we are already at max level..
						LevelUnlockables unlockedNextLevel = ExperienceManager.m_Instance.m_LevelUnlockables[levelAfter - 1];
						if (unlockedNextLevel == null || unlockedNextLevel.m_UnlockedTowers == null || unlockedNextLevel.m_UnlockedTowers.Length == 0)
						{
							m_IsMaxLevel = true;
						}
						
						if (m_IsMaxLevel)
						{
							m_ExperienceBar.rangeMin = minXPAfter;
							m_ExperienceBar.rangeMax = minXPAfter;
							m_ExperienceBar.CurrValue = minXPAfter;
						}
					}
					
					// After levelling up trigger..
					percentCompleteAfter = (timeElapsed - durationOfBeforeLevelUp) / (a_Duration - durationOfBeforeLevelUp);
					shownExperience = Mathf.Lerp(minXPAfter, experienceAfter, percentCompleteAfter);
					if (!m_IsMaxLevel) m_ExperienceBar.CurrValue = Mathf.RoundToInt(shownExperience);
				}
				
				// Update the XP particle thingy..
				localPos.x = m_ProgressBarTransform.localScale.x;
				m_ExperienceGainParticleSystem.transform.localPosition = localPos;
				
				// Update the audio pitch..
				pitchPercentage = Mathf.Clamp01(timeElapsed / m_PitchSpeedGainTime);
				currentPitch = m_MinPitch + (pitchPercentage * pitchDifference);
				m_ExperienceGainAudioSource.pitch = currentPitch;
				
				// Every animation on this screen advances on this same clock.
				timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
				
				yield return null;
			}
		}
		else
		{
			// We have not levelled up over the course, so pitch all the way through...
			float timeElapsed = 0;
			float percentComplete = 0;
			// Without a level-up, a single linear fill runs from the old value to the new one.
			while(timeElapsed < a_Duration)
			{
				percentComplete = timeElapsed / a_Duration;
				
				if (!m_IsMaxLevel) m_ExperienceBar.CurrValue = Mathf.RoundToInt(Mathf.Lerp(experienceBefore, experienceAfter, percentComplete));
				
				localPos.x = m_ProgressBarTransform.localScale.x;
				m_ExperienceGainParticleSystem.transform.localPosition = localPos;
				
				// Update the audio pitch..
				pitchPercentage = Mathf.Clamp01(timeElapsed / m_PitchSpeedGainTime);
				currentPitch = m_MinPitch + (pitchPercentage * pitchDifference);
				m_ExperienceGainAudioSource.pitch = currentPitch;
				timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
				
				yield return null;
			}
		}
		
		// The loop stops before elapsed time reaches the duration, so the values below snap
		// everything to its exact final state.
		m_ExperienceGainAudioSource.loop = false;
		
		if (!showingLevelAfter)
		{
			DoPlayerLevelledUp();
		}
		
		m_CurrentLevelLabel.IntValue = levelAfter;
		if (!m_IsMaxLevel)
		{
			m_ExperienceBar.rangeMin = minXPAfter;
			m_ExperienceBar.rangeMax = maxXPAfter;
			m_ExperienceBar.CurrValue = Mathf.RoundToInt(experienceAfter);
		}
		
		m_ExperienceGainParticleSystem.enableEmission = false;
	}
	
	/// <summary>
	/// Shared by both level-up paths in ShowExperienceGainCoroutine: fireworks, the unlock objects,
	/// and the clip through NGUITools.
	/// </summary>
	void DoPlayerLevelledUp()
	{
		m_FireworksManager.StartSpawning();
		ShowTowerUnlocked();
		
		NGUITools.PlaySound(m_LevelUpAudioClip);
	}

	void ShowFirstFadeIndexImmediately()
	{
		// Passing ShowNextFadeIndex as the callback makes every finished fade schedule the next
		// one after 1 s. The pages therefore cycle for as long as this object runs its coroutines.
		StartCoroutine(ShowNextFadeIndexDelayed(0, ShowNextFadeIndex));
	}

	void ShowNextFadeIndexImmediately()
	{
		// Fades to the next page at once, without chaining further fades from its own callback.
		StartCoroutine(ShowNextFadeIndexDelayed(0, null));
	}

	void ShowNextFadeIndex()
	{
		StartCoroutine(ShowNextFadeIndexDelayed(1f, ShowNextFadeIndex));
	}

	IEnumerator ShowNextFadeIndexDelayed(float a_Delay, System.Action a_CompleteCallback)
	{
		// Checked before the delay; StartFadingScoreDetails checks again after it, because another
		// fade may start during the wait.
		if (m_CurrentlyFading)
			yield break;
		
		yield return StartCoroutine(HelperFunctions.WaitForSecondsRealtime(a_Delay));

		int prevFadeIndex = m_CurrentFadeIndex;
		m_CurrentFadeIndex++;
		// Wraps the index, e.g. with three pages the order runs 0→1→2→0.
		if (m_CurrentFadeIndex >= m_FadingParentTransform.GetChildCount())
			m_CurrentFadeIndex = 0;
		// False only when there are no child pages. In that case nothing fades and the callback
		// chain ends.
		if (m_CurrentFadeIndex < m_FadingParentTransform.GetChildCount())
		{
			StartFadingScoreDetails(prevFadeIndex, m_CurrentFadeIndex, 1.0f, a_CompleteCallback);
		}
	}

	void StartFadingScoreDetails(int a_PrevIndex, int a_NewIndex, float a_Duration, System.Action a_CompleteCallback)
	{
		if (!m_CurrentlyFading)
			StartCoroutine(FadeScoreDetailsInAndOut(a_PrevIndex, a_NewIndex, a_Duration, a_CompleteCallback));
	}

	/// <summary>
	/// Crossfades page a_PrevIndex out and page a_NewIndex in over a_Duration seconds. Out-of-range
	/// indices are tolerated and just skip that side of the fade.
	/// </summary>
	IEnumerator FadeScoreDetailsInAndOut(int a_PrevIndex, int a_NewIndex, float a_Duration, System.Action a_CompleteCallback)
	{
		m_CurrentlyFading = true;

		UIWidget[] prevWidgets = null;
		UIWidget[] newWidgets = null;

		if (a_PrevIndex >= 0 && a_PrevIndex < m_FadingParentWidgets.Length)
			prevWidgets = m_FadingParentWidgets[a_PrevIndex];

		if (a_NewIndex >= 0 && a_NewIndex < m_FadingParentWidgets.Length)
			newWidgets = m_FadingParentWidgets[a_NewIndex];

		float timeElapsed = 0;
		float percentComplete = 0;

		float fadeOutPercentComplete = 0;
		float fadeInPercentComplete = 0;

		while(timeElapsed < a_Duration)
		{
			percentComplete = timeElapsed / a_Duration;

			float fadeOverlap = 1.75f;

			// the fade out happens over the whole duration
			fadeOutPercentComplete = percentComplete * fadeOverlap;
			fadeOutPercentComplete = Mathf.Clamp01(fadeOutPercentComplete);

			// The fade in is delayed slightly depending on the fadeOverlap value
			fadeInPercentComplete = (percentComplete * fadeOverlap) - (1 - (1 / fadeOverlap)) * fadeOverlap;
			fadeInPercentComplete = Mathf.Clamp01(fadeInPercentComplete);

			if (prevWidgets != null)
			{
				foreach(UIWidget widget in prevWidgets)
				{
					if (widget != null)
					{
						widget.alpha = 1 - fadeOutPercentComplete;
					}
				}
			}
			if (newWidgets != null)
			{
				foreach(UIWidget widget in newWidgets)
				{
					if (widget != null)
					{
						widget.alpha = fadeInPercentComplete;
					}
				}
			}

			timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			yield return null;
		}
		
		// Snaps the alphas to exactly 0 and 1, since the loop's last frame stops short of the end.
		if (prevWidgets != null)
		{
			foreach(UIWidget widget in prevWidgets)
			{
				if (widget != null)
				{
					widget.alpha = 0;
				}
			}
		}
		
		if (newWidgets != null)
		{
			foreach(UIWidget widget in newWidgets)
			{
				if (widget != null)
				{
					widget.alpha = 1;
				}
			}
		}

		// Cleared before the callback so that the callback's next fade passes the busy checks.
		m_CurrentlyFading = false;
		
		if (a_CompleteCallback != null)
			a_CompleteCallback();

	}

	/// <summary>
	/// Starts the level info animations and the button fade-in in parallel.
	/// </summary>
	void ScoreScreenTweensFinished()
	{
		StartShowingThisLevelInfo();
		
		StartCoroutine(ShowScoreScreenButtons());
	}

	IEnumerator ShowScoreScreenButtons()
	{
		float totalDuration = 1;
		float timeElapsed = 0;
		float percentComplete = 0;
		
		// The buttons are activated at alpha 0, having been hidden in Awake, and then ramp to
		// fully visible over 1 s.
		m_ReplayButtonParent.SetActive(true);
		m_ContinueButtonParent.SetActive(true);
		
		while(timeElapsed < totalDuration)
		{
			percentComplete = timeElapsed / totalDuration;
			SetButtonAlpha(percentComplete);
			timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			yield return null;
		}
		
		SetButtonAlpha(1f);
	}

	/// <summary>
	/// Public entry point. m_GameWon must be stored before PlayScoreScreenTweens, because the
	/// experience gain and the completion flags read it.
	/// </summary>
	public void ShowScoreScreen(bool a_GameWon)
	{
		Debug.Log("ScoreScreenManager :: ShowScoreScreen");

		m_GameWon = a_GameWon;

		if (a_GameWon)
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

	/// <summary>
	/// Counts the label up linearly from zero. Example: a score of 4000 over 2 s shows about 1000
	/// at 0.5 s. The final assignment guarantees the exact value is shown.
	/// </summary>
	IEnumerator ShowScoreUpdateOverTime(float a_Score, float a_Duration)
	{
		float timeElapsed = 0;
		float percentComplete = 0;
		while(timeElapsed < a_Duration)
		{
			percentComplete = timeElapsed / a_Duration;
			int currentScore = Mathf.RoundToInt(Mathf.Lerp(0, a_Score, percentComplete));
			m_TotalScoreLabel.IntValue = currentScore;
			timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			yield return null;
		}
		m_TotalScoreLabel.FloatValue = a_Score;
	}

	/// <summary>
	/// Reads the start level and experience before adding the gain, so the bar opens on the old
	/// state. It also decides whether a next tower unlock exists; without one the bar is pinned as
	/// max level.
	/// </summary>
	void InitialiseExperienceBarAndAddExperience()
	{
		float experienceStart = ExperienceManager.CurrentExperience;
		int levelStart = ExperienceManager.CurrentLevel;
		float maxExperienceStart = ExperienceManager.GetMaxExperienceForLevel(levelStart);
		float minExperienceStart = ExperienceManager.GetMinExperienceForLevel(levelStart);

		ExperienceManager.CurrentExperience += m_ExperienceGained;

		m_CurrentLevelLabel.IntValue = levelStart;

		m_NextUnlockParent.SetActive(false);

		// Defaults to max level; only a level with a tower unlock that resolves to a prefab clears
		// it.
		m_IsMaxLevel = true;

		// Initialise the next tower icon..
		if (ExperienceManager.m_Instance != null && ExperienceManager.m_Instance.m_LevelUnlockables != null
			&& levelStart > 0 && levelStart < ExperienceManager.m_Instance.m_LevelUnlockables.Length)
		{
			LevelUnlockables unlockedNextLevel = ExperienceManager.m_Instance.m_LevelUnlockables[levelStart - 1];
			if (unlockedNextLevel != null && unlockedNextLevel.m_UnlockedTowers != null && unlockedNextLevel.m_UnlockedTowers.Length > 0)
			{
				// Only the first unlocked tower's icon is shown.
				UnitTower towerPrefab = TowerPrefabManager.GetTowerOfType(unlockedNextLevel.m_UnlockedTowers[0]);
				if (towerPrefab != null)
				{
					m_NextUnlockParent.SetActive(true);
					m_IsMaxLevel = false;
					m_NextTowerUnlockSprite.spriteName = towerPrefab.m_IconImageName;
				}
				else
				{
					Debug.LogWarning("Couldnt find tower prefab for tower type [" + unlockedNextLevel.m_UnlockedTowers[0] + "].");
				}
			}
			else
			{
				Debug.LogWarning("Unlockables for level [" + levelStart + "] are null, or have no towers! [" + unlockedNextLevel + "].");
			}
		}
		else
		{
			Debug.LogWarning("Experience manager is null or level unlockables is null or current level is out of range. Experience = [" + ExperienceManager.m_Instance + "], current level = [" + levelStart + "].");
		}

		// A pinned bar has range min and max both at the level's minimum experience.
		if (m_IsMaxLevel)
		{
			m_ExperienceBar.rangeMin = minExperienceStart;
			m_ExperienceBar.rangeMax = minExperienceStart;
			m_ExperienceBar.CurrValue = minExperienceStart;
		}
		else
		{
			m_ExperienceBar.rangeMin = minExperienceStart;
			m_ExperienceBar.rangeMax = maxExperienceStart;
			m_ExperienceBar.CurrValue = Mathf.RoundToInt(experienceStart);
		}
	}
	
	/// <summary>
	/// Null entries are skipped; the objects stay enabled afterwards.
	/// </summary>
	void ShowTowerUnlocked()
	{
		foreach(GameObject obj in m_ObjectsToEnableOnTowerUnlock)
		{
			if (obj != null)
			{
				obj.SetActive(true);
			}
		}
	}

	void OnCycleScoreClicked()
	{
	}

	void ShareOnFacebook()
	{
		if (!m_FacebookIsUploading)
		{
			m_FacebookIsUploading = true;
			
			if (m_FacebookLoadingParent != null)
				m_FacebookLoadingParent.SetActive(true);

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

			// Logged in with publish permission shares at once. Logged in without it asks for
			// publish permission first. Logged out goes login → FacebookLoggedIn → reauthorise →
			// ReauthoriseSucceeded → share. Each failure handler clears the busy flag.
			if (FacebookHelper.IsLoggedIn())
			{
				if (FacebookHelper.HasPermission(FacebookHelper.PERMISSION_PUBLISH_STREAM))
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
				FacebookHelper.LoginWithEmailPermissions ();
			}
		}
		else
		{
			Debug.Log("Cant share on facebook now - you are already in the middle of sharing on facebook...");
		}
	}

	/// <summary>
	/// Clears the busy flag and hides the spinner, leaving the share button visible so the player
	/// can try again.
	/// </summary>
	void FacebookLoginFailed(P31Error a_Error)
	{
		Debug.Log("Facebook login failed with error [" + a_Error.message + "].");
		m_FacebookIsUploading = false;
		m_FacebookLoadingParent.SetActive(false);
	}

	void FacebookLoggedIn()
	{
		Debug.Log("Logged in to facebook! Now need to request publish permissions...");
		DoReauthoriseForPublish();
	}

	void DoReauthoriseForPublish()
	{
		Debug.Log ("Authorising for publish now!");
		// Asks for publish permission with an audience of everyone; the result arrives in
		// ReauthoriseSucceeded or ReautheriseFailed.
		FacebookHelper.ReauthoriseWithStandardPublishPermissions(FacebookSessionDefaultAudience.Everyone);
	}

	/// <summary>
	/// Also used for the null-screenshot case, as the single place that resets the Facebook busy
	/// state.
	/// </summary>
	void ReautheriseFailed(P31Error a_Error)
	{
		Debug.Log("Reauthorise failed with error [" + a_Error.message + "].");
		m_FacebookIsUploading = false;
		if (m_FacebookLoadingParent != null)
		{
			m_FacebookLoadingParent.SetActive(false);
		}
	}

	void ReauthoriseSucceeded()
	{
		Debug.Log("Got publish permissions OK! Sharing now...");
		StartCoroutine(DoShareOnFacebook());
	}

	/// <summary>
	/// The adjective is "abysmal" on any loss, including one flagged perfect, since the loss is
	/// checked first. A perfect win gives "perfect", and any other win gives "awesome".
	/// </summary>
	IEnumerator DoShareOnFacebook()
	{
		// Create the fb post string...
		string adjective = "awesome";
		if (!m_GameWon)
			adjective = "abysmal";
		else if (m_PerfectWin)
			adjective = "perfect";

		m_ScreenshotTaker.EnableCamera();
		m_ScreenshotTaker.EnableSCTDLogo();
		
		// Another yield return null so the camera will be ok to take a photo with!
		yield return null;
		yield return null;

		// The capture camera and logo are turned off right after the capture, whether or not any
		// bytes came back.
		byte[] imageData = m_ScreenshotTaker.SaveScreenshot( null );
		
		m_ScreenshotTaker.DisableCamera();
		m_ScreenshotTaker.DisableSCTDLogo();
		
		if (imageData != null)
		{
			Debug.Log ("Uploading image to facebook... # bytes = [" + imageData.Length + "].");
			Prime31.Facebook.instance.postImage(imageData, "Check out my " + adjective + " defense in #SiegecraftTD! I scored " + HelperFunctions.FormatScore(m_ScoreAchieved) + ".", FacebookImageUploadComplete);
		}
		else
		{
			Debug.LogWarning ("Image data is null - cant upload to facebook!");
			// A new P31Error stands in for the error so that the usual failure path resets the
			// busy flag and spinner.
			ReautheriseFailed(new P31Error());
		}
	}

	/// <summary>
	/// Hides the share button and shows the complete marker, so this screen cannot post to Facebook
	/// a second time.
	/// </summary>
	void FacebookImageUploadComplete(string a_String, object a_Object)
	{
		m_FacebookIsUploading = false;
		
		if (m_FacebookButtonParent != null)
			m_FacebookButtonParent.SetActive(false);
		if (m_FacebookLoadingParent != null)
			m_FacebookLoadingParent.SetActive(false);
		if (m_FacebookCompleteParent != null)
			m_FacebookCompleteParent.SetActive(true);
		
		string log = "Response for uploading picture! Data: String = [" + a_String + "], Object = [" + a_Object + "].";
		Debug.Log(log);

		HelperFunctions.SharedContentOnSocialMedia();
	}

	static bool TwitterIsLoggedIn()
	{
		return TwitterAndroid.isLoggedIn();
	}

	/// <summary>
	/// Twitter is initialised on every attempt. The login handlers are added only when login is
	/// needed, and both handlers remove them again, so each pair is used for a single attempt.
	/// </summary>
	void ShareOnTwitter()
	{
		if (!m_TwitterIsUploading)
		{
			SocialScreenManager.InitialiseTwitter();
		
			m_TwitterIsUploading = true;
			
			m_TwitterLoadingParent.SetActive(true);
			
			if (TwitterIsLoggedIn())
			{
				StartCoroutine(DoPostOnTwitter());
			}
			else
			{
				TwitterManager.loginSucceededEvent += TwitterLoginSucceededAndroid;
				TwitterManager.loginFailedEvent += TwitterLoginFailed;

				TwitterAndroid.showLoginDialog(false);
			}
		}
		else
		{
			Debug.LogWarning("Cant share on twitter now - you are in the middle of sharing on twitter");
		}
	}
	
	void TwitterLoginSucceededAndroid(string a_String)
	{
		Debug.Log("Twitter login succeded - android! String is [" + a_String + "]. Posting now...");
		TwitterManager.loginSucceededEvent -= TwitterLoginSucceededAndroid;
		TwitterManager.loginFailedEvent -= TwitterLoginFailed;
		StartCoroutine(DoPostOnTwitter());
	}
	
	void TwitterLoginFailed(string a_Error)
	{
		Debug.Log("Twitter login FAILED with error [" + a_Error + "]!");
		TwitterManager.loginSucceededEvent -= TwitterLoginSucceededAndroid;
		TwitterManager.loginFailedEvent -= TwitterLoginFailed;
		m_TwitterIsUploading = false;
		if (m_TwitterLoadingParent != null)
		{
			m_TwitterLoadingParent.SetActive(false);
		}
	}
	
	IEnumerator DoPostOnTwitter()
	{
		System.DateTime currentDate = System.DateTime.Now;
		string date = currentDate.ToShortDateString() + "_" + currentDate.ToLongTimeString();
		date = date.Replace ("/", "-");
		
		string path = Application.persistentDataPath + "/Screenshot" + date + ".png";
		
		m_ScreenshotTaker.EnableCamera();
		m_ScreenshotTaker.EnableSCTDLogo();
		
		// Another yield return null so the camera will be ok to take a photo with!
		yield return null;
		yield return null;
		
		byte[] imageData = m_ScreenshotTaker.SaveScreenshot( null);
		
		m_ScreenshotTaker.DisableCamera();
		m_ScreenshotTaker.DisableSCTDLogo();
		
		if (imageData != null)
		{
			// Create the twitter post string...
			string adjective = "awesome";
			if (!m_GameWon)
				adjective = "abysmal";
			else if (m_PerfectWin)
				adjective = "perfect";
			
			string twitterPostString = "Check out my " + adjective + " defense in #SiegecraftTD! I scored " + HelperFunctions.FormatScore(m_ScoreAchieved) + ".";

			// Added per post and removed by both TwitterPostSucceeded and TwitterPostFailed, and
			// also by OnDestroy.
			TwitterManager.requestDidFinishEvent += TwitterPostSucceededAndroid;
			TwitterManager.requestDidFailEvent += TwitterPostFailed;

			TwitterAndroid.postStatusUpdate(twitterPostString, imageData);
		}
		else
		{
			Debug.LogWarning ("Image data is null - cant upload to twitter!");
			// A fixed reason string routes this through the normal failure path, which resets the
			// busy flag and the spinner.
			TwitterPostFailed("ImageDataIsNull");
		}
	}
	
	void TwitterPostSucceededAndroid(object o)
	{
		TwitterPostSucceeded(o);
	}
	
	/// <summary>
	/// Success removes the post handlers, hides the share button and shows the complete marker, so
	/// Twitter cannot be posted to twice.
	/// </summary>
	void TwitterPostSucceeded(object o)
	{
		TwitterManager.requestDidFinishEvent -= TwitterPostSucceededAndroid;
		TwitterManager.requestDidFailEvent -= TwitterPostFailed;
		m_TwitterIsUploading = false;

		if (m_TwitterButtonParent != null)
			m_TwitterButtonParent.SetActive(false);
		
		if (m_TwitterLoadingParent != null)
			m_TwitterLoadingParent.SetActive(false);
		
		if (m_TwitterCompleteParent != null)
			m_TwitterCompleteParent.SetActive(true);

		HelperFunctions.SharedContentOnSocialMedia();
	}
	
	/// <summary>
	/// Failure leaves the share button visible so the post can be retried.
	/// </summary>
	void TwitterPostFailed(string a_Error)
	{
		Debug.Log("Twitter post failed with error [" + a_Error + "].");
		TwitterManager.requestDidFinishEvent -= TwitterPostSucceededAndroid;
		TwitterManager.requestDidFailEvent -= TwitterPostFailed;
		m_TwitterIsUploading = false;
		
		if (m_TwitterLoadingParent != null)
			m_TwitterLoadingParent.SetActive(false);
	}

	void DoChallengeFriends()
	{
		Debug.Log("Showing challenge friends screen...");
		
		// Prefers the level's own leaderboard ID and falls back to its group ID. With neither,
		// only a warning is logged and no chooser opens.
		string leaderboardID = string.Empty;
		if (LevelSelectScreenManager.m_LevelToLoad != null)
		{
			if (!string.IsNullOrEmpty(LevelSelectScreenManager.m_LevelToLoad.m_GameCenterLeaderboardID))
			{
				leaderboardID = LevelSelectScreenManager.m_LevelToLoad.m_GameCenterLeaderboardID;
			}
			else if (!string.IsNullOrEmpty(LevelSelectScreenManager.m_LevelToLoad.m_GameCenterGroupLeaderboardID))
			{
				leaderboardID = LevelSelectScreenManager.m_LevelToLoad.m_GameCenterGroupLeaderboardID;
			}
		}
		
		if (!string.IsNullOrEmpty(leaderboardID))
		{
			m_ChallengeFriendsChooser.ShowFriendsToChallengeForLeaderboardID(leaderboardID, m_ScoreAchieved);
		}
		else
		{
			Debug.LogWarning("Unable to challenge friends because there is no game center ID attached to this level!");
		}
	}

	void ShowFriendsOnThisLevel()
	{
		DeleteAllClonedPlayers();
		
		UpdatePlayersList();
	}

	/// <summary>
	/// Hides the challenge button and enlarges the friends panel's clip area into the freed space.
	/// Any exception thrown by the panel is caught and ignored, which leaves the button hidden and
	/// the clip unchanged.
	/// </summary>
	void DisableChallengeFriendsButton()
	{
		m_ChallengeFriendsParent.SetActive(false);
		try
		{
			Vector4 newClipRange = m_FriendsScrollPanel.clipRange;
			newClipRange.y = m_BiggerYValue;
			newClipRange.w = m_BiggerYSize;
			m_FriendsScrollPanel.clipRange = newClipRange;
			m_FriendsScrollPanel.Refresh();
		}
		catch
		{
		}		
	}

	void UpdatePlayersList()
	{
		// Hides the whole leaderboard section of this screen.
		m_LeaderboardScoresParent.SetActive(false);
		return;
	}
	
	void UpdatePlayersListAndroid()
	{
		m_NoFriendsParent.SetActive(false);
		m_NoScoresAtThisLevelParent.SetActive(false);
		m_NotSignedInToGameCenterParent.SetActive(false);
		
		DisableChallengeFriendsButton();
	}

	void OnGoogleGamesLevelScoresLoaded(int a_StatusCode, List<GoogleLeaderboard> a_GoogleLeaderboards, List<GoogleLeaderboardScore> a_GoogleScores, int a_MoreResultsIndex)
	{
	}
	
	/// <summary>
	/// Clones the template row under the grid and resets its local scale and position, since
	/// parenting keeps the world transform. The clone is activated because the template may be
	/// inactive, and it is tracked for DeleteAllClonedPlayers.
	/// </summary>
	SingleLevelGameCenterPlayerDetails ClonePlayer()
	{
		GameObject playerGO = Object.Instantiate(m_PlayerToClone.gameObject) as GameObject;
		playerGO.transform.parent = m_DragPanelGrid.transform;
		playerGO.transform.localScale = Vector3.one;
		playerGO.transform.localPosition = Vector3.zero;
		playerGO.SetActive(true);
		
		SingleLevelGameCenterPlayerDetails player = playerGO.GetComponent<SingleLevelGameCenterPlayerDetails>();
		m_ClonedPlayers.Add(player);
		
		return player;
	}

	/// <summary>
	/// Object.Destroy takes effect at the end of the frame, while the list is emptied at once.
	/// Entries that were already destroyed compare equal to null and are skipped.
	/// </summary>
	void DeleteAllClonedPlayers()
	{
		foreach(SingleLevelGameCenterPlayerDetails player in m_ClonedPlayers)
		{
			if (player != null)
			{
				Object.Destroy(player.gameObject);
			}
		}
		
		m_ClonedPlayers.Clear();
	}

	void SignInToGameCenter()
	{
	}

	void SignInToGPG()
	{
	}

}
