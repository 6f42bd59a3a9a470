/*
 * Exercises the turn-based multiplayer code against the engine host: the sample game and its byte
 * and tower encodings, the zone-defence score screen and its share buttons, the tower picker, and
 * the map, badge, prompt and screenshot pieces. Most tests build objects inside EngineHost.Build,
 * drive them with SendMessage, then step frames until a state or a scene appears. Several managers
 * keep static state, so the constructor clears it and registers the scenes that loads can reach
 * before every test. BuildDefence and BuildPicker hold the shared setup of the two larger screens
 * and are rebuilt per test.
 */
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class AsyncTests : EngineTest
{
	/// <summary>
	/// Static fields on these managers outlive a single test, so they are cleared first. The three
	/// scenes are registered with no builder so that loads aimed at them, such as the blank scene,
	/// the realm scene and the zone scene, can finish.
	/// </summary>
	public AsyncTests()
	{
		GameLevelAsyncManager.m_AsyncGameData = null;
		GameLevelAsyncManager.m_CurrentGCMatch = null;
		AsyncTowerSelectScreenManager.Towers = null;
		EngineHost.RegisterScene(JALVIBEXApplication.c_BlankSceneName, null);
		EngineHost.RegisterScene("scAsync2Player", null);
		EngineHost.RegisterScene("scZone1", null);
	}

	/// <summary>
	/// The AsyncTester component fills GameLevelAsyncManager.m_AsyncGameData with a fixed sample
	/// game when built; every test that needs game data calls this first.
	/// </summary>
	private static void InstallTesterGame()
	{
		EngineHost.Build(() => new GameObject("Tester").AddComponent<AsyncTester>());
	}

	[Fact]
	public void TesterInstallsItsTwoPlayerSevenZoneGame()
	{
		InstallTesterGame();
		AsyncGameData l_Game = GameLevelAsyncManager.m_AsyncGameData;
		Assert.Equal("UnityEditorGame1", l_Game.m_GameID);
		// The sample game has two players with 10 knights each and seven zones, with zone 0
		// holding 15 sheep and zone 6 owned by player 1.
		Assert.Equal(new[] { 10, 10 }, l_Game.m_Players.Select(p => p.m_Knights));
		Assert.Equal(7, l_Game.m_ZoneData.Length);
		Assert.Equal(15, l_Game.GetLiveZoneData(0).m_NumSheep);
		Assert.Equal(1, l_Game.GetLiveZoneData(6).m_OwnerID);
		Assert.NotNull(l_Game.m_AllScoresForDefending);
		// Zone tower data holds one integer per build slot; in zone 0, slot 25 decodes to a level
		// 2 catapult and slot 22 to a wall.
		TowerTypeAndLevel l_Slot = AsyncGameData.GetTowerTypeAndLevelFromInteger(l_Game.GetLiveZoneData(0).m_ZoneTowerData[25]);
		Assert.Equal(SiegecraftTowerType.Catapult, l_Slot.m_SiegecraftTowerType);
		Assert.Equal(2, l_Slot.m_UpgradeLevel);
		Assert.Equal(SiegecraftTowerType.Wall, AsyncGameData.GetTowerTypeAndLevelFromInteger(l_Game.GetLiveZoneData(0).m_ZoneTowerData[22]).m_SiegecraftTowerType);
	}

	[Fact]
	public void TowerEncodingRoundTripsAndMinusOneIsEmpty()
	{
		// A level 3 catapult is encoded and decoded again and must come back unchanged.
		TowerTypeAndLevel l_Tower = new TowerTypeAndLevel { m_SiegecraftTowerType = SiegecraftTowerType.Catapult, m_UpgradeLevel = 3 };
		TowerTypeAndLevel l_Back = AsyncGameData.GetTowerTypeAndLevelFromInteger(AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel(l_Tower));
		Assert.Equal(l_Tower.m_SiegecraftTowerType, l_Back.m_SiegecraftTowerType);
		Assert.Equal(3, l_Back.m_UpgradeLevel);
		// -1 marks an empty slot. It decodes to the COUNT type, and COUNT encodes back to -1, so
		// empty slots survive a round trip.
		Assert.Equal(SiegecraftTowerType.COUNT, AsyncGameData.GetTowerTypeAndLevelFromInteger(-1).m_SiegecraftTowerType);
		Assert.Equal(-1, AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel(new TowerTypeAndLevel { m_SiegecraftTowerType = SiegecraftTowerType.COUNT }));
	}

	[Fact]
	public void GameBytesRoundTripAndUnreadableBytesAreFlagged()
	{
		InstallTesterGame();
		// The ranked flag and an extra defence score are set before serializing, which checks that
		// both travel through ToBytes and LoadFromBytes along with the zones.
		GameLevelAsyncManager.m_AsyncGameData.m_IsRanked = true;
		GameLevelAsyncManager.m_AsyncGameData.m_AllScoresForDefending.Add(77);
		AsyncGameData l_Copy = new AsyncGameData();
		l_Copy.LoadFromBytes(GameLevelAsyncManager.m_AsyncGameData.ToBytes(), true);
		Assert.True(l_Copy.m_LoadedSuccessfully);
		Assert.True(l_Copy.GameIsRanked);
		// Zone 6 of the sample game holds 20 sheep, so this proves the zone data was copied rather
		// than left at defaults.
		Assert.Equal(20, l_Copy.GetLiveZoneData(6).m_NumSheep);
		Assert.Equal(new[] { 77 }, l_Copy.m_AllScoresForDefending);
		// Three arbitrary bytes are not a valid game; loading them must clear m_LoadedSuccessfully
		// instead of throwing.
		l_Copy.LoadFromBytes(new byte[] { 1, 2, 3 }, false);
		Assert.False(l_Copy.m_LoadedSuccessfully);
	}

	// ---- Zone defence results

	private AsyncScoreScreenManager BuildDefence()
	{
		// Builds a finished zone defence (12 lives, 40 gold, 6 wall resources, 2 tower upgrades,
		// two build slots with one wall under slot 1) and then the score screen that reads it.
		InstallTesterGame();
		AsyncScoreScreenManager l_Screen = null;
		EngineHost.Build(() =>
		{
			GameControl l_Control = new GameObject("GameControl").AddComponent<GameControl>();
			l_Control.m_PlayerLife = 12;
			l_Control.m_Resources = new[] { 40, 6 };
			StatTracker l_Stats = new GameObject("Stats").AddComponent<StatTracker>();
			l_Stats.m_NumTowerUpgrades = 2;
			BuildManager l_Build = new GameObject("Build").AddComponent<BuildManager>();
			l_Build.m_BuildSlots = new[] { new GameObject("Slot0").transform, new GameObject("Slot1").transform };
			UnitTower l_Tower = new GameObject("Wall").AddComponent<UnitTower>();
			l_Tower.transform.parent = l_Build.m_BuildSlots[1];
			l_Stats.m_TowersBuilt.Add(l_Tower);
			l_Screen = Wire(new GameObject("AsyncScore").AddComponent<AsyncScoreScreenManager>());
			// Every prefix/suffix label gets the same key, which is why each row below reads
			// "count = points Points".
			foreach (I18nUILabelPrefixSuffix l_Label in l_Screen.GetComponentsInChildren<I18nUILabelPrefixSuffix>(true)) l_Label.m_I18nKeyName = "Scores.Points";
			Wire(l_Screen.m_ScreenshotTaker);
			// A single button widget is given so the test can watch its alpha once the counting
			// ends.
			l_Screen.m_ButtonWidgets = new[] { l_Screen.m_ContinueButtonParent.AddComponent<UIWidget>() };
		});
		// One frame is stepped so the built components start before the test drives the screen.
		EngineHost.Step();
		return l_Screen;
	}

	[Fact]
	public void ZoneResultsShowTheRowsMultiplierAndCountedTotal()
	{
		AsyncScoreScreenManager l_Screen = BuildDefence();
		l_Screen.ShowScoreScreen(true);
		Assert.True(l_Screen.m_VictoryParent.activeSelf);
		// Each row shows a count and its points. 12 lives give 60, so 5 per life, and 40 gold give
		// 120, so 3 per gold; no enemies were killed, so that row is 0.
		Assert.Equal("0 = 0 Points", l_Screen.m_EnemiesKilledText.Label.text);
		Assert.Equal("12 = 60 Points", l_Screen.m_LivesRemainingText.Label.text);
		Assert.Equal("40 = 120 Points", l_Screen.m_GoldRemainingText.Label.text);
		Assert.Equal("1.00", l_Screen.m_RoundMultiplierText.Label.text);
		// The total counts up over frames, and after 100 frames it must match
		// GetScoreForZoneDefense called with the same inputs.
		EngineHost.Step(100);
		Assert.Equal(GameLevelAsyncManager.GetScoreForZoneDefense(0, 0, 0, 1, 2, 12, 40).ToString(), l_Screen.m_TotalScoreLabel.Label.text);
		// 200 = 60 + 120 + 20, where the 20 comes from the inputs other than lives and gold.
		Assert.Equal("200", l_Screen.m_TotalScoreLabel.Label.text);
		Assert.Equal(1f, l_Screen.m_ButtonWidgets[0].alpha);
		// Changing only the first argument from 0 to 3 drops the same defence to 50 points.
		Assert.Equal(50, GameLevelAsyncManager.GetScoreForZoneDefense(3, 0, 0, 1, 2, 12, 40));
	}

	[Fact]
	public void ContinueWritesTheDefenceIntoTheZoneAndReturnsToTheRealm()
	{
		AsyncScoreScreenManager l_Screen = BuildDefence();
		// Zone 6 is used so that the write can be told apart from zone 0, which is checked below
		// to stay undefended.
		GameLevelAsyncManager.m_AsyncGameData.m_CurrentZoneBeingPlayed = 6;
		l_Screen.ShowScoreScreen(true);
		l_Screen.SendMessage("ContinueOnClick");
		AsyncZoneData l_Zone = GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(6);
		// The zone takes its gold and wall resources from GameControl.m_Resources {40, 6} and its
		// sheep from the 12 remaining lives.
		Assert.Equal(40, l_Zone.m_NumGold);
		Assert.Equal(6, l_Zone.m_NumWallResources);
		Assert.Equal(12, l_Zone.m_NumSheep);
		// There is one entry per build slot: slot 0 is empty (-1) and slot 1 holds the wall,
		// encoded as 0, for one tower in all.
		Assert.Equal(new[] { -1, 0 }, l_Zone.m_ZoneTowerData);
		Assert.Equal(1, l_Zone.m_NumTowers);
		Assert.True(l_Zone.m_HasBeenDefended);
		Assert.False(GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(0).m_HasBeenDefended);
		// The counted total of 200 is appended to the game's defence scores.
		Assert.Equal(new[] { 200 }, GameLevelAsyncManager.m_AsyncGameData.m_AllScoresForDefending);
		// Continuing then moves to the realm scene scAsync2Player within 10 frames.
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "scAsync2Player", 10));
	}

	[Fact]
	public void AsyncScreenFacebookRetryAfterAFailedLoginPostsOnceAndLeavesNoHandlers()
	{
		AsyncScoreScreenManager l_Screen = BuildDefence();
		l_Screen.ShowScoreScreen(true);
		// Reachability has not been set yet, so this first share is expected to fail, with its
		// loading spinner gone after 3 frames.
		l_Screen.SendMessage("ShareOnFacebook");
		EngineHost.Step(3);
		Assert.False(l_Screen.m_FacebookLoadingParent.activeSelf);
		// With reachability set, the second share must log in and post; StepUntil allows up to 20
		// frames for this.
		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		l_Screen.SendMessage("ShareOnFacebook");
		Assert.True(EngineHost.StepUntil(() => l_Screen.m_FacebookCompleteParent.activeSelf, 20));
		EngineHost.Step(5);
		// Exactly one post exists, so the failed attempt posted nothing and the retry posted once.
		Assert.Contains("#SiegecraftTD Multiplayer", Facebook.posts.Single());

		// After the screen is destroyed, a later login must not reach any handler the screen had
		// hooked up. That means no "Logged in to facebook!" line after this point, no second post
		// and no exceptions.
		Object.Destroy(l_Screen.gameObject);
		EngineHost.Step();
		// Only log lines written after this count are checked.
		int l_LogLength = EngineHost.Log.Count;
		FacebookHelper.LoginWithEmailPermissions();
		EngineHost.Step(5);
		Assert.DoesNotContain(EngineHost.Log.Skip(l_LogLength), l_Line => l_Line.Contains("Logged in to facebook!"));
		Assert.Single(Facebook.posts);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AsyncScreenFacebookShareWhenSignedInWithoutPublishPermissionPostsOnce()
	{
		// Logging in beforehand leaves a session with email permissions only; the share must still
		// end in exactly one post with the spinner cleared.
		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		FacebookHelper.LoginWithEmailPermissions();
		EngineHost.Step(3);
		AsyncScoreScreenManager l_Screen = BuildDefence();
		l_Screen.ShowScoreScreen(true);
		l_Screen.SendMessage("ShareOnFacebook");
		Assert.True(EngineHost.StepUntil(() => l_Screen.m_FacebookCompleteParent.activeSelf, 20));
		Assert.Single(Facebook.posts);
		Assert.False(l_Screen.m_FacebookLoadingParent.activeSelf);
	}

	// ---- Tower picker

	private AsyncTowerSelectScreenManager m_Picker;
	/// <summary>
	/// These fields are built afresh by every BuildPicker call; the Next test calls it twice,
	/// replacing them.
	/// </summary>
	private GameLevelAsyncManager m_Manager;
	private UnitTower m_Wall, m_Catapult;

	/// <summary>
	/// Builds a picker with a wall that is always added, an optional catapult, three chosen-tower
	/// slots and one Next widget.
	/// </summary>
	private void BuildPicker()
	{
		InstallTesterGame();
		TowerSelection l_RowPrefab = null;
		// The row prefab is registered with EngineHost.Prefab so the picker can create one row per
		// shown tower.
		EngineHost.Prefab(() =>
		{
			l_RowPrefab = Wire(new GameObject("TowerRow").AddComponent<TowerSelection>(), "m_AsyncManager");
			return l_RowPrefab.gameObject;
		});
		EngineHost.Build(() =>
		{
			m_Wall = new GameObject("WallPrefab").AddComponent<UnitTower>();
			m_Wall.m_IconImageName = "wall";
			m_Catapult = new GameObject("CatapultPrefab").AddComponent<UnitTower>();
			m_Catapult.m_SiegecraftTowerType = SiegecraftTowerType.Catapult;
			m_Catapult.m_IconImageName = "catapult";
			m_Manager = new GameObject("AsyncManager").AddComponent<GameLevelAsyncManager>();
			m_Manager.m_ZoneDefenceScenes = new[] { "scZone1" };
			m_Picker = Wire(new GameObject("TowerPicker").AddComponent<AsyncTowerSelectScreenManager>(), "m_TowerSelectionPrefab", "m_TowerSelectionAsyncRandomPrefab", "m_AsyncManager");
			m_Picker.m_AsyncManager = m_Manager;
			m_Picker.m_TowerSelectionPrefab = l_RowPrefab;
			m_Picker.m_TowerTypesToAlwaysAdd = new[] { m_Wall };
			m_Picker.m_TowerTypesToShow = new List<UnitTower> { m_Wall, m_Catapult };
			m_Picker.m_ChosenTowerIcons = Enumerable.Range(0, 3).Select(i => Wire(new GameObject("Chosen" + i).AddComponent<TowerSelectIcon>())).ToArray();
			m_Picker.m_NextWidgets = new[] { new GameObject("Next").AddComponent<UIWidget>() };
			// Red 0.5 in this fade colour is what the presets test expects on the Next widget once
			// nothing is chosen.
			m_Picker.m_FadeColor = new Color(0.5f, 0.5f, 0.5f, 1);
		});
	}

	/// <summary>
	/// Finds a tower's grid row. Single throws if the grid holds none or more than one, so each
	/// tower must have exactly one row.
	/// </summary>
	private TowerSelection Row(UnitTower a_Tower)
	{
		return m_Picker.m_ScrollingGrid.GetComponentsInChildren<TowerSelection>().Single(r => r.Tower == a_Tower);
	}

	[Fact]
	public void PresetsFillTheFirstSlotsAndPicksStayPackedFromZero()
	{
		BuildPicker();
		Assert.Equal(2, m_Picker.m_ScrollingGrid.GetComponentsInChildren<TowerSelection>().Length);
		// The always-added wall fills slot 0 at build time, leaving slot 1 empty, and
		// m_TowerTypesToShow is left with one entry.
		Assert.Same(m_Wall, m_Picker.m_ChosenTowerIcons[0].SelectedTower.Tower);
		Assert.True(m_Picker.m_ChosenTowerIcons[1].IsEmpty);
		Assert.Single(m_Picker.m_TowerTypesToShow);

		Row(m_Catapult).SendMessage("OnClick");
		// Tapping the catapult row puts it in the next free slot, 1, and marks the row selected.
		Assert.Equal("catapult", m_Picker.m_ChosenTowerIcons[1].m_IconSprite.spriteName);
		Assert.True(Row(m_Catapult).m_SelectedParent.activeSelf);
		// Tapping the wall in slot 0 removes it and the catapult moves down into slot 0, so picks
		// stay packed from zero with no gap.
		m_Picker.m_ChosenTowerIcons[0].SendMessage("OnClick");
		Assert.Same(m_Catapult, m_Picker.m_ChosenTowerIcons[0].SelectedTower.Tower);
		Assert.True(m_Picker.m_ChosenTowerIcons[1].IsEmpty);
		Assert.False(Row(m_Wall).m_SelectedParent.activeSelf);

		// Tapping a selected row again removes its tower. With no towers chosen, the Next widget
		// takes the fade colour, red 0.5.
		Row(m_Catapult).SendMessage("OnClick");
		Assert.True(m_Picker.m_ChosenTowerIcons[0].IsEmpty);
		Assert.Equal(0.5f, m_Picker.m_NextWidgets[0].color.r);
	}

	[Fact]
	public void NextStoresTheChosenTowersAndStartsTheZoneOrRefusesWithNone()
	{
		BuildPicker();
		// With the wall preset and the catapult picked, Next stores both in that order in the
		// static Towers and loads the only zone scene.
		Row(m_Catapult).SendMessage("OnClick");
		m_Picker.SendMessage("NextOnClick");
		Assert.Equal(new[] { m_Wall, m_Catapult }, AsyncTowerSelectScreenManager.Towers);
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "scZone1", 10));

		// A fresh picker is built with Towers reset and the selection cleared. Next must then
		// refuse, leaving Towers null and logging a warning, and Back hides the picker.
		BuildPicker();
		AsyncTowerSelectScreenManager.Towers = null;
		m_Picker.ClearCurrentSelection();
		Assert.True(m_Picker.m_ChosenTowerIcons[0].IsEmpty);
		m_Picker.SendMessage("NextOnClick");
		Assert.Null(AsyncTowerSelectScreenManager.Towers);
		Assert.Contains(EngineHost.Log, l => l.StartsWith("Warning: Trying to continue without selecting any towers"));
		m_Picker.SendMessage("BackOnClick");
		Assert.False(m_Picker.gameObject.activeSelf);
	}

	[Fact]
	public void SavedChoiceRestoresPresetsAndOptionalTowers()
	{
		BuildPicker();
		// The saved types are matched to the picker's tower prefabs in the given order, catapult
		// then wall, whether preset or optional, and none is reported missing.
		m_Picker.PopulateSelectedTowersFromAsyncData(new[] { SiegecraftTowerType.Catapult, SiegecraftTowerType.Wall });
		Assert.Equal(new[] { m_Catapult, m_Wall }, AsyncTowerSelectScreenManager.Towers);
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error: Could not find tower"));
	}

	// ---- Map parts

	[Fact]
	public void UnitsWanderBetweenAllowedWaypointsAndSway()
	{
		// There are three waypoints: 0 at the origin, 1 at (2,0,0) and 2 at (0,0,2). The link
		// between 1 and 2 is forbidden.
		Transform[] l_Points = Enumerable.Range(0, 3).Select(i => new GameObject("Point" + i).transform).ToArray();
		l_Points[1].position = new Vector3(2, 0, 0);
		l_Points[2].position = new Vector3(0, 0, 2);
		AsyncUnitWanderer l_Unit = null;
		EngineHost.Build(() =>
		{
			l_Unit = Wire(new GameObject("Unit").AddComponent<AsyncUnitWanderer>(), "m_Waypoints");
			l_Unit.m_Waypoints = l_Points;
			l_Unit.m_InvalidWaypointConnections = new List<TransformPair> { new TransformPair { m_Transform1 = l_Points[1], m_Transform2 = l_Points[2] } };
			// Equal minimum and maximum waits fix every pause at 0.5 s.
			l_Unit.m_MinWaitTime = l_Unit.m_MaxWaitTime = 0.5f;
		});
		// After one frame the unit must be waiting on one of the waypoints.
		EngineHost.Step();
		Assert.Equal(AsyncUnitWanderer.AsyncUnitState.Waiting, l_Unit.m_State);
		Assert.Contains(l_Points, p => p.position == l_Unit.m_UnitTransform.position);
		List<int> l_Visited = new List<int>();
		// The loop takes 0.05 s steps, at most 2000 of them (100 s), and records each new waypoint
		// the unit waits on until there are eight; consecutive repeats are skipped. A sqrMagnitude
		// under 0.01 means within 0.1 units.
		for (int i = 0; i < 2000 && l_Visited.Count < 8; i++)
		{
			EngineHost.Step(1, 0.05f);
			int l_At = System.Array.FindIndex(l_Points, p => (p.position - l_Unit.m_UnitTransform.position).sqrMagnitude < 0.01f);
			if (l_At >= 0 && l_Unit.m_State == AsyncUnitWanderer.AsyncUnitState.Waiting && (l_Visited.Count == 0 || l_Visited.Last() != l_At)) l_Visited.Add(l_At);
		}
		Assert.True(l_Visited.Count >= 4);
		for (int i = 1; i < l_Visited.Count; i++)
		{
			// Indices sum to 3 only for the pair 1 and 2, since 0 with 1 or 2 gives 1 or 2. A sum
			// of 3 between consecutive visits therefore means the forbidden link was walked.
			Assert.False(l_Visited[i - 1] + l_Visited[i] == 3, "walked between the blocked pair");
		}

		// The count label, its alpha and the object's active state are driven directly through the
		// unit's own methods.
		l_Unit.SetCountLabel(7);
		l_Unit.SetAlpha(0.5f);
		Assert.Equal("7", l_Unit.m_CountLabel.text);
		Assert.Equal(0.5f, l_Unit.m_CountLabel.alpha);
		l_Unit.Deactivate();
		Assert.False(l_Unit.gameObject.activeSelf);
		l_Unit.Activate();
		Assert.True(l_Unit.gameObject.activeSelf);
	}

	/// <summary>
	/// Builds a player panel with one turn-arrow object parented under it.
	/// </summary>
	private static PlayerWrapper Panel(string a_Name)
	{
		PlayerWrapper l_Panel = Wire(new GameObject(a_Name).AddComponent<PlayerWrapper>());
		l_Panel.m_CurrentPlayersTurnGameObjects = new[] { new GameObject(a_Name + "Arrow") };
		l_Panel.m_CurrentPlayersTurnGameObjects[0].transform.parent = l_Panel.transform;
		return l_Panel;
	}

	[Fact]
	public void ScreenshotPanelsCopyTheLivePanels()
	{
		PlayerWrapper l_Live = null, l_Shot = null;
		AsyncScreenshotHelper l_Helper = null;
		EngineHost.Build(() =>
		{
			l_Live = Panel("Live");
			l_Shot = Panel("Shot");
			// The live panels are reached through AsyncReferenceHelper.m_PlayerData and the copies
			// through AsyncScreenshotHelper.m_ScreenshotPlayerData; the static calls below are
			// expected to find both.
			new GameObject("References").AddComponent<AsyncReferenceHelper>().m_PlayerData = new[] { l_Live };
			l_Helper = new GameObject("ScreenshotHelper").AddComponent<AsyncScreenshotHelper>();
			l_Helper.m_ScreenshotPlayerData = new[] { l_Shot };
			l_Helper.m_ScreenshotCamera = new GameObject("ScreenshotCamera");
		});
		// The name, score text, simple-view position and active state, and the turn arrow are all
		// changed on the live panel and must all appear on the copy.
		l_Live.m_DetailedPlayerNameLabel.text = "Ann";
		l_Live.m_DetailedPlayerScoreLabel.text = "1,200";
		l_Live.m_SimpleViewParent.transform.localPosition = new Vector3(4, 5, 0);
		l_Live.m_SimpleViewParent.SetActive(false);
		l_Live.m_CurrentPlayersTurnGameObjects[0].SetActive(false);
		AsyncScreenshotHelper.UpdatePlayerData();
		Assert.Equal("Ann", l_Shot.m_DetailedPlayerNameLabel.text);
		Assert.Equal("1,200", l_Shot.m_DetailedPlayerScoreLabel.text);
		Assert.Equal(new Vector3(4, 5, 0), l_Shot.m_SimpleViewParent.transform.localPosition);
		Assert.False(l_Shot.m_SimpleViewParent.activeSelf);
		Assert.False(l_Shot.m_CurrentPlayersTurnGameObjects[0].activeSelf);
		AsyncScreenshotHelper.DisableScreenshotCamera();
		Assert.False(l_Helper.m_ScreenshotCamera.activeSelf);
		AsyncScreenshotHelper.EnableScreenshotCamera();
		Assert.True(l_Helper.m_ScreenshotCamera.activeSelf);
	}

	[Fact]
	public void NameEntryDefaultsCapsAtFifteenAndHandsTheNameOnce()
	{
		HotseatPlayerNameEntry l_Entry = null;
		EngineHost.Build(() =>
		{
			l_Entry = Wire(new GameObject("NameEntry").AddComponent<HotseatPlayerNameEntry>());
			l_Entry.m_Description.m_I18nKeyName = "Scores.Points";
		});
		// The entry root starts hidden.
		Assert.False(l_Entry.m_Root.activeSelf);
		List<string> l_Names = new List<string>();
		// Player index 1 gives the default name "Player 2" and the description label "2".
		l_Entry.ShowNameEntry(1, l_Names.Add);
		Assert.True(l_Entry.m_Root.activeSelf);
		Assert.Equal("Player 2", l_Entry.InputText);
		Assert.Equal("2", l_Entry.m_Description.Label.text);
		// The label is cleared and selected so that the typed string goes into it.
		l_Entry.m_InputLabel.text = "";
		l_Entry.m_InputLabel.selected = true;
		// A 22-character string is typed, and the input keeps only its first 15 characters.
		EngineHost.SetInputString("Sir Lancelot the Brave");
		EngineHost.Step();
		Assert.Equal("Sir Lancelot th", l_Entry.InputText);
		// Submitting twice hands the name to the callback only once and hides the root.
		l_Entry.SendMessage("OnClickSubmit");
		l_Entry.SendMessage("OnClickSubmit");
		Assert.Equal(new[] { "Sir Lancelot th" }, l_Names);
		Assert.False(l_Entry.m_Root.activeSelf);
	}

	[Fact]
	public void PlayerBadgeAndZoneArrows()
	{
		MultiplayerGamePlayerView l_View = new MultiplayerGamePlayerView
		{
			m_PlayerRoot = new GameObject("Badge"), m_PlayerName = new GameObject("Name").AddComponent<UILabel>(),
			m_Active = new GameObject("Active"), m_Idle = new GameObject("Idle"), m_RIP = new GameObject("RIP"), m_Disabled = new GameObject("Disabled"),
		};
		// With these flags Show turns Active on and Idle off. The second flag set turns RIP on and
		// Active off, and Hide turns Disabled on and RIP off.
		l_View.Show("Ann", true, false, true);
		Assert.Equal("Ann", l_View.m_PlayerName.text);
		Assert.True(l_View.m_Active.activeSelf);
		Assert.False(l_View.m_Idle.activeSelf);
		l_View.Show("Bob", false, true, true);
		Assert.True(l_View.m_RIP.activeSelf);
		Assert.False(l_View.m_Active.activeSelf);
		l_View.Hide();
		Assert.True(l_View.m_Disabled.activeSelf);
		Assert.False(l_View.m_RIP.activeSelf);

		ConnectedZoneData l_Link = new ConnectedZoneData { m_AttackArrow = new GameObject("Arrow") };
		l_Link.m_AttackArrowMeshRenderer = l_Link.m_AttackArrow.AddComponent<MeshRenderer>();
		l_Link.m_AttackArrowMeshRenderer.sharedMaterials = new[] { new Material(), new Material() };
		l_Link.m_AttackArrow.transform.position = new Vector3(10, 0, 0);
		// Every material on the arrow's renderer gets the colour.
		l_Link.SetArrowColor(Color.red);
		Assert.All(l_Link.m_AttackArrowMeshRenderer.materials, m => Assert.Equal(Color.red, m.color));
		// For an arrow at x = 10, the start and end lie 1.5 units on either side (11.5 and 8.5)
		// and the middle is the arrow's own position.
		Assert.Equal(new Vector3(11.5f, 0, 0), l_Link.ArrowStartPosition);
		Assert.Equal(new Vector3(10, 0, 0), l_Link.ArrowMiddlePosition);
		Assert.Equal(new Vector3(8.5f, 0, 0), l_Link.ArrowEndPosition);
	}

	[Fact]
	public void GoldAndKnightPromptsPulseFireOnTapAndTellTheZone()
	{
		MultiplayerZone l_Zone = null;
		EngineHost.Build(() =>
		{
			l_Zone = new GameObject("Zone").AddComponent<MultiplayerZone>();
			l_Zone.m_GoldCollectionDisplay = Wire(new GameObject("GoldCart").AddComponent<GoldCollectionDisplay>(), "m_MultiplayerZone");
			l_Zone.m_KnightTrainedCollectionDisplay = Wire(new GameObject("Knights").AddComponent<KnightTrainedCollectionDisplay>(), "m_MultiplayerZone");
		});
		GoldCollectionDisplay l_Gold = l_Zone.m_GoldCollectionDisplay;
		// A shown prompt pulses, so after 5 frames the cart is scaled above 1.
		l_Gold.Show();
		EngineHost.Step(5);
		Assert.True(l_Gold.m_MineCartParent.transform.localScale.x > 1);
		Assert.False(l_Gold.HasBeenPressed);
		// Pressing marks the prompt pressed and hides its tapping part. Within 40 frames the
		// zone's m_GoldCollected is set and the prompt deactivates itself.
		l_Gold.SendMessage("OnPress", true);
		Assert.True(l_Gold.HasBeenPressed);
		Assert.False(l_Gold.m_RequiresTappingParent.activeSelf);
		EngineHost.Step(40);
		Assert.True(l_Zone.m_GoldCollected);
		Assert.False(l_Gold.gameObject.activeSelf);

		KnightTrainedCollectionDisplay l_Knights = l_Zone.m_KnightTrainedCollectionDisplay;
		// The knight prompt shows the trained count as "+4". Pressing brings its label to full
		// alpha, and 40 frames later the zone is told.
		l_Knights.Show(4);
		Assert.Equal("+4", l_Knights.m_KnightCountLabel.text);
		l_Knights.SendMessage("OnPress", true);
		Assert.Equal(1f, l_Knights.m_KnightCountLabel.alpha);
		EngineHost.Step(40);
		Assert.True(l_Zone.m_KnightsCollected);
		Assert.False(l_Knights.gameObject.activeSelf);

		// FinishImmediately skips the animation: the zone flag is set and the prompt hidden within
		// the same call.
		l_Zone.m_GoldCollected = false;
		l_Gold.Show();
		l_Gold.FinishImmediately();
		Assert.True(l_Zone.m_GoldCollected);
		Assert.False(l_Gold.gameObject.activeSelf);
	}

	[Fact]
	public void SharingTheMatchMarksItSharedSoTheButtonsStayDone()
	{
		// Reachability is set and a match with id M7 is current, so both shares can succeed.
		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		GameLevelAsyncManager.m_CurrentGCMatch = new GKTurnBasedMatch { matchId = "M7" };
		MultiplayerSocialManager l_Social = null;
		EngineHost.Build(() =>
		{
			l_Social = Wire(new GameObject("MultiplayerSocial").AddComponent<MultiplayerSocialManager>(), "m_Manager");
			Wire(l_Social.m_ScreenshotTaker);
		});
		Assert.True(l_Social.m_FacebookButtonParent.activeSelf);
		l_Social.SendMessage("ShareOnFacebook");
		l_Social.SendMessage("ShareOnTwitter");
		// The two shares may complete in either order within 30 frames, leaving one Facebook post
		// and one Twitter request.
		Assert.True(EngineHost.StepUntil(() => l_Social.m_FacebookCompleteParent.activeSelf && l_Social.m_TwitterCompleteParent.activeSelf, 30));
		Assert.Single(Facebook.posts);
		Assert.Single(TwitterAndroid.requests);

		// Reactivating the object makes it re-read the shared state for the current match, so the
		// Facebook button is hidden and Twitter is shown as done.
		l_Social.gameObject.SetActive(false);
		l_Social.gameObject.SetActive(true);
		Assert.False(l_Social.m_FacebookButtonParent.activeSelf);
		Assert.True(l_Social.m_TwitterCompleteParent.activeSelf);
		// A different match id has no shared mark, so the Facebook button comes back.
		GameLevelAsyncManager.m_CurrentGCMatch = new GKTurnBasedMatch { matchId = "M8" };
		l_Social.gameObject.SetActive(false);
		l_Social.gameObject.SetActive(true);
		Assert.True(l_Social.m_FacebookButtonParent.activeSelf);
	}

	[Fact]
	public void AFailedMatchShareClearsTheSpinnerAndMarksNothing()
	{
		// Reachability is left unset, so both shares are expected to fail.
		GameLevelAsyncManager.m_CurrentGCMatch = new GKTurnBasedMatch { matchId = "M9" };
		MultiplayerSocialManager l_Social = null;
		EngineHost.Build(() =>
		{
			l_Social = Wire(new GameObject("MultiplayerSocial").AddComponent<MultiplayerSocialManager>(), "m_Manager");
			Wire(l_Social.m_ScreenshotTaker);
		});
		l_Social.SendMessage("ShareOnFacebook");
		l_Social.SendMessage("ShareOnTwitter");
		EngineHost.Step(5);
		Assert.False(l_Social.m_FacebookLoadingParent.activeSelf);
		Assert.False(l_Social.m_TwitterLoadingParent.activeSelf);
		Assert.True(l_Social.m_FacebookButtonParent.activeSelf);
		// The test reads the shared mark per match under "MPSharedFB" plus the match id; a failed
		// share must leave it at 0.
		Assert.Equal(0, SecurePlayerPrefsiCloud.GetInt("MPSharedFB" + "M9", 0, false));
	}
}
