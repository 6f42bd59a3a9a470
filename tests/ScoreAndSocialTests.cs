/*
 * Drives the score screen, a short playable level and the social sharing flows through EngineHost,
 * asserting what the player sees. Most tests first build the level objects inside one
 * EngineHost.Build, then the score screen, then call ShowScoreScreen or send a button message and
 * step frames until the expected state appears. The constructor resets the static level-select and
 * async state, and m_Screen and m_Stats are filled in by the builders, so BuildLevel must run
 * before anything reads m_Stats. Sharing results are read back from the Facebook.posts and
 * TwitterAndroid.requests lists.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class ScoreAndSocialTests : EngineTest
{
	private ScoreScreenManager m_Screen;
	private StatTracker m_Stats;

	/// <summary>
	/// xUnit makes a new instance for every test, so this constructor resets the shared static
	/// state before each one: no async game data, easy difficulty, and level 5, whose only
	/// leaderboard is a group one.
	/// </summary>
	public ScoreAndSocialTests()
	{
		GameLevelAsyncManager.m_AsyncGameData = null;
		LevelSelectScreenManager.m_IsLevelHard = false;
		LevelSelectScreenManager.m_LevelToLoad = new LevelLoadData { m_LevelID = 5, m_SceneToLoad = "scLevel5", m_GameCenterGroupLeaderboardID = "grp.world2" };
	}

	// The level as it ends: 20 lives from 20, 100 gold, 2 of the second resource, 3 kills, 2 towers
	// built and one upgraded.
	private void BuildLevel(int a_LivesLost = 0, int a_TowersSold = 0)
	{
		BuildLevelObjects(null);
		// Each creep has an empty reward, so the kills leave gold at 100, and 100 damage finishes
		// it, giving the three kills the score screen shows.
		for (int i = 0; i < 3; i++)
		{
			UnitCreep l_Creep = new GameObject("Creep").AddComponent<UnitCreep>();
			l_Creep.m_Reward = new int[0];
			l_Creep.ApplyDamage(100, 0);
		}
		UnitTower l_Tower = new GameObject("Tower").AddComponent<UnitTower>();
		l_Tower.CompleteBuild(false);
		new GameObject("Tower").AddComponent<UnitTower>().CompleteBuild(false);
		// Completing the first tower's build again with true counts as its upgrade, after the
		// second tower's plain build.
		l_Tower.CompleteBuild(true);
		// Sales are counted by list length, so the same tower is added once per sale; m_Stats is
		// only set inside BuildLevelObjects, which is why this comes after it.
		for (int i = 0; i < a_TowersSold; i++) m_Stats.m_TowersDestroyed.Add(l_Tower);
		if (a_LivesLost > 0) GameControl.PlayerLoseLife(a_LivesLost);
	}

	// The level's objects; a_More adds its own to them in the same build.
	private SpawnManager BuildLevelObjects(System.Action<GameControl, SpawnManager> a_More)
	{
		// Assigned inside the build callback and returned afterwards, which relies on
		// EngineHost.Build having run the callback before it returns.
		SpawnManager l_Spawner = null;
		EngineHost.Build(() =>
		{
			GameControl l_Control = new GameObject("GameControl").AddComponent<GameControl>();
			l_Control.m_Resources = new[] { 100, 2 };
			l_Spawner = new GameObject("Spawner").AddComponent<SpawnManager>();
			new GameObject("SuperWeapon").AddComponent<SuperWeaponManager>();
			m_Stats = new GameObject("Stats").AddComponent<StatTracker>();
			// Three experience levels: the first unlocks the catapult, the second the wall, the
			// third nothing; the experience test expects the catapult's icon as the next unlock.
			new GameObject("Experience").AddComponent<ExperienceManager>().m_LevelUnlockables = new[]
			{
				new LevelUnlockables { m_UnlockedTowers = new[] { SiegecraftTowerType.Catapult } },
				new LevelUnlockables { m_UnlockedTowers = new[] { SiegecraftTowerType.Wall } },
				new LevelUnlockables(),
			};
			// The only tower prefab, so the catapult is the one type whose icon name can be found.
			UnitTower l_Catapult = new GameObject("CatapultPrefab").AddComponent<UnitTower>();
			l_Catapult.m_SiegecraftTowerType = SiegecraftTowerType.Catapult;
			l_Catapult.m_IconImageName = "catapult_icon";
			new GameObject("TowerPrefabs").AddComponent<TowerPrefabManager>().m_TowerPrefabs = new[] { l_Catapult };
			// Runs inside the same build, so the caller's extra objects exist alongside the
			// control and spawner when they start.
			if (a_More != null) a_More(l_Control, l_Spawner);
		});
		return l_Spawner;
	}

	// A level to play, reached from item select with the loading screen up: 3 lives, two waves of two
	// creeps (5 gold each) on a three-point path, a gate, and a tower beside the path if asked.
	private LoadingScreen m_Loading;
	private GateDestroyer m_Gate;

	private SpawnManager BuildPlayableLevel(bool a_WithTower)
	{
		// The loading screen is built and shown before the level; the assert after BuildScreen
		// checks that bringing up the score screen hides it.
		EngineHost.Build(() => m_Loading = Wire(new GameObject("LoadingScreen").AddComponent<LoadingScreen>()));
		LoadingScreen.ShowGenericLoadingScreen();
		GameObject l_CreepPrefab = EngineHost.Prefab(() =>
		{
			GameObject l_Creep = new GameObject("Creep");
			l_Creep.AddComponent<SphereCollider>();
			// Each creep pays 5 gold: four killed creeps take gold from 100 to 120, the figure the
			// victory test expects.
			l_Creep.AddComponent<UnitCreep>().m_Reward = new[] { 5 };
			return l_Creep;
		});
		SpawnManager l_Spawner = BuildLevelObjects((l_Control, l_Level) =>
		{
			// Three lives against four creeps, so without a tower the creeps that get through use
			// them all up.
			l_Control.m_PlayerLife = 3;
			Wire(new GameObject("UInGUI").AddComponent<UInGUI>());
			m_Gate = Wire(new GameObject("Gate").AddComponent<GateDestroyer>());
			m_Gate.m_DoorBrokenBits = new GameObject[0];
			l_Level.m_Waves = new[] { new SpawnManager.Wave { m_CreepPrefab = l_CreepPrefab, m_Count = 2 }, new SpawnManager.Wave { m_CreepPrefab = l_CreepPrefab, m_Count = 2 } };
			// Waypoints at (0,0,0), (10,0,0) and (10,0,10) become the path's transforms in that
			// order.
			l_Level.m_Path = new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10) }.Select(p => new GameObject("Waypoint") { transform = { position = p } }.transform).ToArray();
			l_Level.m_WaveNumberPopup = Wire(new GameObject("WavePopup").AddComponent<WaveNumberPopup>());
			l_Level.m_WaveNumberPopup.m_WaveNumberLabel.m_I18nKeyName = "Scores.Points";
			// The popup starts hidden; the victory test expects it shown with "1" once spawning
			// begins.
			l_Level.m_WaveNumberPopup.gameObject.SetActive(false);
			if (a_WithTower)
			{
				UnitTower l_Tower = new GameObject("Tower").AddComponent<UnitTower>();
				// At (5,0,2) the tower sits 2 units from the first leg of the path, inside its
				// range of 4, so it can hit creeps walking that leg.
				l_Tower.transform.position = new Vector3(5, 0, 2);
				l_Tower.m_Range = 4;
				l_Tower.m_Damage = 5;
				l_Tower.m_FireInterval = 0.5f;
			}
		});
		BuildScreen();
		Assert.False(m_Loading.m_LoadingScreen.activeSelf);
		// Spawning is started by a message to the helper component rather than by a direct call on
		// the spawner.
		new GameObject("Helper").AddComponent<AdventureFrameworkHelper>().SendMessage("StartSpawning");
		return l_Spawner;
	}

	[Fact]
	public void ALevelPlaysItsWavesAndItsTowerKillsToVictory()
	{
		SpawnManager l_Spawner = BuildPlayableLevel(true);
		Assert.True(l_Spawner.m_WaveNumberPopup.gameObject.activeSelf);
		Assert.Equal("1", l_Spawner.m_WaveNumberPopup.m_WaveNumberLabel.Label.text);
		// Waits up to 1000 frames for the second wave; by then the popup reads "2" and the first
		// wave's two creeps are dead.
		Assert.True(EngineHost.StepUntil(() => SpawnManager.GetCurrentWave() == 1, 1000));
		Assert.Equal("2", l_Spawner.m_WaveNumberPopup.m_WaveNumberLabel.Label.text);
		Assert.Equal(2, m_Stats.m_UnitsKilled.Count);
		// The wait ends once the failure half is hidden; the next line checks that it was the
		// victory half that remained.
		Assert.True(EngineHost.StepUntil(() => !m_Screen.m_FailureParent.activeSelf, 1000));
		Assert.True(m_Screen.m_VictoryParent.activeSelf);
		Assert.Equal(4, m_Stats.m_UnitsKilled.Count);
		// 100 starting gold plus four kills at 5 each.
		Assert.Equal(120, GameControl.GetResourceVal(0));
		Assert.Equal(3, GameControl.GetPlayerLife());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CreepsThatReachTheEndCostALifeEachUntilTheLevelIsLost()
	{
		BuildPlayableLevel(false);
		// Without a tower the first creep to reach the end drops lives from 3 to 2 and shows the
		// broken gate.
		Assert.True(EngineHost.StepUntil(() => GameControl.GetPlayerLife() < 3, 1000));
		Assert.Equal(2, GameControl.GetPlayerLife());
		Assert.True(m_Gate.m_DoorBroken.activeSelf);
		// Mirror of the victory wait: the loop stops when the victory half is hidden, and then the
		// failure half must be on.
		Assert.True(EngineHost.StepUntil(() => !m_Screen.m_VictoryParent.activeSelf, 1000));
		Assert.True(m_Screen.m_FailureParent.activeSelf);
		Assert.Equal(0, GameControl.GetPlayerLife());
		// The level is lost during the second wave (index 1), with no kills and gold untouched at
		// 100.
		Assert.Equal(1, SpawnManager.GetCurrentWave());
		Assert.Equal(100, GameControl.GetResourceVal(0));
		Assert.Empty(m_Stats.m_UnitsKilled);
	}

	private void BuildScreen()
	{
		EngineHost.Build(() =>
		{
			m_Screen = Wire(new GameObject("ScoreScreen").AddComponent<ScoreScreenManager>());
			// The true argument takes in inactive children too, so every label, shown or not, gets
			// a key.
			foreach (I18nUILabelPrefixSuffix l_Label in m_Screen.GetComponentsInChildren<I18nUILabelPrefixSuffix>(true)) l_Label.m_I18nKeyName = "Scores.Points";
			Wire(m_Screen.m_ExperienceBar);
			// The bar drives the progress transform, whose x scale the experience test reads.
			m_Screen.m_ExperienceBar.m_Bar = m_Screen.m_ProgressBarTransform;
			Wire(m_Screen.m_ScreenshotTaker);
			m_Screen.m_FireworksManager.m_Fireworks = new[] { new GameObject("Firework").AddComponent<ParticleSystem>() };
			// The firework loops, so it is still playing when the experience test checks it after
			// the count-up.
			m_Screen.m_FireworksManager.m_Fireworks[0].loop = true;
			Wire(m_Screen.m_ChallengeFriendsChooser);
			Wire(m_Screen.m_ChallengeFriendsChooser.m_RowToClone);
			// The replay and continue parents get widgets whose alpha the victory test checks once
			// the count finishes.
			m_Screen.m_ButtonWidgets = new[] { m_Screen.m_ReplayButtonParent.AddComponent<UIWidget>(), m_Screen.m_ContinueButtonParent.AddComponent<UIWidget>() };
			m_Screen.m_ObjectsToEnableOnTowerUnlock = new[] { new GameObject("NewTowerBanner") };
			// The new-tower banner starts hidden, so a level-up that unlocks a tower has to switch
			// it on.
			m_Screen.m_ObjectsToEnableOnTowerUnlock[0].SetActive(false);
			// Two rows under the fading parent give the cross-fade test something to alternate
			// between.
			for (int i = 0; i < 2; i++)
			{
				GameObject l_Row = new GameObject("Row" + i);
				l_Row.transform.parent = m_Screen.m_FadingParentTransform;
				l_Row.AddComponent<UIWidget>();
			}
		});
		// One frame so the screen's start-up code runs before a test calls into it.
		EngineHost.Step();
	}

	private int TotalShown()
	{
		// Allows thousands separators, so a label of "3,406" reads as 3406.
		return int.Parse(m_Screen.m_TotalScoreLabel.Label.text, System.Globalization.NumberStyles.AllowThousands);
	}

	[Fact]
	public void VictoryCountsUpThePerfectScoreAndSavesTheLevel()
	{
		BuildLevel();
		BuildScreen();
		m_Screen.ShowScoreScreen(true);
		Assert.True(m_Screen.m_VictoryParent.activeSelf);
		Assert.False(m_Screen.m_FailureParent.activeSelf);
		Assert.Equal("+500", m_Screen.m_GoldRemainingScoreLabel.text);
		Assert.Equal("3", m_Screen.m_NumLizardsKilledLabel.Label.text);
		Assert.Equal("-0", m_Screen.m_NumTowersSoldScoreLabel.text);
		Assert.Equal("Easy Difficulty:", m_Screen.m_DifficultyLabel.text);
		// Ten frames in, the total is still counting up, strictly between zero and the final 3406.
		EngineHost.Step(10);
		Assert.InRange(TotalShown(), 1, 3405);
		EngineHost.Step(120);
		// After the count-up the final total also becomes the level's high score, and with no
		// lives lost the level is marked perfect on easy only.
		Assert.Equal(3406, TotalShown());
		LevelLoadData l_Level = LevelSelectScreenManager.m_LevelToLoad;
		Assert.Equal(3406, l_Level.LevelHighScore);
		Assert.True(m_Screen.m_HighscoreSprite.gameObject.activeSelf);
		Assert.True(l_Level.LevelIsComplete);
		Assert.True(l_Level.LevelIsCompletePerfectEasy);
		Assert.False(l_Level.LevelIsCompletePerfectHard);
		Assert.True(m_Screen.m_PerfectSprite.gameObject.activeSelf);
		Assert.Equal(1f, m_Screen.m_ButtonWidgets[0].alpha);
		Assert.True(m_Screen.m_ContinueButtonParent.activeSelf);
	}

	[Fact]
	public void HardDoublesTheScoreAndAHighScoreIsKeptOnlyWhenBeaten()
	{
		LevelSelectScreenManager.m_IsLevelHard = true;
		// A stored high score above what this run reaches, so the new total must not replace it.
		LevelSelectScreenManager.m_LevelToLoad.LevelHighScore = 5000;
		// Two lives lost rules out a perfect result on hard.
		BuildLevel(2);
		BuildScreen();
		m_Screen.ShowScoreScreen(true);
		EngineHost.Step(130);
		Assert.Equal(2712, TotalShown());
		Assert.Equal("X2.00", m_Screen.m_DifficultyMultiplierLabel.text);
		// 2712 is below the stored 5000, so the high score stays and its sprite is not shown.
		Assert.Equal(5000, LevelSelectScreenManager.m_LevelToLoad.LevelHighScore);
		Assert.False(m_Screen.m_HighscoreSprite.gameObject.activeSelf);
		Assert.False(LevelSelectScreenManager.m_LevelToLoad.LevelIsCompletePerfectHard);
		Assert.False(m_Screen.m_PerfectSpriteGold.gameObject.activeSelf);
	}

	[Fact]
	public void ALossNeverScoresBelowZeroAndLeavesTheLevelOpen()
	{
		// Five lives lost and three towers sold: the sales alone show as -3,000, and the total is
		// held at 0 rather than going negative.
		BuildLevel(5, 3);
		BuildScreen();
		m_Screen.ShowScoreScreen(false);
		EngineHost.Step(130);
		Assert.True(m_Screen.m_FailureParent.activeSelf);
		Assert.Equal(0, TotalShown());
		Assert.Equal("-3,000", m_Screen.m_NumTowersSoldScoreLabel.text);
		// A loss does not mark the level complete.
		Assert.False(LevelSelectScreenManager.m_LevelToLoad.LevelIsComplete);
	}

	[Fact]
	public void ExperienceFillsTheBarAndALevelUpFiresItsMoment()
	{
		// Starting experience; the level adds 750, ending at 1650 as checked below, which reaches
		// level 2 by the end of the count-up.
		ExperienceManager.CurrentExperience = 900;
		BuildLevel();
		BuildScreen();
		m_Screen.ShowScoreScreen(true);
		// The experience is applied as soon as the screen shows, while the level label and bar
		// only catch up during the stepped frames.
		Assert.Equal(1650, ExperienceManager.CurrentExperience);
		Assert.True(m_Screen.m_NextUnlockParent.activeSelf);
		Assert.Equal("catapult_icon", m_Screen.m_NextTowerUnlockSprite.spriteName);
		Assert.Equal("1", m_Screen.m_CurrentLevelLabel.Label.text);
		Assert.False(m_Screen.m_ObjectsToEnableOnTowerUnlock[0].activeSelf);
		EngineHost.Step(130);
		Assert.Equal("2", m_Screen.m_CurrentLevelLabel.Label.text);
		Assert.True(m_Screen.m_FireworksManager.m_Fireworks[0].isPlaying);
		Assert.True(m_Screen.m_ObjectsToEnableOnTowerUnlock[0].activeSelf);
		// The bar spans level 2's range, 1000 to 2500, so 1650 fills (1650 − 1000) / (2500 − 1000)
		// = 650 / 1500, about 0.433, of it.
		Assert.Equal(1000, m_Screen.m_ExperienceBar.rangeMin);
		Assert.Equal(2500, m_Screen.m_ExperienceBar.rangeMax);
		Assert.Equal(1650, m_Screen.m_ExperienceBar.CurrValue);
		Assert.Equal(650f / 1500f, m_Screen.m_ProgressBarTransform.localScale.x, 3);
		// The experience particles stop emitting once the bar has finished filling.
		Assert.False(m_Screen.m_ExperienceGainParticleSystem.enableEmission);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BreakdownRowsCrossFadeInTurn(bool a_WithAsyncData)
	{
		// Run both with and without async game data; the cross-fade must behave the same either
		// way.
		GameLevelAsyncManager.m_AsyncGameData = a_WithAsyncData ? new AsyncGameData() : null;
		BuildLevel();
		BuildScreen();
		m_Screen.ShowScoreScreen(true);
		UIWidget l_First = m_Screen.m_FadingParentTransform.GetChild(0).GetComponent<UIWidget>();
		UIWidget l_Second = m_Screen.m_FadingParentTransform.GetChild(1).GetComponent<UIWidget>();
		// At the start the first row is fully shown and the second hidden; after 40 frames they
		// have swapped, and after 60 more the first is back.
		Assert.Equal(1f, l_First.alpha);
		Assert.Equal(0f, l_Second.alpha);
		EngineHost.Step(40);
		Assert.Equal(0f, l_First.alpha);
		Assert.Equal(1f, l_Second.alpha);
		EngineHost.Step(60);
		Assert.Equal(1f, l_First.alpha);
	}

	[Fact]
	public void LowQualityHidesTheSocialPartAndMovesTheScore()
	{
		// Low quality is set before the screen is built, so the layout change applies when it
		// starts.
		JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.Low;
		BuildLevel();
		BuildScreen();
		Assert.False(m_Screen.m_SocialParent.activeSelf);
		// With the social part gone, the score block moves to y -45.
		Assert.Equal(-45f, m_Screen.m_ScoreParent.transform.localPosition.y);
	}

	[Fact]
	public void ReplayRestartsTheMusicAndReloadsAndContinueOpensLevelSelect()
	{
		// Registering the level, blank and menu scenes lets the loads below complete; the menu
		// scene's callback builds the two menu parents.
		EngineHost.RegisterScene("scLevel5", null);
		EngineHost.RegisterScene(JALVIBEXApplication.c_BlankSceneName, null);
		EngineHost.RegisterScene("scMainMenu", () =>
		{
			MainMenuScreenManager l_Menu = new GameObject("MainMenu").AddComponent<MainMenuScreenManager>();
			l_Menu.m_MainMenuParent = new GameObject("MainMenuParent");
			l_Menu.m_LevelSelectParent = new GameObject("LevelSelectParent");
		});
		EngineHost.StartScene("scLevel5");
		scrAudioSequencer l_Music = null;
		EngineHost.Build(() =>
		{
			l_Music = new GameObject("Music").AddComponent<scrAudioSequencer>();
			l_Music.m_AudioSource = l_Music.gameObject.AddComponent<AudioSource>();
			l_Music.m_LevelMusic = new AudioClip { name = "battle", length = 100 };
		});
		BuildLevel();
		BuildScreen();
		// Replay restarts the level music at once, then loads the blank scene and after it the
		// level again.
		m_Screen.SendMessage("ReplayOnClick");
		Assert.True(l_Music.m_AudioSource.isPlaying);
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == JALVIBEXApplication.c_BlankSceneName, 5));
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "scLevel5", 5));

		// The reload replaced the scene, so the score screen is built anew before Continue.
		BuildScreen();
		m_Screen.SendMessage("ContinueOnClick");
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "scMainMenu", 10));
		// GameObject.Find only returns active objects, so this shows the main menu parent hidden
		// while level select is active, and the straight-to-level-select flag is false by then.
		Assert.Null(GameObject.Find("MainMenuParent"));
		Assert.NotNull(GameObject.Find("LevelSelectParent"));
		Assert.False(MainMenuScreenManager.m_LoadStraightToLevelSelect);
	}

	[Fact]
	public void FacebookShareLogsInGetsPublishPermissionThenPosts()
	{
		// Sharing needs reachability; the failed-login test below shows that without it nothing is
		// posted.
		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		BuildLevel();
		BuildScreen();
		m_Screen.ShowScoreScreen(true);
		m_Screen.SendMessage("ShareOnFacebook");
		// The spinner shows while login and the publish permission request go on; once done, the
		// complete panel replaces both it and the share button.
		Assert.True(m_Screen.m_FacebookLoadingParent.activeSelf);
		Assert.True(EngineHost.StepUntil(() => m_Screen.m_FacebookCompleteParent.activeSelf, 20));
		// The post uses the perfect-victory wording and the total with a thousands separator.
		Assert.StartsWith("Check out my perfect defense in #SiegecraftTD! I scored 3,406 Points.", Facebook.posts.Single());
		Assert.False(m_Screen.m_FacebookLoadingParent.activeSelf);
		Assert.False(m_Screen.m_FacebookButtonParent.activeSelf);
		Assert.True(FacebookHelper.HasPermission("publish_actions"));
		// The logo on the screenshot taker is hidden again after the share.
		Assert.False(m_Screen.m_ScreenshotTaker.m_SCTDLogo.activeSelf);

		// A second share, already logged in with publish permission, makes a second post.
		m_Screen.SendMessage("ShareOnFacebook");
		EngineHost.Step(5);
		Assert.Equal(2, Facebook.posts.Count);
	}

	[Fact]
	public void FacebookShareWhenSignedInWithoutPublishPermissionPostsOnce()
	{
		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		// Logged in with email permission only, so sharing must still ask for publish permission
		// before its single post.
		FacebookHelper.LoginWithEmailPermissions();
		EngineHost.Step(3);
		BuildLevel();
		BuildScreen();
		m_Screen.ShowScoreScreen(true);
		m_Screen.SendMessage("ShareOnFacebook");
		Assert.True(EngineHost.StepUntil(() => m_Screen.m_FacebookCompleteParent.activeSelf, 20));
		Assert.Single(Facebook.posts);
		Assert.False(m_Screen.m_FacebookLoadingParent.activeSelf);
	}

	[Fact]
	public void AFailedFacebookLoginClearsTheBusyFlagAndSpinner()
	{
		BuildLevel();
		BuildScreen();
		m_Screen.ShowScoreScreen(false);
		m_Screen.SendMessage("ShareOnFacebook");
		// With no network set, the share gives up within three frames and the spinner is cleared.
		EngineHost.Step(3);
		Assert.False(m_Screen.m_FacebookLoadingParent.activeSelf);
		Assert.Empty(Facebook.posts);

		// The second attempt going through shows the first failure did not leave the share marked
		// busy; the post for a lost level carries the loss wording.
		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaCarrierDataNetwork);
		m_Screen.SendMessage("ShareOnFacebook");
		Assert.True(EngineHost.StepUntil(() => Facebook.posts.Count == 1, 20));
		Assert.Contains("abysmal", Facebook.posts[0]);
	}

	[Fact]
	public void TwitterShareLogsInThenPostsAndShowsTheResult()
	{
		BuildLevel();
		BuildScreen();
		m_Screen.ShowScoreScreen(true);
		m_Screen.SendMessage("ShareOnTwitter");
		// Without a network the Twitter share leaves its button up and the spinner hidden.
		EngineHost.Step(3);
		Assert.False(m_Screen.m_TwitterLoadingParent.activeSelf);
		Assert.True(m_Screen.m_TwitterButtonParent.activeSelf);

		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		m_Screen.SendMessage("ShareOnTwitter");
		Assert.True(EngineHost.StepUntil(() => m_Screen.m_TwitterCompleteParent.activeSelf, 20));
		// The post goes out as a status request holding the same perfect-victory message.
		Assert.StartsWith("status: Check out my perfect defense", TwitterAndroid.requests.Single());
		Assert.False(m_Screen.m_TwitterButtonParent.activeSelf);
	}

	[Fact]
	public void ChallengeUsesTheLevelsLeaderboardOrElseItsGroup()
	{
		BuildLevel();
		BuildScreen();
		m_Screen.ShowScoreScreen(true);
		m_Screen.SendMessage("DoChallengeFriends");
		// The level has only a group leaderboard, so the challenge uses it, with the run's total
		// as the score to beat.
		Assert.Equal("grp.world2", m_Screen.m_ChallengeFriendsChooser.LeaderboardID);
		Assert.Equal(3406, m_Screen.m_ChallengeFriendsChooser.ScoreToBeat);
		Assert.True(m_Screen.m_ChallengeFriendsChooser.m_Root.activeSelf);
		// Once the level has its own leaderboard ID, that one is chosen over the group.
		LevelSelectScreenManager.m_LevelToLoad.m_GameCenterLeaderboardID = "lb.level5";
		m_Screen.SendMessage("DoChallengeFriends");
		Assert.Equal("lb.level5", m_Screen.m_ChallengeFriendsChooser.LeaderboardID);
	}

	[Fact]
	public void FacebookHelperLogsInChecksPermissionsAndShares()
	{
		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Assert.False(FacebookHelper.IsLoggedIn());
		FacebookHelper.LoginWithEmailPermissions();
		Assert.True(FacebookHelper.IsInitialised());
		Assert.True(FacebookHelper.IsLoggedIn());
		Assert.True(FacebookHelper.HasPermission("email"));
		// Permission names are compared case-sensitively.
		Assert.False(FacebookHelper.HasPermission("Email"));
		FacebookHelper.ReauthoriseWithPublishPermissions(null, FacebookSessionDefaultAudience.Friends);
		// Reauthorising with null permissions leaves only email in the list.
		Assert.Equal(new object[] { "email" }, FacebookHelper.GetPermissions());
		FacebookHelper.ShowShareDialog("http://game.example", "Title", null, "", "pic.png");
		// The null and empty arguments are left out of the post; only link, name and picture
		// appear.
		Assert.Equal("stream.publish: link=http://game.example, name=Title, picture=pic.png", Facebook.posts.Single());
	}

	[Fact]
	public void SocialScreenShowsCreditsPagesAndFollowsAfterLoggingIn()
	{
		EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		SocialScreenManager l_Social = null;
		EngineHost.Build(() => l_Social = Wire(new GameObject("Social").AddComponent<SocialScreenManager>()));
		l_Social.m_CreditsParent.SetActive(false);
		l_Social.SendMessage("ShowCredits");
		// ShowCredits hides the social screen, so it is switched back on before the page buttons
		// are sent.
		l_Social.gameObject.SetActive(true);
		// Each page button opens its page in a web view, the latest one last in the list.
		l_Social.SendMessage("FacebookBlowfish");
		Assert.Equal("http://www.facebook.com/exampleteam", EtceteraAndroid.shownWebViews.Last());
		l_Social.SendMessage("FacebookLorriTec");
		Assert.Equal("http://www.facebook.com/samplepublisher", EtceteraAndroid.shownWebViews.Last());

		l_Social.SendMessage("TwitterBlowfish");
		// The first follow needs three frames to log in; the second follow then posts at once,
		// giving two requests.
		EngineHost.Step(3);
		Assert.Equal("post /1.1/friendships/create.json screen_name=exampleteam&user_id=100000001&follow=true", TwitterAndroid.requests.Single());
		l_Social.SendMessage("TwitterLorriTec");
		Assert.Equal(2, TwitterAndroid.requests.Count);

		// ShowCredits turns on the credits parent, which was switched off above, and hides the
		// social screen.
		l_Social.SendMessage("ShowCredits");
		Assert.True(l_Social.m_CreditsParent.activeSelf);
		Assert.False(l_Social.gameObject.activeSelf);
	}

	[Fact]
	public void FriendRowShowsNameAndScoreAndSortsHighestFirst()
	{
		SingleFriendChallenge[] l_Rows = new SingleFriendChallenge[2];
		for (int i = 0; i < 2; i++) l_Rows[i] = Wire(new GameObject("Row").AddComponent<SingleFriendChallenge>());
		l_Rows[0].Initialise(new GameCenterPlayer { displayName = "Ann" }, new GameCenterScore { value = 90, formattedValue = "90" });
		// The third argument hides the row's checkbox, and a row with its checkbox hidden reads as
		// unchecked.
		l_Rows[1].Initialise(new GameCenterPlayer { displayName = "Bob" }, new GameCenterScore { value = 400, formattedValue = "400" }, true);
		Assert.Equal("Ann", l_Rows[0].m_PlayerName.text);
		Assert.Equal("90", l_Rows[0].m_PlayerScore.text);
		Assert.True(l_Rows[0].m_Checkbox.gameObject.activeSelf);
		Assert.False(l_Rows[1].m_Checkbox.gameObject.activeSelf);
		Assert.False(l_Rows[1].IsChecked);
		// Rows are named so that an ordinal sort of names puts the higher score, Bob's 400, ahead
		// of Ann's 90.
		Assert.True(string.CompareOrdinal(l_Rows[1].name, l_Rows[0].name) < 0);
	}
}
