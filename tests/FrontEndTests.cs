/*
 * Drives the game's front end inside the EngineHost player and checks what it shows and stores:
 * the loading screen's tickets and text, the HelperFunctions tween, wait, score-packing and Game
 * Center helpers, the level-select map with its nodes, popup and camera, and the Game Center score
 * queue, ranking and local caches. Each test inherits EngineTest's fresh player, and the
 * constructor adds level-name tags and clears two statics that other tests set. Button handlers
 * are reached through SendMessage, input through SetTouches then Step, and asynchronous callbacks
 * through StepUntil with a step limit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests run one at a time under the assembly's CollectionBehavior, because they share static state
/// such as the loading screen events and the level statics.
/// </summary>
public class FrontEndTests : EngineTest
{
	/// <summary>
	/// The same language the base constructor loads, so the tags cached below land in the table
	/// that is already active.
	/// </summary>
	private static readonly I18nLanguage s_English = new I18nLanguage("English", "en_US");

	public FrontEndTests()
	{
		// Gives level IDs 0 to 2 readable names; the map, popup and scene-name tests expect
		// "Meadow", "Forest" and "Castle" from these tags.
		I18nManager.CacheTagsFile(s_English, "Level.0=Meadow\nLevel.1=Forest\nLevel.2=Castle");
		I18nManager.LoadKeysAndTagsForLanguage(s_English, true, true);
		// Both statics outlive a test and change what GetNiceSceneName and the loading text
		// return, so they are cleared before each test.
		LevelSelectScreenManager.m_LevelToLoad = null;
		GameLevelAsyncManager.m_AsyncGameData = null;
	}

	/// <summary>
	/// Completion is keyed by level ID and not by the object. A throwaway LevelLoadData marks the
	/// level done, and a node built later for the same ID reads it back, as the "1 / 3" count test
	/// expects.
	/// </summary>
	private static void SetComplete(int a_LevelID)
	{
		new LevelLoadData { m_LevelID = a_LevelID }.LevelIsComplete = true;
	}

	// ---- Loading screen

	private static LoadingScreen MakeLoadingScreen()
	{
		// Assigned inside the Build lambda, so it must be read only after Build returns.
		LoadingScreen l_Screen = null;
		EngineHost.Build(() => l_Screen = Wire(new GameObject("LoadingScreen").AddComponent<LoadingScreen>()));
		return l_Screen;
	}

	[Fact]
	public void GenericLoadingScreenStaysUntilForciblyHidden()
	{
		// The screen's child objects come from Wire, so m_LoadingScreen, the label and the
		// progress bar exist before any Show call.
		LoadingScreen l_Screen = MakeLoadingScreen();
		int l_Hidden = 0;
		LoadingScreen.LoadingScreenHidden += () => l_Hidden++;
		LoadingScreen.ShowGenericLoadingScreen();
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		Assert.Equal("Loading...", l_Screen.m_LoadingDescriptionText.text);
		Assert.Equal(0f, l_Screen.m_ProgressBar.sliderValue);
		// A scene load and five frames must not dismiss the generic screen; only
		// ForciblyHideLoadingScreen does, and it raises LoadingScreenHidden once.
		Application.LoadLevel("scAnother");
		EngineHost.Step(5);
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		LoadingScreen.ForciblyHideLoadingScreen();
		Assert.False(l_Screen.m_LoadingScreen.activeSelf);
		Assert.Equal(1, l_Hidden);
	}

	[Fact]
	public void TicketsFireTheStageCallbackWhenAllAreBackAndHideAfterGameSetup()
	{
		LoadingScreen l_Screen = MakeLoadingScreen();
		List<LoadingScreen.LoadingStage> l_Stages = new List<LoadingScreen.LoadingStage>();
		int l_Full = 0;
		// Each Show call returns its own ticket. The stage callback runs only when every open
		// ticket for that stage has been handed back, in any order.
		int l_First = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources, l_Stages.Add, () => l_Full++);
		int l_Second = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources);
		Assert.NotEqual(l_First, l_Second);
		// Returning the second ticket first leaves the first one outstanding, so the stage list
		// stays empty.
		LoadingScreen.NotifyLoadingComplete(l_Second);
		Assert.Empty(l_Stages);
		LoadingScreen.NotifyLoadingComplete(l_First);
		Assert.Equal(new[] { LoadingScreen.LoadingStage.LoadingResources }, l_Stages);
		// Finishing the resources stage neither hides the screen nor runs the fully-loaded
		// callback; the test expects both only after the game-setup stage.
		Assert.Equal(0, l_Full);
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);

		// A game-setup ticket returned at once: its stage callback fires, the fully-loaded
		// callback from the first call runs once, and the screen hides.
		LoadingScreen.NotifyLoadingComplete(LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingGameSetup, l_Stages.Add));
		Assert.Equal(LoadingScreen.LoadingStage.LoadingGameSetup, l_Stages.Last());
		Assert.Equal(1, l_Full);
		Assert.False(l_Screen.m_LoadingScreen.activeSelf);

		int l_Next = -1;
		// A new game-setup ticket is opened from inside the resources stage callback. The screen
		// has to stay up until that nested ticket is returned, then the stage list holds three
		// entries.
		LoadingScreen.NotifyLoadingComplete(LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources,
			s => l_Next = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingGameSetup, l_Stages.Add)));
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		LoadingScreen.NotifyLoadingComplete(l_Next);
		Assert.Equal(3, l_Stages.Count);
		Assert.False(l_Screen.m_LoadingScreen.activeSelf);
	}

	[Fact]
	public void LoadingTextProgressAndDatabaseSpinner()
	{
		LoadingScreen l_Screen = MakeLoadingScreen();
		// Known scene names are turned into readable text: "scMainMenu" becomes "Main Menu".
		LoadingScreen.NotifyLoadingScene("scMainMenu");
		Assert.Equal("Loading Main Menu...", l_Screen.m_LoadingDescriptionText.text);
		// While a level is pending, the setting-up text uses its name tag, here Level.1 giving
		// "Forest", and not the scene name.
		LevelSelectScreenManager.m_LevelToLoad = new LevelLoadData { m_LevelNameTag = "Level.1" };
		LoadingScreen.NotifySettingUpScene("scLevel1");
		Assert.Equal("Setting up Forest...", l_Screen.m_LoadingDescriptionText.text);
		LoadingScreen.UpdateProgressBarValue(0.5f);
		Assert.Equal(0.5f, l_Screen.m_ProgressBar.sliderValue);

		// The spinner shows only while checking for updates and is off during downloads. The
		// screen is then force-hidden so no ticket stays open.
		LoadingScreen.ShowDatabaseUpdateLoadingSceen(LoadingScreen.DatabaseUpdateLoadingStage.CheckingForUpdates);
		Assert.True(l_Screen.m_Spinner.activeSelf);
		LoadingScreen.ShowDatabaseUpdateLoadingSceen(LoadingScreen.DatabaseUpdateLoadingStage.DownloadingFiles);
		Assert.False(l_Screen.m_Spinner.activeSelf);
		LoadingScreen.ForciblyHideLoadingScreen();
	}

	// ---- HelperFunctions

	[Fact]
	public void PlayAllTweensCallsBackWhenTheFirstTweenEnds()
	{
		GameObject l_Object = new GameObject("Tweened");
		TweenPosition l_Short = l_Object.AddComponent<TweenPosition>();
		TweenScale l_Long = l_Object.AddComponent<TweenScale>();
		// Both tweens start disabled, so only PlayAllTweens starts them.
		l_Short.enabled = l_Long.enabled = false;
		l_Short.to = new Vector3(10, 0, 0);
		l_Long.duration = 3;
		l_Long.to = new Vector3(2, 2, 2);
		int l_Called = 0;
		// The null entry is skipped. The callback is tied to the first tween to finish, here the
		// shorter position tween, and not to the three-second scale tween.
		HelperFunctions.PlayAllTweens(new UITweener[] { null, l_Short, l_Long }, () => l_Called++);
		EngineHost.Step(20);
		Assert.Equal(0, l_Called);
		// After 35 frames in all, the position tween has reached (10,0,0) and called back once,
		// while the scale tween is still enabled and running.
		EngineHost.Step(15);
		Assert.Equal(1, l_Called);
		Assert.Equal(new Vector3(10, 0, 0), l_Object.transform.localPosition);
		Assert.True(l_Long.enabled);

		// An array of only nulls, or a null array, calls back at once, which moves the count from
		// 1 to 3 without stepping.
		HelperFunctions.PlayAllTweens(new UITweener[] { null }, () => l_Called++);
		HelperFunctions.PlayAllTweens(null, () => l_Called++);
		Assert.Equal(3, l_Called);

		// Calling PlayAllTweens again from inside its own callback on the same tween must still
		// finish, and within five frames it adds exactly one more call.
		HelperFunctions.PlayAllTweens(new UITweener[] { l_Short }, () => HelperFunctions.PlayAllTweens(new UITweener[] { l_Short }, () => l_Called++));
		EngineHost.Step(5);
		Assert.Equal(4, l_Called);
	}

	[Fact]
	public void TweensJumpToTheirEndOrBackToTheirStart()
	{
		GameObject l_Object = new GameObject("Tweened");
		TweenPosition l_Move = l_Object.AddComponent<TweenPosition>();
		l_Move.from = new Vector3(1, 0, 0);
		l_Move.to = new Vector3(5, 0, 0);
		TweenColor l_Colour = l_Object.AddComponent<TweenColor>();
		l_Colour.from = Color.red;
		UIWidget l_Widget = l_Object.AddComponent<UIWidget>();
		TweenAlpha l_Alpha = l_Object.AddComponent<TweenAlpha>();
		l_Alpha.from = 0.25f;
		UIPanel l_Panel = l_Object.AddComponent<UIPanel>();

		// Jumps the move tween to its end value and disables it; the null entry is ignored.
		HelperFunctions.SetAllTweensToComplete(new UITweener[] { l_Move, null });
		Assert.Equal(new Vector3(5, 0, 0), l_Object.transform.localPosition);
		Assert.False(l_Move.enabled);

		// Resets each tween to its from value on the object it drives: position to (1,0,0), the
		// widget colour to red, and the alpha tween's 0.25 onto the UIPanel, not the widget.
		HelperFunctions.DisableTweens(new UITweener[] { l_Move, l_Colour, l_Alpha });
		Assert.Equal(new Vector3(1, 0, 0), l_Object.transform.localPosition);
		Assert.Equal(Color.red, l_Widget.color);
		Assert.Equal(0.25f, l_Panel.alpha);
		// Alpha 1 means the alpha tween did not touch the widget, even though the panel and widget
		// share one object.
		Assert.Equal(1f, l_Widget.alpha);
	}

	[Fact]
	public void PunchScaleShakesThenSettles()
	{
		GameObject l_Object = new GameObject("Punched");
		// Punches toward a scale of 2. After four frames the scale is off target, and after 44 it
		// rests exactly at (2,2,2).
		HelperFunctions.PunchScaleObject(l_Object, 2, 0.5f, 1);
		EngineHost.Step(4);
		Assert.NotEqual(new Vector3(2, 2, 2), l_Object.transform.localScale);
		EngineHost.Step(40);
		Assert.Equal(new Vector3(2, 2, 2), l_Object.transform.localScale);
	}

	/// <summary>
	/// Runs a given wait as a nested coroutine and raises m_Done only after it ends, so a test can
	/// see when the wait is over.
	/// </summary>
	private class Waiter : MonoBehaviour
	{
		public bool m_Done;
		public IEnumerator Wait(IEnumerator a_Wait)
		{
			yield return StartCoroutine(a_Wait);
			m_Done = true;
		}
	}

	[Fact]
	public void RealtimeWaitsRunWhilePausedAndGameTimeWaitsDoNot()
	{
		Waiter l_Real = new GameObject("Real").AddComponent<Waiter>();
		Waiter l_Game = new GameObject("Game").AddComponent<Waiter>();
		// With the time scale at 0, only the realtime wait may finish within 40 frames. The
		// game-time wait needs the scale back at 1.
		Time.timeScale = 0;
		l_Real.StartCoroutine(l_Real.Wait(HelperFunctions.WaitForSecondsRealtime(1)));
		l_Game.StartCoroutine(l_Game.Wait(HelperFunctions.WaitForSecondsGameTime(1)));
		EngineHost.Step(40);
		Assert.True(l_Real.m_Done);
		Assert.False(l_Game.m_Done);
		Time.timeScale = 1;
		EngineHost.Step(40);
		Assert.True(l_Game.m_Done);
	}

	[Fact]
	public void NiceSceneNamesAndScoreText()
	{
		// Known scene names map to fixed text, and an unknown one is returned unchanged unless
		// level data is set.
		Assert.Equal("Realm Overview", HelperFunctions.GetNiceSceneName("scAsync3Player"));
		Assert.Equal("Main Menu", HelperFunctions.GetNiceSceneName("scPrePreMainMenu"));
		Assert.Equal("scLevel9", HelperFunctions.GetNiceSceneName("scLevel9"));
		// The async zone name is used once set, and m_LevelToLoad's name tag wins over it, so
		// "Castle" comes back for the same scene.
		GameLevelAsyncManager.m_AsyncGameData = new AsyncGameData { m_ZoneNameBeingPlayed = "North Keep" };
		Assert.Equal("North Keep", HelperFunctions.GetNiceSceneName("scLevel9"));
		LevelSelectScreenManager.m_LevelToLoad = new LevelLoadData { m_LevelNameTag = "Level.2" };
		Assert.Equal("Castle", HelperFunctions.GetNiceSceneName("scLevel9"));

		// One is singular, and zero and larger values are plural, grouped with commas under the
		// invariant culture the base class sets.
		Assert.Equal("1 Point", HelperFunctions.FormatScore(1));
		Assert.Equal("12,345 Points", HelperFunctions.FormatScore(12345));
		Assert.Equal("0 Points", HelperFunctions.FormatScore(0));
	}

	[Fact]
	public void VibrationIsOnUntilTurnedOffAndHelpOpensTheWebView()
	{
		// Vibration reads as on in fresh preferences until it is set to false.
		Assert.True(HelperFunctions.VibrationEnabled);
		HelperFunctions.VibrationEnabled = false;
		Assert.False(HelperFunctions.VibrationEnabled);
		// The help button opens a web view whose address ends in the help page slug; the Etcetera
		// stub records each address it shows.
		HelperFunctions.OnHelpClicked();
		Assert.EndsWith("siegecraft-td-help", EtceteraAndroid.shownWebViews.Last());
	}

	[Fact]
	public void GroupContextPacksFourSlotsAndTheFifthComesFromTheTotal()
	{
		// Four slots are packed 16 bits each, lowest first, and 70000 is clamped to 65535. The
		// expected value is (0x0000FFFF00030002 << 16) | 1, because << binds tighter than |, which
		// gives 0xFFFF000300020001: slot 0 = 1, slot 1 = 2, slot 2 = 3, slot 3 = 0xFFFF.
		long l_Context = HelperFunctions.GetContextValueFromScores(1, 2, 3, 70000, 9);
		Assert.Equal(0x0000FFFF00030002L << 16 | 1, l_Context);
		// The fifth score is not in the context. It is the total minus the four packed slots:
		// 65550 − (1 + 2 + 3 + 65535) = 9.
		long l_Total = 1 + 2 + 3 + 65535 + 9;
		Assert.Equal(2, HelperFunctions.GetSingleScoreFromContextValue(l_Total, l_Context, 1));
		Assert.Equal(65535, HelperFunctions.GetSingleScoreFromContextValue(l_Total, l_Context, 3));
		Assert.Equal(9, HelperFunctions.GetSingleScoreFromContextValue(l_Total, l_Context, 4));
		// Slot 5 is past the five slots and reads as 0. A negative score gives a context of 0 as a
		// whole.
		Assert.Equal(0, HelperFunctions.GetSingleScoreFromContextValue(l_Total, l_Context, 5));
		Assert.Equal(0, HelperFunctions.GetContextValueFromScores(-5, 0, 0, 0, 0));
	}

	[Fact]
	public void GroupScoreIsSavedPerSlotAndSubmittedAsItsSum()
	{
		new GameObject("Scores").AddComponent<GameCenterScoreRetrievalManager>();
		GameCenterBinding.authenticateLocalPlayer();
		// Slot 0 gets 100 and slot 4 gets 50, and each slot is stored on its own and read back per
		// slot.
		HelperFunctions.SaveScoreForGameCenterGroup("grp.world1", 0, 100);
		HelperFunctions.SaveScoreForGameCenterGroup("grp.world1", 4, 50);
		Assert.Equal(50, HelperFunctions.GetScoreForGameCenterGroup("grp.world1", 4));
		bool? l_Result = null;
		// The submitted value is the sum of the slots, 150, and the context packs slots 0 to 3, so
		// slot 0's 100 shows in the low 16 bits as 100.
		HelperFunctions.SubmitGroupScoreToGameCenter("grp.world1", (r, ok) => l_Result = ok);
		Assert.True(EngineHost.StepUntil(() => l_Result != null, 10));
		Assert.True(l_Result);

		List<GameCenterScore> l_Scores = null;
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer(GameCenterBinding.playerIdentifier(), "grp.world1", (r, s) => l_Scores = s);
		Assert.True(EngineHost.StepUntil(() => l_Scores != null, 10));
		Assert.Equal(150, l_Scores.Single().value);
		// Slot 4's 50 is not in the context, only in the total, so the context equals slot 0's
		// score.
		Assert.Equal(100, l_Scores.Single().context);
	}

	[Fact]
	public void AchievementProgressIsReportedAndCompletionOnlyOnce()
	{
		GameCenterBinding.authenticateLocalPlayer();
		List<string> l_Reported = new List<string>();
		System.Action<string> l_Handler = l_Reported.Add;
		GameCenterManager.reportAchievementFinishedEvent += l_Handler;
		try
		{
			// Progress 50, then 100, then 100 again, then an empty ID. Only two reports reach Game
			// Center: the repeated completion and the empty ID are not sent.
			HelperFunctions.UpdateGameCenterAchievement("grp.kill.orc", 50);
			HelperFunctions.UpdateGameCenterAchievement("grp.kill.orc", 100);
			HelperFunctions.UpdateGameCenterAchievement("grp.kill.orc", 100);
			HelperFunctions.UpdateGameCenterAchievement("", 10);
			EngineHost.Step(3);
			Assert.Equal(2, l_Reported.Count);
			List<GameCenterAchievement> l_Achievements = null;
			System.Action<List<GameCenterAchievement>> l_Loaded = a => l_Achievements = a;
			// Handlers are unsubscribed after use because the Game Center events are static and
			// would otherwise outlive this test.
			GameCenterManager.achievementsLoaded += l_Loaded;
			GameCenterBinding.getAchievements();
			EngineHost.Step(3);
			GameCenterManager.achievementsLoaded -= l_Loaded;
			Assert.True(l_Achievements.Single().completed);
		}
		finally
		{
			GameCenterManager.reportAchievementFinishedEvent -= l_Handler;
		}
	}

	// ---- Level map, nodes, popup and camera

	private LevelSelectScreenManager m_Manager;
	/// <summary>
	/// Set by BuildMap and read by the map, popup and camera tests. They are instance fields, so
	/// each test's fresh fixture starts with them empty.
	/// </summary>
	private SingleLevelPopup m_Popup;
	private LevelSelection[] m_Levels;
	private LevelSelectCameraControl m_Camera;

	/// <summary>
	/// Builds a manager, a popup and a camera, plus a_Levels nodes at x = 0, 10, 20 and so on. Each
	/// node is linked to its neighbours, and one frame is run so the map lays itself out before the
	/// test checks it.
	/// </summary>
	private void BuildMap(int a_Levels)
	{
		EngineHost.Build(() =>
		{
			m_Manager = new GameObject("LevelSelect").AddComponent<LevelSelectScreenManager>();
			m_Manager.gameObject.AddComponent<AudioSource>().clip = new AudioClip();
			m_Popup = new GameObject("Popup").AddComponent<SingleLevelPopup>();
			m_Popup.m_Manager = m_Manager;
			m_Popup.m_PlayerToClone = Wire(new GameObject("Row").AddComponent<SingleLevelGameCenterPlayerDetails>());
			Wire(m_Popup);
			m_Popup.m_HighScoreLabel.m_I18nKeyName = m_Popup.m_HighScoreLabel2.m_I18nKeyName = "Scores.Points";
			m_Manager.m_SingleLevelPopup = m_Popup;
			// The completion array is filled with the real nodes once they exist, so Wire is told
			// to leave it.
			Wire(m_Manager, "m_AllLevelsToCountCompletion");
			m_Manager.m_LevelsCompletedLabel.m_I18nKeyName = "Scores.Points";
			m_Manager.m_TowerSelectParent.SetActive(false);
			m_Manager.m_MainMenuParent.SetActive(false);
			m_Levels = new LevelSelection[a_Levels];
			for (int i = 0; i < a_Levels; i++)
			{
				GameObject l_Node = new GameObject("Node" + i);
				LevelSelection l_Level = new GameObject("Level" + i).AddComponent<LevelSelection>();
				l_Level.transform.parent = l_Node.transform;
				// Nodes sit 10 units apart; the camera tests expect centring on node i to put the
				// camera at x = i * 10.
				l_Node.transform.position = new Vector3(i * 10, 0, 0);
				l_Level.m_ParentGameobject = l_Node;
				l_Level.m_Manager = m_Manager;
				l_Level.m_LevelLoadData = new LevelLoadData { m_LevelID = i, m_LevelNameTag = "Level." + i, m_LevelImageName = "Level" + i, m_SceneToLoad = "scLevel" + i };
				// The neighbour links and the manager are excluded. Otherwise Wire would give each
				// of them a new child component instead of the real node or manager. The first
				// node keeps a null previous link and the last keeps a null next link.
				Wire(l_Level, "m_PreviousLevel", "m_NextLevel", "m_Manager");
				Wire(l_Level.m_LevelSelectionIcons);
				// One path piece per node lets the path-reveal test watch a single object.
				l_Level.m_UnlockPath.m_PathPieces = new[] { new GameObject("Piece" + i) };
				if (i > 0)
				{
					l_Level.m_PreviousLevel = m_Levels[i - 1];
					m_Levels[i - 1].m_NextLevel = l_Level;
				}
				m_Levels[i] = l_Level;
			}
			m_Manager.m_AllLevelsToCountCompletion = m_Levels;
			m_Camera = new GameObject("MapCamera").AddComponent<LevelSelectCameraControl>();
			m_Camera.m_LevelSelectManager = m_Manager;
			m_Camera.m_AllLevels = m_Levels;
			// Caps how far right the camera may rest; the drag test expects it to spring back to
			// this value.
			m_Camera.m_MaxPosX = 30;
			Wire(m_Camera, "m_LevelSelectManager");
			// The multiplayer GUI starts hidden, as it would in the single-player map.
			Wire(m_Camera.m_MultiplayerGUI).m_GUIParent.SetActive(false);
		});
		EngineHost.Step();
	}

	[Fact]
	public void MapCountsCompletionsAndATapOpensThePopupForEasyOrHard()
	{
		// Level 0 is complete before the map is built, so the label counts 1 of the 3 nodes.
		SetComplete(0);
		BuildMap(3);
		Assert.Equal("1 / 3", m_Manager.m_LevelsCompletedLabel.Label.text);
		Assert.False(m_Popup.gameObject.activeSelf);

		// A tap opens the popup with the tapped level's name, turns on the grayscale effect behind
		// it and plays the manager's click sound.
		m_Levels[1].SendMessage("LevelOnClick");
		Assert.True(m_Popup.gameObject.activeSelf);
		Assert.True(m_Manager.m_GrayScaleEffect.enabled);
		Assert.True(m_Manager.GetComponent<AudioSource>().isPlaying);
		Assert.Equal("Forest", m_Popup.m_LevelName.text);

		// Choosing easy stores the level as the one to load, saves its ID under
		// PprefsLastLevelLoadedID, shows tower select, hides the map and turns the grayscale off.
		m_Popup.SendMessage("EasyClicked");
		Assert.False(LevelSelectScreenManager.m_IsLevelHard);
		Assert.Same(m_Levels[1].m_LevelLoadData, LevelSelectScreenManager.m_LevelToLoad);
		Assert.Equal(1, SecurePlayerPrefs.GetInt("PprefsLastLevelLoadedID", -1, false));
		Assert.True(m_Manager.m_TowerSelectParent.activeSelf);
		Assert.False(m_Manager.gameObject.activeSelf);
		Assert.False(m_Manager.m_GrayScaleEffect.enabled);
	}

	[Fact]
	public void BackReturnsToTheMainMenuAndTheUnlockCheatIsRefused()
	{
		BuildMap(2);
		// The cheat is refused here: after the call, level 1 is still locked and level 0 is not
		// complete.
		m_Manager.UnlockAllLevelsCheat();
		Assert.False(m_Levels[1].m_LevelLoadData.LevelIsUnlocked);
		Assert.False(m_Levels[0].m_LevelLoadData.LevelIsComplete);
		m_Manager.SendMessage("BackOnClick");
		Assert.True(m_Manager.m_MainMenuParent.activeSelf);
		Assert.False(m_Manager.gameObject.activeSelf);
	}

	[Fact]
	public void TapAfterADragDoesNotOpenThePopup()
	{
		BuildMap(2);
		// A touch begins, then moves 100 pixels. This is enough to set HasScrolledTooFar, which
		// makes the next tap on a node be ignored.
		EngineHost.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(500, 300) });
		EngineHost.Step();
		EngineHost.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(400, 300), deltaPosition = new Vector2(-100, 0) });
		EngineHost.Step();
		Assert.True(LevelSelectCameraControl.HasScrolledTooFar);
		m_Levels[0].SendMessage("LevelOnClick");
		Assert.False(m_Popup.gameObject.activeSelf);
		// With no touches, the flag clears within three frames, so later taps work again.
		EngineHost.SetTouches();
		EngineHost.Step(3);
		Assert.False(LevelSelectCameraControl.HasScrolledTooFar);
	}

	[Fact]
	public void LockedNodesHideAndUnlockedOnesShowNamePathOnceAndMedals()
	{
		// Level 0 is complete and perfect on hard, which makes level 1 the current level and
		// leaves level 2 locked.
		SetComplete(0);
		new LevelLoadData { m_LevelID = 0 }.LevelIsCompletePerfectHard = true;
		BuildMap(3);
		Assert.True(m_Levels[0].m_ParentGameobject.activeSelf);
		Assert.Equal("Meadow", m_Levels[0].m_LevelSelectionIcons.m_LevelNameLabel.text);
		Assert.True(m_Levels[0].m_LevelSelectionIcons.m_EasyPerfectParent.activeSelf);
		Assert.True(m_Levels[0].m_LevelSelectionIcons.m_HardPerfectParent.activeSelf);
		// The current-level particles show only on the first open level, not on the completed one.
		Assert.False(m_Levels[0].m_CurrentLevelParticlesParent.activeSelf);
		Assert.True(m_Levels[1].m_ParentGameobject.activeSelf);
		Assert.True(m_Levels[1].m_CurrentLevelParticlesParent.activeSelf);
		Assert.False(m_Levels[1].m_LevelSelectionIcons.m_EasyPerfectParent.activeSelf);
		Assert.False(m_Levels[2].m_ParentGameobject.activeSelf);

		// The path into newly opened level 1 starts hidden, appears within ten frames and marks
		// the level as seen.
		GameObject l_Piece = m_Levels[1].m_UnlockPath.m_PathPieces[0];
		Assert.False(l_Piece.activeSelf);
		EngineHost.Step(10);
		Assert.True(l_Piece.activeSelf);
		Assert.True(m_Levels[1].m_LevelLoadData.LevelHasBeenSeen);

		// Toggling the node off and on does not hide the piece again, because the level is already
		// marked as seen.
		m_Levels[1].m_ParentGameobject.SetActive(false);
		m_Levels[1].m_ParentGameobject.SetActive(true);
		Assert.True(l_Piece.activeSelf);
	}

	[Fact]
	public void FriendAvatarsShowTheFriendsOnTheLevelUpToTheMapsCap()
	{
		// Reachability is set before the map is built. Even so, no friend labels show until
		// friends are passed in.
		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		BuildMap(1);
		LevelSelectionPerfectIcons l_Icons = m_Levels[0].m_LevelSelectionIcons;
		l_Icons.m_FriendLabels = new[] { new GameObject("Avatar0").AddComponent<UILabel>(), new GameObject("Avatar1").AddComponent<UILabel>() };
		m_Levels[0].m_ParentGameobject.SetActive(false);
		m_Levels[0].m_ParentGameobject.SetActive(true);
		Assert.False(l_Icons.m_FriendLabels[0].gameObject.activeSelf);

		// The shared count is one below the cap, so of the two friends only Ann gets a label and
		// the second label stays hidden.
		LevelSelectionPerfectIcons.m_CurrentNumFriendsInLevelSelect = LevelSelectionPerfectIcons.MAX_FRIENDS_IN_LEVEL_SELECT - 1;
		l_Icons.ShowFriendsOnThisLevel(new List<GameCenterPlayer> { new GameCenterPlayer { alias = "Ann" }, new GameCenterPlayer { alias = "Bob" } });
		Assert.Equal("Ann", l_Icons.m_FriendLabels[0].text);
		Assert.False(l_Icons.m_FriendLabels[1].gameObject.activeSelf);
	}

	[Fact]
	public void PopupShowsTheLevelsScoreBadgesImageAndGroup()
	{
		BuildMap(1);
		LevelLoadData l_Level = m_Levels[0].m_LevelLoadData;
		// The high score shows as "4,321" through the Scores.Points label. The perfect-easy badge
		// shows and the perfect-hard badge does not.
		l_Level.LevelHighScore = 4321;
		l_Level.LevelIsCompletePerfectEasy = true;
		m_Popup.ShowPopup(l_Level, null);
		Assert.Equal("Meadow", m_Popup.m_LevelName2.text);
		Assert.Equal("4,321", m_Popup.m_HighScoreLabel.Label.text);
		Assert.True(m_Popup.m_PerfectEasyRoot.activeSelf);
		Assert.False(m_Popup.m_PerfectHardRoot.activeSelf);
		Assert.NotNull(m_Popup.m_LevelImageTexture.mainTexture);
		Assert.True(m_Popup.m_PerfectGroup.activeSelf);
		Assert.False(m_Popup.m_EndlessGroup.activeSelf);

		// Endless levels swap the perfect badge group for the endless group on the same popup.
		l_Level.m_IsEndless = true;
		m_Popup.ShowPopup(l_Level, null);
		Assert.True(m_Popup.m_EndlessGroup.activeSelf);
		Assert.False(m_Popup.m_PerfectGroup.activeSelf);
	}

	[Fact]
	public void MapCameraCentresOnTheFirstOpenLevelDragsAndSpringsBack()
	{
		// With levels 0 and 1 done, the first open level is node 2, so the camera starts at 2 × 10
		// = 20.
		SetComplete(0);
		SetComplete(1);
		BuildMap(4);
		Assert.Equal(20, m_Camera.transform.position.x);

		EngineHost.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(500, 300) });
		EngineHost.Step();
		// A drag of −400 pixels moves the camera the other way, one unit per pixel: 20 + 400 =
		// 420, which is past the limit of 30.
		EngineHost.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 300), deltaPosition = new Vector2(-400, 0) });
		EngineHost.Step();
		Assert.Equal(420, m_Camera.transform.position.x);
		EngineHost.SetTouches();
		// After release, 120 frames pull the camera back to m_MaxPosX = 30, checked to two
		// decimals.
		EngineHost.Step(120);
		Assert.Equal(30, m_Camera.transform.position.x, 2);
	}

	[Fact]
	public void MapCameraStartsAtTheLastPlayedLevelWhenAllAreDone()
	{
		SetComplete(0);
		SetComplete(1);
		// Every level is complete, so there is no open level to centre on. The camera uses the
		// last played ID, 0, and stays at x = 0.
		SecurePlayerPrefs.SetInt("PprefsLastLevelLoadedID", 0);
		BuildMap(2);
		Assert.Equal(0, m_Camera.transform.position.x);
	}

	[Fact]
	public void PinchZoomsOnlyWhenBothFingersMove()
	{
		BuildMap(1);
		// One finger moves while the other is stationary, which must not zoom. Zoom starts only
		// when both fingers are in the Moved phase.
		Touch l_A = new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 0), deltaPosition = new Vector2(-1, 0) };
		Touch l_B = new Touch { phase = TouchPhase.Stationary, position = new Vector2(300, 0) };
		EngineHost.SetTouches(l_A, l_B);
		EngineHost.Step();
		Assert.Equal(0, m_Camera.m_ZoomOutPercentage);
		l_B.phase = TouchPhase.Moved;
		l_B.deltaPosition = new Vector2(1, 0);
		EngineHost.SetTouches(l_A, l_B);
		EngineHost.Step();
		// Moving both fingers apart by 1 pixel each sets the zoom-out percentage to 1. The test
		// expects the 3D camera's local y to move to 8 as a result.
		Assert.Equal(1, m_Camera.m_ZoomOutPercentage);
		Assert.Equal(8, m_Camera.m_3DCamera.transform.localPosition.y, 3);
	}

	// ---- Game Center score layer and rows

	[Fact]
	public void FailedReportsAreRetriedFiveTimesThenCalledBack()
	{
		// No authenticateLocalPlayer call here, unlike the tests that expect success, and the
		// report is expected to fail each time.
		new GameObject("Scores").AddComponent<GameCenterScoreRetrievalManager>();
		int l_Submitted = 0;
		System.Action<GameCenterScoreSubmissionRequest> l_Handler = r => l_Submitted++;
		GameCenterScoreRetrievalManager.GameCenterScoreSubmitted += l_Handler;
		bool? l_Result = null;
		GameCenterScoreRetrievalManager.ReportGameCenterScore("lb.0", 10, 0, (r, ok) => l_Result = ok);
		Assert.True(EngineHost.StepUntil(() => l_Result != null, 30));
		GameCenterScoreRetrievalManager.GameCenterScoreSubmitted -= l_Handler;
		Assert.False(l_Result);
		// The submitted event fires on each of the five attempts, and only then does the callback
		// report failure.
		Assert.Equal(5, l_Submitted);
	}

	[Fact]
	public void HighPriorityRetrievalsGoFirstAndOneRunsAtATime()
	{
		new GameObject("Scores").AddComponent<GameCenterScoreRetrievalManager>();
		GameCenterBinding.authenticateLocalPlayer();
		List<string> l_Order = new List<string>();
		// One retrieval runs at a time. A starts at once, and C is high priority, so it goes ahead
		// of B, which was queued earlier.
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer("A", "lb", (r, s) => l_Order.Add(r.m_PlayerID));
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer("B", "lb", (r, s) => l_Order.Add(r.m_PlayerID));
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer("C", "lb", (r, s) => l_Order.Add(r.m_PlayerID), true);
		EngineHost.StepUntil(() => l_Order.Count == 3, 20);
		Assert.Equal(new[] { "A", "C", "B" }, l_Order);
	}

	[Fact]
	public void RankingManagerKeepsTheNewestScoreAndAnswersLookups()
	{
		GameCenterBinding.authenticateLocalPlayer();
		EngineHost.Build(() =>
		{
			new GameObject("Scores").AddComponent<GameCenterScoreRetrievalManager>();
			new GameObject("Ranking").AddComponent<GameCenterAsyncRankingManager>();
		});
		int l_NewData = 0;
		GameCenterAsyncRankingManager.NewScoreDataReceived += () => l_NewData++;
		System.DateTime l_Now = System.DateTime.UtcNow;
		// The same player and leaderboard keep the score with the newest date. The older score of
		// 3 is ignored, and the newer score of 9 replaces 5.
		GameCenterAsyncRankingManager.AddOrUpdateScore(new GameCenterScore { playerId = "P", category = "lb.0", value = 5, date = l_Now });
		GameCenterAsyncRankingManager.AddOrUpdateScore(new GameCenterScore { playerId = "P", category = "lb.0", value = 3, date = l_Now.AddDays(-1) });
		GameCenterAsyncRankingManager.AddOrUpdateScore(new GameCenterScore { playerId = "P", category = "lb.1", value = 7, date = l_Now });
		Assert.Equal(5, GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID("P", "lb.0").value);
		GameCenterAsyncRankingManager.AddOrUpdateScore(new GameCenterScore { playerId = "P", category = "lb.0", value = 9, date = l_Now.AddDays(1) });
		Assert.Equal(9, GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID("P", "lb.0").value);
		Assert.Equal(2, GameCenterAsyncRankingManager.GetScoresForPlayerID("P").Count);
		Assert.Single(GameCenterAsyncRankingManager.GetScoresForLeaderboardID("lb.1"));
		// The event fires on each of the four AddOrUpdateScore calls, including the one whose
		// older score was not kept.
		Assert.Equal(4, l_NewData);

		// A reported score that is read back for the local player goes into the ranking manager,
		// and the "my score" lookups then return it.
		GameCenterBinding.reportScore(42, 0, "lb.0");
		EngineHost.Step(3);
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer(GameCenterBinding.playerIdentifier(), "lb.0");
		EngineHost.Step(3);
		Assert.Equal(42, GameCenterAsyncRankingManager.GetMyScoreForLeaderboardID("lb.0").value);
		Assert.Single(GameCenterAsyncRankingManager.GetMyScores());
		Assert.True(GameCenterAsyncRankingManager.PlayerScoresHaveBeenRetrieved(GameCenterBinding.playerIdentifier()));
	}

	[Fact]
	public void LocalCachesOfPlayersMatchesAndBytesComeBack()
	{
		// The player, match and byte caches are static and work with no manager object in the
		// scene, as the Empty check below confirms. Unknown IDs load as null.
		GameCenterAsyncGameManager.SaveGameCenterPlayerLocally(new GameCenterPlayer { playerId = "G:1", alias = "Ann", isFriend = true });
		Assert.Equal("Ann", GameCenterAsyncGameManager.LoadGameCenterPlayerByIDLocally("G:1").alias);
		Assert.Null(GameCenterAsyncGameManager.LoadGameCenterPlayerByIDLocally("G:2"));

		GKTurnBasedMatch l_Match = new GKTurnBasedMatch { matchId = "M1", status = GKTurnBasedMatchStatus.Ended };
		l_Match.participants.Add(new GKTurnBasedParticipant { playerId = "G:1", matchOutcome = GKTurnBasedMatchOutcome.Won });
		GameCenterAsyncGameManager.SaveGameCenterMatchesLocally(new List<GKTurnBasedMatch> { l_Match });
		GKTurnBasedMatch l_Loaded = GameCenterAsyncGameManager.LoadGameCenterMatchesLocally().Single();
		Assert.Equal(GKTurnBasedMatchOutcome.Won, l_Loaded.participants[0].matchOutcome);

		GameCenterAsyncGameManager.SaveMatchDataLocally(l_Match, new byte[] { 1, 2, 250 });
		Assert.Equal(new byte[] { 1, 2, 250 }, GameCenterAsyncGameManager.LoadMatchDataLocally("M1"));
		Assert.Null(GameCenterAsyncGameManager.LoadMatchDataLocally("M2"));
		// AddGameCenterPlayer is called only after a manager object exists.
		Assert.Empty(Object.FindObjectsOfType<GameCenterAsyncGameManager>());

		new GameObject("GameCenter").AddComponent<GameCenterAsyncGameManager>();
		GameCenterAsyncGameManager.AddGameCenterPlayer(new GameCenterPlayer { playerId = "G:3", alias = "Cy" });
		Assert.Equal("Cy", GameCenterAsyncGameManager.GetAllGameCenterPlayerData().Single().alias);
	}

	[Fact]
	public void LeaderboardRowShowsMeForTheLocalPlayerOnly()
	{
		GameCenterBinding.authenticateLocalPlayer();
		SingleLevelGameCenterPlayerDetails l_Row = Wire(new GameObject("Row").AddComponent<SingleLevelGameCenterPlayerDetails>());
		// A row for the local player's ID shows "Me" and the knight sprite instead of the display
		// name.
		l_Row.Initialise(new GameCenterPlayer { playerId = GameCenterBinding.playerIdentifier(), displayName = "Local" }, new GameCenterScore { value = 5, formattedValue = "5" });
		Assert.Equal("Me", l_Row.m_PlayerName.text);
		Assert.Equal("knight_small", l_Row.m_PlayerImage.spriteName);
		Assert.Equal("5", l_Row.m_PlayerScore.text);

		// Any other player ID shows the display name and the shaman sprite.
		l_Row.Initialise(new GameCenterPlayer { playerId = "G:other", displayName = "Bob" }, new GameCenterScore { value = 7, formattedValue = "7" });
		Assert.Equal("Bob", l_Row.m_PlayerName.text);
		Assert.Equal("shaman_small", l_Row.m_PlayerImage.spriteName);
	}
}
