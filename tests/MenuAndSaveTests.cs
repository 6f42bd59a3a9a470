/*
 * Tests the settings screen, item selection, the mid-game save file, the in-game item buttons and
 * the analytics component. Each area has a builder that creates its objects inside
 * EngineHost.Build. The tests then call handlers by name with SendMessage and check the objects
 * and stored values that change. Many of those values are static settings or prefs, so each test
 * sets the ones it reads first. Popup questions are answered by sending OnYesClicked, OnNoClicked
 * or OnOKClicked to the Popup object made by MakePopup.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuAndSaveTests : EngineTest
{
	private static PopupMessageManager MakePopup()
	{
		PopupMessageManager l_Popup = null;
		EngineHost.Build(() => l_Popup = Wire(new GameObject("Popup").AddComponent<PopupMessageManager>()));
		return l_Popup;
	}

	/// <summary>
	/// Adds a box collider and returns the same component so calls can chain; the settings tests
	/// read whether that collider is enabled.
	/// </summary>
	private static T WithCollider<T>(T a_Component) where T : Component
	{
		a_Component.gameObject.AddComponent<BoxCollider>();
		return a_Component;
	}

	// ---- Settings screen

	private SettingsScreenManager MakeSettings(int a_DeviceMemory)
	{
		// The device memory decides which quality tiers the screen will allow.
		EngineHost.SetDevice("Test phone", a_DeviceMemory);
		SettingsScreenManager l_Settings = null;
		EngineHost.Build(() =>
		{
			l_Settings = Wire(new GameObject("Settings").AddComponent<SettingsScreenManager>(), "m_TowerSelectScreenManager");
			// Each checkbox gets a collider and a sprite so its lock state and colour can be
			// checked.
			foreach (UICheckbox l_Checkbox in l_Settings.GetComponentsInChildren<UICheckbox>(true))
			{
				WithCollider(l_Checkbox).gameObject.AddComponent<UISprite>();
			}
			foreach (UIImageButton l_Button in new[] { l_Settings.m_LowQualityImageButton, l_Settings.m_MediumQualityImageButton, l_Settings.m_HighQualityImageButton, l_Settings.m_UltraQualityImageButton })
			{
				// Each quality button gets a sprite target and named up and down sprites, so the
				// test can see which one is showing.
				WithCollider(l_Button).target = l_Button.gameObject.AddComponent<UISprite>();
				l_Button.normalSprite = "up";
				l_Button.pressedSprite = "down";
			}
			// One Wall entry lets the progress reset be seen hiding it.
			TowerSelectScreenManager l_Towers = new GameObject("TowerSelect").AddComponent<TowerSelectScreenManager>();
			l_Towers.m_Towers = new[] { new GameObject("Wall").AddComponent<UnitTower>() };
			l_Towers.m_TowerEntries = new[] { new GameObject("WallEntry") };
			l_Settings.m_TowerSelectScreenManager = l_Towers;
			// The screen starts hidden until ShowSettingsScreen is called.
			l_Settings.gameObject.SetActive(false);
		});
		return l_Settings;
	}

	[Fact]
	public void SettingsOpenWithTheStoredValuesAndLockTiersAboveTheDevice()
	{
		AudioHelper.MusicVolume = 0.25f;
		HelperFunctions.VibrationEnabled = false;
		UInGUI.CurrentBuildMode = UInGUI._BuildMode.PointNBuild;
		JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.Medium;
		SettingsScreenManager l_Settings = MakeSettings(1000);
		l_Settings.ShowSettingsScreen();
		Assert.Equal(0.25f, l_Settings.m_MusicSlider.sliderValue);
		// SFX volume is not set in this test and reads 1.
		Assert.Equal(1f, l_Settings.m_SFXSlider.sliderValue);
		Assert.False(l_Settings.m_VibrationCheckbox.isChecked);
		// Only the button for the current build mode is visible.
		Assert.True(l_Settings.m_PointNBuildButton.gameObject.activeSelf);
		Assert.False(l_Settings.m_DragNDropButton.gameObject.activeSelf);
		// The current tier is ticked, its button shows the pressed sprite, and its collider is off
		// so it can't be picked again.
		Assert.True(l_Settings.m_MediumQualityCheckbox.isChecked);
		Assert.Equal("down", l_Settings.m_MediumQualityImageButton.target.spriteName);
		Assert.False(l_Settings.m_MediumQualityImageButton.GetComponent<Collider>().enabled);
		Assert.Equal("up", l_Settings.m_LowQualityImageButton.target.spriteName);
		// With 1000 of device memory, High and Ultra are locked by turning off their colliders
		// while Low stays open; the locked Ultra sprite is dimmed to red 0.5.
		Assert.False(l_Settings.m_HighQualityCheckbox.GetComponent<Collider>().enabled);
		Assert.False(l_Settings.m_UltraQualityCheckbox.GetComponent<Collider>().enabled);
		Assert.True(l_Settings.m_LowQualityCheckbox.GetComponent<Collider>().enabled);
		Assert.Equal(0.5f, l_Settings.m_UltraQualityCheckbox.GetComponent<UISprite>().color.r);
	}

	[Fact]
	public void TierChoiceAppliesOnOKAndADropIsCommittedOnHide()
	{
		MakePopup();
		JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.High;
		JALVIBEXQuality.SetGraphicsChangeCompletedSuccessfully();
		// 4096 of memory leaves Ultra open.
		SettingsScreenManager l_Settings = MakeSettings(4096);
		l_Settings.ShowSettingsScreen();

		// Picking Ultra changes the tier at once and raises the popup, which OK then closes.
		l_Settings.SendMessage("OnExtremeQualityClicked", true);
		Assert.Equal(JALVIBEXQualityLevel.Ultra, JALVIBEXQuality.CurrentQualityLevel);
		Assert.True(GameObject.Find("Popup").GetComponent<PopupMessageManager>().m_PopupRoot.activeSelf);
		GameObject.Find("Popup").SendMessage("OnOKClicked");
		Assert.False(GameObject.Find("Popup").GetComponent<PopupMessageManager>().m_PopupRoot.activeSelf);
		// A checkbox event of false, as sent on unticking, leaves the tier at Ultra.
		l_Settings.SendMessage("OnMediumQualityClicked", false);
		Assert.Equal(JALVIBEXQualityLevel.Ultra, JALVIBEXQuality.CurrentQualityLevel);
		// OK applies the tier to QualitySettings by its integer value, closes the screen and
		// records High, the tier before, as the previous one.
		l_Settings.SendMessage("OnOKPressed");
		Assert.Equal((int)JALVIBEXQualityLevel.Ultra, QualitySettings.GetQualityLevel());
		Assert.False(l_Settings.gameObject.activeSelf);
		Assert.Equal(JALVIBEXQualityLevel.High, JALVIBEXQuality.PrevQualityLevel);

		l_Settings.ShowSettingsScreen();
		// Picking Low and closing without OK still records Low as the previous tier.
		l_Settings.SendMessage("OnLowQualityClicked", true);
		l_Settings.HideSettingsScreen();
		Assert.Equal(JALVIBEXQualityLevel.Low, JALVIBEXQuality.PrevQualityLevel);
	}

	[Fact]
	public void VolumesBuildModeVibrationTutorialsAndHelp()
	{
		SettingsScreenManager l_Settings = MakeSettings(4096);
		l_Settings.ShowSettingsScreen();
		l_Settings.SendMessage("OnMusicSliderChange", 0.3f);
		l_Settings.SendMessage("OnSFXSliderChange", 0.6f);
		Assert.Equal(0.3f, AudioHelper.MusicVolume);
		Assert.Equal(0.6f, AudioHelper.SFXVolume);

		// Each build-mode handler moves to the next mode: DragNDrop, then PointNBuild, then
		// TowerNPosition, then DragNDrop again.
		Assert.Equal(UInGUI._BuildMode.DragNDrop, UInGUI.CurrentBuildMode);
		l_Settings.SendMessage("OnDragNDrop");
		Assert.Equal(UInGUI._BuildMode.PointNBuild, UInGUI.CurrentBuildMode);
		l_Settings.SendMessage("OnPointNBuild");
		Assert.Equal(UInGUI._BuildMode.TowerNPosition, UInGUI.CurrentBuildMode);
		Assert.True(l_Settings.m_TowerNPositionButton.gameObject.activeSelf);
		l_Settings.SendMessage("OnTowerNPosition");
		Assert.Equal(UInGUI._BuildMode.DragNDrop, UInGUI.CurrentBuildMode);

		l_Settings.SendMessage("OnVibrationToggled", false);
		Assert.False(HelperFunctions.VibrationEnabled);

		PlayerPrefs.SetString(TutorialHelper.PLAYER_PREFS_TUTORIALS_SEEN, "build,waves");
		l_Settings.SendMessage("ResetTutorials");
		// ResetTutorials removes the key; it does not just empty it.
		Assert.False(PlayerPrefs.HasKey(TutorialHelper.PLAYER_PREFS_TUTORIALS_SEEN));

		int l_Pages = Prime31.EtceteraAndroid.shownWebViews.Count;
		l_Settings.SendMessage("HelpClicked");
		// Help opens exactly one more web view.
		Assert.Equal(l_Pages + 1, Prime31.EtceteraAndroid.shownWebViews.Count);
	}

	[Fact]
	public void ResetAllProgressAsksAndYesWipesAndReloads()
	{
		// Both scenes are registered so the reload through the blank scene can be followed.
		EngineHost.RegisterScene("scMainMenu", null);
		EngineHost.RegisterScene(JALVIBEXApplication.c_BlankSceneName, null);
		EngineHost.StartScene("scMainMenu");
		MakePopup();
		EngineHost.Build(() => new GameObject("Experience").AddComponent<ExperienceManager>().m_LevelUnlockables = new[] { new LevelUnlockables { m_UnlockedTowers = new[] { SiegecraftTowerType.Wall } } });
		// The level 3 high score and 1500 experience are the progress the reset must wipe.
		new LevelLoadData { m_LevelID = 3 }.LevelHighScore = 500;
		ExperienceManager.CurrentExperience = 1500;
		SettingsScreenManager l_Settings = MakeSettings(4096);
		l_Settings.ShowSettingsScreen();
		GameObject l_WallEntry = GameObject.Find("WallEntry");
		Assert.True(l_WallEntry.activeSelf);

		l_Settings.SendMessage("ResetAllProgress");
		// Answering No leaves progress alone.
		GameObject.Find("Popup").SendMessage("OnNoClicked");
		Assert.Equal(500, new LevelLoadData { m_LevelID = 3 }.LevelHighScore);
		// Yes to some other question must not reset progress; only the reset question's Yes does.
		PopupMessageManager.ShowPopup("Another question", false, true, true, true);
		GameObject.Find("Popup").SendMessage("OnYesClicked");
		Assert.Equal(500, new LevelLoadData { m_LevelID = 3 }.LevelHighScore);

		l_Settings.SendMessage("ResetAllProgress");
		Assert.Equal("Are you sure you want to reset all progress?", GameObject.Find("Popup").GetComponent<PopupMessageManager>().m_MessageLabel.text);
		// Yes zeroes the high score and experience and hides the Wall entry.
		GameObject.Find("Popup").SendMessage("OnYesClicked");
		Assert.Equal(0, new LevelLoadData { m_LevelID = 3 }.LevelHighScore);
		Assert.Equal(0, ExperienceManager.CurrentExperience);
		Assert.False(l_WallEntry.activeSelf);
		// The reload reaches the blank scene after one step and the main menu two steps later.
		EngineHost.Step();
		Assert.Equal(JALVIBEXApplication.c_BlankSceneName, Application.loadedLevelName);
		EngineHost.Step(2);
		Assert.Equal("scMainMenu", Application.loadedLevelName);
	}

	// ---- Item select

	private static BaseItem ItemPrefab<T>(ItemType a_Type) where T : BaseItem
	{
		// The object is named after the item type, and the icon texture is named icon_ plus the
		// type; tests read that name back as a sprite name.
		GameObject l_Prefab = EngineHost.Prefab(() => new GameObject(a_Type.ToString()));
		T l_Item = l_Prefab.AddComponent<T>();
		l_Item.m_ItemType = a_Type;
		l_Item.m_Icon = new Texture2D(8, 8) { name = "icon_" + a_Type };
		return l_Item;
	}

	private ItemSelectScreenManager MakeItemSelect()
	{
		ItemSelection l_RowPrefab = null;
		EngineHost.Prefab(() =>
		{
			l_RowPrefab = Wire(new GameObject("ItemRow").AddComponent<ItemSelection>(), "m_Manager");
			foreach (UIButton l_Button in l_RowPrefab.GetComponentsInChildren<UIButton>(true)) WithCollider(l_Button);
			return l_RowPrefab.gameObject;
		});
		ItemSelectScreenManager l_Screen = null;
		EngineHost.Build(() =>
		{
			l_Screen = Wire(new GameObject("ItemSelect").AddComponent<ItemSelectScreenManager>(), "m_ItemSelectionPrefab");
			// Set again after Wire so the screen uses the row prefab made above.
			l_Screen.m_ItemSelectionPrefab = l_RowPrefab;
			l_Screen.m_ItemsToShow = new[] { ItemPrefab<InstantAOEDamageItem>(ItemType.HailStorm), ItemPrefab<PotOfGoldItem>(ItemType.PotOfGold) };
			l_Screen.m_ChosenItemIcons = new[] { Wire(new GameObject("Chosen0").AddComponent<ItemSelectIcon>()), Wire(new GameObject("Chosen1").AddComponent<ItemSelectIcon>()) };
			// The tower select is hidden so BackOnClick can be seen showing it.
			l_Screen.m_TowerSelectParent.SetActive(false);
		});
		return l_Screen;
	}

	[Fact]
	public void ItemListShowsEachItemLockedAndATapIsIgnored()
	{
		ItemSelectScreenManager l_Screen = MakeItemSelect();
		ItemSelection[] l_Rows = l_Screen.m_ScrollingGrid.GetComponentsInChildren<ItemSelection>();
		Assert.Equal(2, l_Rows.Length);
		// The translated name is shown upper-cased, and the description is shown as translated.
		Assert.Equal("HAIL STORM", l_Rows[0].m_ItemNameLabel.text);
		Assert.Equal("Instant damage to units in an area.", l_Rows[0].m_ItemDescriptionLabel.text);
		Assert.Equal("150", l_Rows[1].m_CoinCostLabel.text);
		Assert.Equal("icon_PotOfGold", l_Rows[1].m_ItemIconSprite.spriteName);
		// The rows are locked: the lock sprite is shown and the choose button is disabled.
		Assert.True(l_Rows[0].m_ItemLockedSpriteParent.activeSelf);
		Assert.False(l_Rows[0].m_ChooseButton.isEnabled);
		// The wall description item is moved under the scrolling grid.
		Assert.Same(l_Screen.m_ScrollingGrid.transform, l_Screen.m_WallDescriptionItem.transform.parent);

		l_Rows[0].SendMessage("ItemSelected");
		// Tapping a locked row leaves the first chosen slot empty, showing the empty sprite.
		Assert.True(l_Screen.m_ChosenItemIcons[0].IsEmpty);
		Assert.Equal("item_empty", l_Screen.m_ChosenItemIcons[0].m_IconSprite.spriteName);
	}

	[Fact]
	public void NextStoresTheItemsAndLoadsTheLevelWithItsMusic()
	{
		EngineHost.RegisterScene("scLevel1", null);
		EngineHost.RegisterScene(JALVIBEXApplication.c_BlankSceneName, null);
		LoadingScreen l_Loading = null;
		scrAudioSequencer l_Music = null;
		EngineHost.Build(() =>
		{
			l_Loading = Wire(new GameObject("LoadingScreen").AddComponent<LoadingScreen>());
			l_Music = new GameObject("Music").AddComponent<scrAudioSequencer>();
			l_Music.m_AudioSource = l_Music.gameObject.AddComponent<AudioSource>();
			l_Music.m_LevelMusic = new AudioClip { name = "battle" };
		});
		LevelSelectScreenManager.m_LevelToLoad = new LevelLoadData { m_SceneToLoad = "scLevel1", m_LevelID = 1 };
		ItemSelectScreenManager l_Screen = MakeItemSelect();
		// Cleared so the check below shows what Next stored.
		ItemSelectScreenManager.Items = null;
		l_Screen.SendMessage("NextOnClick");
		// Nothing was chosen, so Next stores an empty array, not null.
		Assert.Empty(ItemSelectScreenManager.Items);
		Assert.True(l_Loading.m_LoadingScreen.activeSelf);
		// Steps up to 60 times until the level scene is loaded.
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "scLevel1", 60));
		// The level's music is loaded and playing, and the loading screen is still up after the
		// load.
		Assert.Equal("battle", l_Music.m_AudioSource.clip.name);
		Assert.True(l_Music.m_AudioSource.isPlaying);
		Assert.True(l_Loading.m_LoadingScreen.activeSelf);
	}

	[Fact]
	public void BackReturnsToTowerSelect()
	{
		ItemSelectScreenManager l_Screen = MakeItemSelect();
		l_Screen.SendMessage("BackOnClick");
		Assert.True(l_Screen.m_TowerSelectParent.activeSelf);
		Assert.False(l_Screen.gameObject.activeSelf);
	}

	// ---- Mid-game save

	private static string SaveFile { get { return Path.Combine(Application.persistentDataPath, "SiegecraftTDMidGameSavePprefs.txt"); } }

	private void MakeLevelInProgress()
	{
		// Level 4 on normal difficulty, with a hard speed multiplier, a leaderboard index and two
		// chosen items.
		LevelSelectScreenManager.m_LevelToLoad = new LevelLoadData { m_SceneToLoad = "scLevel4", m_LevelID = 4, m_LevelNameTag = "Level.4", m_HardModeSpeedMultiplier = 1.5f, m_GameCenterGroupLeaderboardIndex = 2 };
		LevelSelectScreenManager.m_IsLevelHard = false;
		ItemSelectScreenManager.Items = new[] { ItemData.GetItemData(ItemType.PotOfGold), ItemData.GetItemData(ItemType.HailStorm) };
		EngineHost.Build(() =>
		{
			GameControl l_Control = new GameObject("GameControl").AddComponent<GameControl>();
			l_Control.m_PlayerLife = 17;
			l_Control.m_Resources = new[] { 120, 3 };
			new GameObject("Spawner").AddComponent<SpawnManager>();
			new GameObject("SuperWeapon").AddComponent<SuperWeaponManager>().m_CurrentProgress = 0.5f;
			new GameObject("Stats").AddComponent<StatTracker>();
			BuildManager l_Build = new GameObject("Build").AddComponent<BuildManager>();
			// Slot 0 stays empty and slot 1 holds a level 2 Catapult.
			Transform l_Slot0 = new GameObject("Slot0").transform, l_Slot1 = new GameObject("Slot1").transform;
			UnitTower l_Catapult = new GameObject("Catapult").AddComponent<UnitTower>();
			l_Catapult.m_SiegecraftTowerType = SiegecraftTowerType.Catapult;
			l_Catapult.m_Level = 2;
			l_Catapult.transform.parent = l_Slot1;
			l_Build.m_BuildSlots = new[] { l_Slot0, l_Slot1 };
			UnitTower l_Wall = new GameObject("WallPrefab").AddComponent<UnitTower>();
			// This list supplies the saved tower types; the Wall prefab, with no type set, saves
			// as Wall.
			l_Build.m_TowerList = new[] { l_Wall, l_Catapult };
		});
		// Set after the build, on the tracker made inside it.
		StatTracker.m_Instance.m_NumTowerUpgrades = 2;
	}

	[Fact]
	public void SaveWritesTheLevelInProgressAndLoadReadsItBack()
	{
		MakeLevelInProgress();
		Assert.False(SiegecraftTDGameSave.HasGameSave);
		// Before any save, LoadGame returns null.
		Assert.Null(SiegecraftTDGameSave.LoadGame());
		SiegecraftTDGameSave.SaveGame();
		Assert.True(File.Exists(SaveFile));
		SiegecraftTDGameSave l_Save = SiegecraftTDGameSave.LoadGame();
		Assert.Equal(17, l_Save.m_CurrentLives);
		Assert.Equal(new[] { 120, 3 }, l_Save.m_CurrentResources);
		Assert.Equal(0.5f, l_Save.m_CurrentSuperWeaponPower);
		Assert.Equal(2, l_Save.m_NumTowersUpgradedProgress);
		// The empty slot saves as -1 and the slot with the level 2 Catapult as 12.
		Assert.Equal(new[] { -1, 12 }, l_Save.m_TowerData);
		Assert.Equal(new[] { SiegecraftTowerType.Wall, SiegecraftTowerType.Catapult }, l_Save.m_SelectedTowersForLevel);
		Assert.Equal(new[] { ItemType.PotOfGold, ItemType.HailStorm }, l_Save.m_SelectedItemsForLevel);
		Assert.Equal("scLevel4", l_Save.m_LevelLoadData.m_SceneToLoad);
		Assert.Equal(1.5f, l_Save.m_LevelLoadData.m_HardModeSpeedMultiplier);
		// Not set above, so the default of 1 is saved.
		Assert.Equal(1f, l_Save.m_LevelLoadData.m_EasyModeSpeedMultiplier);
		Assert.Equal(2, l_Save.m_LevelLoadData.m_GameCenterGroupLeaderboardIndex);
		Assert.False(l_Save.m_IsLevelHard);
		Assert.True((System.DateTime.Now - l_Save.m_GameSaveTime).TotalMinutes < 1);

		ItemSelectScreenManager.Items = null;
		MakeItemSelect().PopulateSelectedItemsFromSaveGame(l_Save);
		// The save's item types bring the chosen items back in the same order.
		Assert.Equal(new[] { ItemType.PotOfGold, ItemType.HailStorm }, ItemSelectScreenManager.Items.Select(i => i.m_ItemType));

		SiegecraftTDGameSave.ClearGameSave();
		Assert.False(SiegecraftTDGameSave.HasGameSave);
	}

	[Fact]
	public void NoLevelChosenMeansNoSave()
	{
		MakeLevelInProgress();
		LevelSelectScreenManager.m_LevelToLoad = null;
		SiegecraftTDGameSave.SaveGame();
		// With no level to load, SaveGame writes nothing and logs a warning.
		Assert.False(SiegecraftTDGameSave.HasGameSave);
		Assert.Contains(EngineHost.Log, l => l.StartsWith("Warning: Cant save game"));
	}

	[Fact]
	public void MissingKeysTakeTheirDefaultsAndAnOldSaveMovesToTheFile()
	{
		// An older save kept in secure prefs with only a wave, two item numbers and the super
		// weapon power.
		SecurePlayerPrefsiCloud.SetString("SiegecraftTDMidGameSavePprefs", "{\"currWave\": 3, \"selectedItemsInt\": [5, 0], \"superWeapon\": 1}");
		SiegecraftTDGameSave l_Save = SiegecraftTDGameSave.LoadGame();
		// Loading moves it into the save file and empties the pref.
		Assert.True(File.Exists(SaveFile));
		Assert.Equal("", SecurePlayerPrefsiCloud.GetString("SiegecraftTDMidGameSavePprefs", "", false));
		Assert.Equal(3, l_Save.m_CurrentWave);
		// Missing fields get defaults: -1 lives, two zero resources, no towers, hard mode on and
		// an easy health multiplier of 0.65.
		Assert.Equal(-1, l_Save.m_CurrentLives);
		Assert.Equal(new int[2], l_Save.m_CurrentResources);
		Assert.Equal(1f, l_Save.m_CurrentSuperWeaponPower);
		// The numbers 5 and 0 map to PotOfGold and HoneyPot.
		Assert.Equal(new[] { ItemType.PotOfGold, ItemType.HoneyPot }, l_Save.m_SelectedItemsForLevel);
		Assert.Empty(l_Save.m_SelectedTowersForLevel);
		Assert.True(l_Save.m_IsLevelHard);
		Assert.Equal(0.65f, l_Save.m_LevelLoadData.m_EasyModeHealthMultiplier);
	}

	// ---- In-game item buttons

	[Fact]
	public void ItemButtonsShowTheChosenItemsAndUseThemOnPressOrClick()
	{
		// Pot of Gold needs this GameControl to change the resource multiplier.
		new GameObject("GameControl").AddComponent<GameControl>();
		ItemSelectScreenManager.Items = new[] { ItemData.GetItemData(ItemType.HailStorm), ItemData.GetItemData(ItemType.PotOfGold) };
		InGameItemManager l_Manager = null;
		EngineHost.Build(() =>
		{
			l_Manager = new GameObject("Items").AddComponent<InGameItemManager>();
			l_Manager.m_InGameItemDetails = Enumerable.Range(0, 3).Select(i => new InGameItemDetails
			{
				m_ItemRoot = new GameObject("Button" + i),
				m_ItemCountLabel = new GameObject("Count" + i).AddComponent<UILabel>(),
				m_ItemSprite = new GameObject("Icon" + i).AddComponent<UISprite>(),
			}).ToArray();
			l_Manager.m_BaseItemPrefabs = new[] { ItemPrefab<InstantAOEDamageItem>(ItemType.HailStorm), ItemPrefab<PotOfGoldItem>(ItemType.PotOfGold) };
		});
		// Slot 0 shows the first item's icon and slot 1's count reads 10; slot 2 has no item and
		// is hidden.
		Assert.Equal("icon_HailStorm", l_Manager.m_InGameItemDetails[0].m_ItemSprite.spriteName);
		Assert.Equal("10", l_Manager.m_InGameItemDetails[1].m_ItemCountLabel.text);
		Assert.False(l_Manager.m_InGameItemDetails[2].m_ItemRoot.activeSelf);

		// Hail Storm ignores a click and is used on press, which creates one that is in use.
		l_Manager.SendMessage("Item1OnClick");
		Assert.Empty(Object.FindObjectsOfType<InstantAOEDamageItem>());
		l_Manager.SendMessage("Item1OnPress");
		Assert.True(Object.FindObjectsOfType<InstantAOEDamageItem>().Single().m_ItemInUse);
		// Pot of Gold works the other way round: press does nothing, and click uses it and doubles
		// the multiplier.
		l_Manager.SendMessage("Item2OnPress");
		Assert.Empty(Object.FindObjectsOfType<PotOfGoldItem>());
		l_Manager.SendMessage("Item2OnClick");
		Assert.Equal(2, GameControl.m_ResourceGainMultiplier);
		// The multiplier is static, so it is put back for later tests.
		GameControl.m_ResourceGainMultiplier = 1;
	}

	// ---- Analytics

	private static Google MakeAnalytics()
	{
		Google l_Google = null;
		EngineHost.Build(() =>
		{
			l_Google = new GameObject("Analytics").AddComponent<Google>();
			l_Google.trackingCode = "UA-0000000-1";
			l_Google.domain = "game.example";
		});
		return l_Google;
	}

	private static string[] Archived()
	{
		// Splits the archived hits on the separator and drops empty pieces, so an empty string
		// gives no hits.
		return SecurePlayerPrefsiCloud.GetString("_GAUnfinishedRequests", "", false).Split(new[] { "||~||" }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	[Fact]
	public void AnalyticsSendsInstallAndBootOnceAndKeepsFailedHitsAcrossAPause()
	{
		Google l_Google = MakeAnalytics();
		Assert.Same(l_Google, Google.analytics);
		EngineHost.Step(5);
		Google.analytics.logPageView("/Menu");
		EngineHost.Step(5);
		// Pausing archives the unsent hits: five, among them the one-time install hit, the boot
		// hit and the page view with its path URL-encoded.
		EngineHost.SetApplicationPaused(true);
		string[] l_Hits = Archived();
		Assert.Equal(5, l_Hits.Length);
		Assert.Contains(l_Hits, h => h.Contains("Installed_Once"));
		Assert.Contains(l_Hits, h => h.Contains("Booted"));
		Assert.Contains(l_Hits, h => h.Contains("utmp=%2FMenu"));

		EngineHost.SetApplicationPaused(false);
		// Resuming takes back the whole archive. The next pause archives seven hits, and quitting
		// archives nine.
		Assert.Empty(Archived());
		EngineHost.Step(5);
		EngineHost.SetApplicationPaused(true);
		Assert.Equal(7, Archived().Length);
		EngineHost.SetApplicationPaused(false);
		EngineHost.Quit();
		Assert.Equal(9, Archived().Length);

		Assert.Same(l_Google, Google.analytics);
		// A second component is destroyed after one step, and the first stays the shared instance.
		GameObject l_Second = MakeAnalytics().gameObject;
		EngineHost.Step();
		Assert.True(l_Second == null);
	}

	[Fact]
	public void AnalyticsWithoutTrackingCodeStaysOff()
	{
		// With an empty tracking code, Google.analytics stays unset.
		EngineHost.Build(() => new GameObject("Analytics").AddComponent<Google>().trackingCode = "");
		Assert.True(Google.analytics == null);
	}
}
