/*
 * Runs gameplay in a scene that the constructor builds: a camera looking straight down from 20
 * units above the origin, ground whose top is at y = 0, and a GameControl with a drag indicator.
 * An item is used by cloning its prefab with UseClone and then dragging and releasing with
 * DragAndRelease, which lands the effect at the origin, where the MakeCreep creeps stand. Static
 * values that tests depend on, the resource multiplier and camera control, are set in the
 * constructor. Other tests cover tower targeting and buffs, the gate, build indicators, the wave
 * popup, kill tracking and dialogue pauses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class InGameTests : EngineTest
{
	private GameControl m_GameControl;

	public InGameTests()
	{
		// On a 1000 by 1000 screen the centre is (500, 500), the point DragAndRelease aims at.
		EngineHost.SetScreen(1000, 1000);
		// This is static, so it is reset here; each kill then starts from a reward of 3.
		GameControl.m_ResourceGainMultiplier = 1;
		CameraControl.s_ControlActive = true;
		EngineHost.Build(() =>
		{
			GameObject l_Camera = new GameObject("Camera") { tag = "MainCamera" };
			l_Camera.AddComponent<Camera>();
			l_Camera.transform.position = new Vector3(0, 20, 0);
			l_Camera.transform.rotation = Quaternion.Euler(90, 0, 0);
			GameObject l_Ground = new GameObject("Ground");
			l_Ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
			// A box 1 unit tall centred at y = -0.5 has its top at y = 0.
			l_Ground.transform.position = new Vector3(0, -0.5f, 0);
			m_GameControl = new GameObject("GameControl").AddComponent<GameControl>();
			m_GameControl.m_DragNDropIndicator = new GameObject("Indicator");
		});
	}

	/// <summary>
	/// The sphere collider lets area effects and rays find the creep. The creep starts with 10
	/// health and gives a reward of 3 in resource 0.
	/// </summary>
	private static UnitCreep MakeCreep(Vector3 a_Position, float a_Health = 10)
	{
		UnitCreep l_Creep = null;
		EngineHost.Build(() =>
		{
			GameObject l_Object = new GameObject("Creep");
			l_Object.transform.position = a_Position;
			l_Object.AddComponent<SphereCollider>();
			l_Creep = l_Object.AddComponent<UnitCreep>();
			l_Creep.m_FullHealth = a_Health;
			l_Creep.m_Reward = new[] { 3 };
		});
		return l_Creep;
	}

	/// <summary>
	/// Builds a prefab of item T, clones it and uses the clone; the clone is returned so tests can
	/// see whether it was destroyed.
	/// </summary>
	private static T UseClone<T>(System.Action<T> a_Setup) where T : BaseItem
	{
		GameObject l_Prefab = EngineHost.Prefab(() =>
		{
			GameObject l_Object = new GameObject(typeof(T).Name);
			a_Setup(l_Object.AddComponent<T>());
			return l_Object;
		});
		T l_Item = ((GameObject)Object.Instantiate(l_Prefab)).GetComponent<T>();
		l_Item.UseItem();
		return l_Item;
	}

	// Drags over the screen point whose ray, 10% of the height above the pointer, meets the centre, then releases.
	private static void DragAndRelease(float a_PointerY = 400)
	{
		// 400 + 10% of 1000 = 500, the screen centre, which over the camera maps to the origin.
		EngineHost.SetMousePosition(new Vector3(500, a_PointerY, 0));
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step(3);
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();
	}

	[Fact]
	public void HailStormFollowsThePointerThenDamagesCreepsInRangeOnce()
	{
		// The near creep is 2 from the origin, inside an area of size 5; the far one is 20 away.
		UnitCreep l_Near = MakeCreep(new Vector3(2, 0.5f, 0));
		UnitCreep l_Far = MakeCreep(new Vector3(20, 0.5f, 0));
		InstantAOEDamageItem l_Item = UseClone<InstantAOEDamageItem>(i => { i.m_DamageToDeal = 3; i.m_AreaOfEffectSize = 5; });
		EngineHost.SetMousePosition(new Vector3(500, 400, 0));
		// Just hovering already turns camera control off and shows the indicator; the item sits at
		// the origin under the pointer.
		EngineHost.Step(2);
		Assert.False(CameraControl.s_ControlActive);
		Assert.True(m_GameControl.m_DragNDropIndicator.activeSelf);
		Assert.Equal(Vector3.zero, l_Item.transform.position);

		DragAndRelease();
		// 10 - 3 = 7 for the near creep; the far creep is untouched.
		Assert.Equal(7, l_Near.Health);
		Assert.Equal(10, l_Far.Health);
		Assert.True(CameraControl.s_ControlActive);
		Assert.False(m_GameControl.m_DragNDropIndicator.activeSelf);
		// Unity's == reports the destroyed item as null, and the extra steps show there is no
		// second hit.
		Assert.True(l_Item == null);
		EngineHost.Step(10);
		Assert.Equal(7, l_Near.Health);
	}

	[Fact]
	public void ReleaseOverNothingDoesNothing()
	{
		UnitCreep l_Creep = MakeCreep(new Vector3(0, 0.5f, 0));
		GameObject.Find("Ground").GetComponent<BoxCollider>().enabled = false;
		l_Creep.GetComponent<SphereCollider>().enabled = false;
		UseClone<InstantAOEDamageItem>(i => i.m_DamageToDeal = 3);
		DragAndRelease();
		// The collider is turned back on only after the release, so the release ray found nothing.
		l_Creep.GetComponent<SphereCollider>().enabled = true;
		Assert.Equal(10, l_Creep.Health);
		Assert.True(CameraControl.s_ControlActive);
	}

	[Fact]
	public void FireWallDamagesEachTickUntilItsDuration()
	{
		UnitCreep l_Creep = MakeCreep(new Vector3(1, 0.5f, 0), 100);
		DurationAOEDamageItem l_Item = UseClone<DurationAOEDamageItem>(i => { i.m_TickDamage = 1; i.m_Duration = 5; i.m_TickInterval = 1; });
		DragAndRelease();
		// The first tick lands on release: 100 - 1 = 99.
		Assert.Equal(99, l_Creep.Health);
		Assert.False(l_Item == null);
		// 100 steps of 0.1 seconds make 10 seconds, past the duration of 5. Five more ticks bring
		// health to 94, and the item is gone.
		EngineHost.Step(100, 0.1f);
		Assert.Equal(94, l_Creep.Health);
		Assert.True(l_Item == null);
	}

	[Fact]
	public void HoneyPotSlowsCreepsWithAClampedFactorForItsDuration()
	{
		UnitCreep l_Creep = MakeCreep(new Vector3(1, 0.5f, 0));
		UseClone<DurationAOECreepSlowItem>(i => { i.m_SlowAmount = 0.5f; i.m_Duration = 2; });
		DragAndRelease();
		// An amount of 0.5 leaves the creep at 1.5, half of the 3 it gets back once the slow ends.
		Assert.Equal(1.5f, l_Creep.MoveSpeed);
		// At 2 seconds the slow still holds; 6 seconds more bring the full speed back.
		EngineHost.Step(20, 0.1f);
		Assert.Equal(1.5f, l_Creep.MoveSpeed);
		EngineHost.Step(60, 0.1f);
		Assert.Equal(3, l_Creep.MoveSpeed);

		// An amount of 4 stops at a speed of 0; it does not go below.
		UseClone<DurationAOECreepSlowItem>(i => i.m_SlowAmount = 4);
		DragAndRelease();
		Assert.Equal(0, l_Creep.MoveSpeed);
	}

	[Fact]
	public void ASlowedCreepWalksItsPathSlower()
	{
		UnitCreep l_Creep = MakeCreep(Vector3.zero);
		l_Creep.m_Path = new[] { l_Creep.transform, new GameObject("End") { transform = { position = new Vector3(10, 0, 0) } }.transform };
		l_Creep.ApplySlow(new Slow { slowFactor = 0.5f, duration = 10 });
		EngineHost.Step(10, 0.1f);
		// One second at half of speed 3 covers 1.5 of the 10 units, checked to 3 decimal places.
		Assert.Equal(1.5f, l_Creep.transform.position.x, 3);
	}

	[Fact]
	public void TowerHitsTheNearestLiveCreepInRangeWithItsBuffedDamageAtItsInterval()
	{
		// The far creep is made first, so hitting the near one shows the tower picks by distance.
		// The third creep is 7 away, outside the range of 5.
		UnitCreep l_Far = MakeCreep(new Vector3(3, 0, 0));
		UnitCreep l_Near = MakeCreep(new Vector3(2, 0, 0));
		UnitCreep l_OutOfRange = MakeCreep(new Vector3(0, 0, 7));
		UnitTower l_Tower = new GameObject("Tower").AddComponent<UnitTower>();
		l_Tower.m_Range = 5;
		l_Tower.m_FireInterval = 1;
		// A damage buff of 1 on a base of 1 gives 2 per shot.
		l_Tower.Buff(new BuffStat { damageBuff = 1 });
		EngineHost.Step(20);
		// One shot in the first 20 steps takes the near creep from 10 to 8, and one more in the
		// next 15 takes it to 6.
		Assert.Equal(8, l_Near.Health);
		Assert.Equal(10, l_Far.Health);
		Assert.Equal(10, l_OutOfRange.Health);
		EngineHost.Step(15);
		Assert.Equal(6, l_Near.Health);
	}

	[Fact]
	public void PotOfGoldMultipliesRewardsUntilItEnds()
	{
		PotOfGoldItem l_Item = UseClone<PotOfGoldItem>(i => { i.m_Duration = 1; i.m_ResourceGainMultiplier = 2; });
		// 10 damage kills a creep with 10 health, and the reward is 3 × 2 = 6.
		MakeCreep(Vector3.zero).ApplyDamage(10, 0);
		Assert.Equal(6, GameControl.GetResourceVal(0));
		EngineHost.Step(40);
		// After the pot ends the multiplier is 1 again, so the next kill adds only 3, for 9.
		Assert.Equal(1, GameControl.m_ResourceGainMultiplier);
		Assert.True(l_Item == null);
		MakeCreep(Vector3.zero).ApplyDamage(10, 0);
		Assert.Equal(9, GameControl.GetResourceVal(0));
	}

	[Fact]
	public void TowerBuffCoversTowersBuiltAndUpgradedWhileItLasts()
	{
		UnitTower l_Old = new GameObject("Tower").AddComponent<UnitTower>();
		TowerBuffItem l_Item = UseClone<TowerBuffItem>(i => { i.m_Duration = 1; i.m_BuffStat = new BuffStat { damageBuff = 0.5f }; });
		Assert.Equal(1.5f, l_Old.Damage);
		UnitTower l_New = new GameObject("Tower").AddComponent<UnitTower>();
		// A tower built while the buff lasts gets it too. Upgrading the old tower keeps it at 1.5;
		// the buff is not added twice.
		l_New.CompleteBuild(false);
		l_Old.CompleteBuild(true);
		Assert.Equal(1.5f, l_New.Damage);
		Assert.Equal(1.5f, l_Old.Damage);
		EngineHost.Step(40);
		Assert.Equal(1, l_Old.Damage);
		Assert.Equal(1, l_New.Damage);
		Assert.True(l_Item == null);
	}

	/// <summary>
	/// Steps once after the build so the gate has started before the test loses lives.
	/// </summary>
	private GateDestroyer MakeGate()
	{
		GateDestroyer l_Gate = null;
		EngineHost.Build(() =>
		{
			l_Gate = new GameObject("Gate").AddComponent<GateDestroyer>();
			l_Gate.m_DoorFull = new GameObject("Full");
			l_Gate.m_DoorBroken = new GameObject("Broken");
			l_Gate.m_DoorBrokenBits = new[] { new GameObject("Bit") };
			l_Gate.m_DoorBreakSound = new AudioClip();
		});
		EngineHost.Step();
		return l_Gate;
	}

	[Fact]
	public void GateBreaksWithItsSoundOnTheFirstLifeLostOnly()
	{
		GateDestroyer l_Gate = MakeGate();
		Assert.True(l_Gate.m_DoorFull.activeSelf);
		Assert.False(l_Gate.m_DoorBroken.activeSelf);
		GameControl.PlayerLoseLife(1);
		Assert.False(l_Gate.m_DoorFull.activeSelf);
		Assert.True(l_Gate.m_DoorBrokenBits[0].activeSelf);
		Assert.Single(Object.FindObjectsOfType<AudioSource>());
		// The bits are hidden by hand, so the second loss can show it does not bring them back.
		// One audio source remains, so the sound is not played again.
		l_Gate.m_DoorBrokenBits[0].SetActive(false);
		GameControl.PlayerLoseLife(1);
		Assert.False(l_Gate.m_DoorBrokenBits[0].activeSelf);
		Assert.Single(Object.FindObjectsOfType<AudioSource>());
	}

	[Fact]
	public void GateShowsBrokenWhenASaveWithLostLifeLoads()
	{
		GateDestroyer l_Gate = MakeGate();
		// Loading a save with 15 lives shows the broken door at once, with no bits and no sound.
		GameControl.LoadSavedGame(15, new[] { 0, 0 });
		Assert.True(l_Gate.m_DoorBroken.activeSelf);
		Assert.False(l_Gate.m_DoorBrokenBits[0].activeSelf);
		Assert.Empty(Object.FindObjectsOfType<AudioSource>());
	}

	[Fact]
	public void BuildIndicatorsAreHiddenInstances()
	{
		GameObject l_Prefab = EngineHost.Prefab(() => new GameObject("Indicator"));
		EngineHost.Build(() =>
		{
			BuildIndicatorManager l_Manager = new GameObject("Indicators").AddComponent<BuildIndicatorManager>();
			// All five slots share one prefab, so NotSame shows that each slot gets its own
			// instance.
			l_Manager.m_BuildNo_Prefab = l_Manager.m_BuildYes_Prefab = l_Manager.m_Selected_Prefab = l_Manager.m_Range_Prefab = l_Manager.m_BuildBlob_Prefab = l_Prefab;
		});
		BuildIndicatorManager l_Instance = BuildIndicatorManager.Instance;
		Assert.NotNull(l_Instance);
		Assert.False(l_Instance.m_BuildYes.activeSelf);
		Assert.NotSame(l_Instance.m_BuildYes, l_Instance.m_BuildNo);
		l_Instance.m_BuildYes.SetActive(true);
		l_Instance.DisableBuildIndicators();
		Assert.False(l_Instance.m_BuildYes.activeSelf);
	}

	[Fact]
	public void WavePopupShowsTheWaveAndAClickHidesIt()
	{
		int l_Shown = 0, l_Hidden = 0;
		WaveNumberPopup.OnWavePopupShown += () => l_Shown++;
		WaveNumberPopup.OnWavePopupHidden += () => l_Hidden++;
		WaveNumberPopup l_Popup = null;
		EngineHost.Build(() =>
		{
			l_Popup = new GameObject("WavePopup").AddComponent<WaveNumberPopup>();
			l_Popup.m_WaveNumberLabel = new GameObject("Label").AddComponent<I18nUILabelPrefixSuffix>();
			l_Popup.m_WaveNumberLabel.m_I18nKeyName = "Scores.Points";
			l_Popup.gameObject.SetActive(false);
		});
		// Wave index 4 shows as 5 in place of the key's own text, and the shown event fires inside
		// Show.
		l_Popup.Show(4, 10);
		Assert.Equal("5", l_Popup.m_WaveNumberLabel.Label.text);
		Assert.Equal(1, l_Shown);
		EngineHost.Step();
		Assert.True(l_Popup.gameObject.activeSelf);
		// A mouse press hides the popup on the next step and fires the hidden event.
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		Assert.False(l_Popup.gameObject.activeSelf);
		Assert.Equal(1, l_Hidden);
	}

	private static Dictionary<string, int> PendingKills()
	{
		// Reads the tracker's private static map of unsent kills, keyed by achievement ID.
		return (Dictionary<string, int>)typeof(KillAchievementTracker).GetField("m_KillStatsToRecord", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	[Fact]
	public void KillTrackerCountsWhileEnabledAndClearsOnGameOverOrDisable()
	{
		KillAchievementTracker l_Tracker = new GameObject("Tracker").AddComponent<KillAchievementTracker>();
		UnitCreep l_Creep = MakeCreep(Vector3.zero);
		l_Creep.m_GooglePlayGamesAchievementID = "grp.kill.orc";
		l_Creep.ApplyDamage(10, 0);
		MakeCreep(Vector3.zero).ApplyDamage(10, 0);
		// Only the creep with an achievement ID counts.
		Assert.Equal(1, PendingKills()["grp.kill.orc"]);
		GameControl.GameOver(true);
		Assert.Empty(PendingKills());

		l_Creep = MakeCreep(Vector3.zero);
		l_Creep.m_GooglePlayGamesAchievementID = "grp.kill.orc";
		l_Creep.ApplyDamage(10, 0);
		// Disabling the tracker clears the kill just made, and kills while it is disabled are not
		// counted.
		l_Tracker.enabled = false;
		Assert.Empty(PendingKills());
		l_Creep = MakeCreep(Vector3.zero);
		l_Creep.m_GooglePlayGamesAchievementID = "grp.kill.orc";
		l_Creep.ApplyDamage(10, 0);
		Assert.Empty(PendingKills());
	}

	[Fact]
	public void KillCountsTakeAchievementProgressButAreNeverLowered()
	{
		SecurePlayerPrefsiCloud.SetInt("GCKillgrp.kill.orc", 500);
		SecurePlayerPrefsiCloud.SetInt("GCKillgrp.kill.elf", 100);
		KillAchievementTracker.UpdateKillAchievementsCounts(new List<Prime31.GameCenterAchievement>
		{
			new Prime31.GameCenterAchievement { identifier = "grp.kill.orc", percentComplete = 37.5f },
			new Prime31.GameCenterAchievement { identifier = "GRP.KILL.elf", completed = true },
			new Prime31.GameCenterAchievement { identifier = "other", percentComplete = 90 },
		});
		// Progress of 37.5 percent does not lower the stored 500.
		Assert.Equal(500, SecurePlayerPrefsiCloud.GetInt("GCKillgrp.kill.orc", 0, false));
		// The completed achievement is stored as 1000 under a key built from the identifier
		// exactly as reported.
		Assert.Equal(1000, SecurePlayerPrefsiCloud.GetInt("GCKillGRP.KILL.elf", 0, false));
		Assert.False(SecurePlayerPrefsiCloud.HasKey("GCKillother"));
	}

	[Fact]
	public void DialoguePausesAndResumesTheLevel()
	{
		UIWidget l_PauseButton = null;
		EngineHost.Build(() =>
		{
			UInGUI l_Gui = new GameObject("UInGUI").AddComponent<UInGUI>();
			l_Gui.m_InGameMenu = new GameObject("Menu");
			l_Gui.m_GUIBlocker = new GameObject("Blocker");
			l_Gui.m_BottomItemsAndTowers = new GameObject("Bottom");
			l_Gui.m_PauseButtons = new[] { l_PauseButton = new GameObject("Pause").AddComponent<UIWidget>() };
			l_Gui.m_GUIBlocker.SetActive(false);
			new GameObject("Spawner").AddComponent<SpawnManager>();
		});
		GameObject l_Helper = new GameObject("Helper");
		l_Helper.AddComponent<AdventureFrameworkHelper>();

		// The dialogue pause stops time, shows the blocker, hides the menu and bottom bar, and
		// sets the pause button's alpha to 0.5. GameObject.Find returns null for hidden objects.
		l_Helper.SendMessage("PauseGame");
		Assert.Equal(0, Time.timeScale);
		Assert.True(AdventureFrameworkHelper.m_IsShowingDialogue);
		Assert.True(GameObject.Find("Blocker").activeSelf);
		Assert.Null(GameObject.Find("Menu"));
		Assert.Null(GameObject.Find("Bottom"));
		Assert.Equal(0.5f, l_PauseButton.alpha);

		// Unpausing undoes each of these; the menu is not checked.
		l_Helper.SendMessage("UnpauseGame");
		Assert.Equal(1, Time.timeScale);
		Assert.False(AdventureFrameworkHelper.m_IsShowingDialogue);
		Assert.Null(GameObject.Find("Blocker"));
		Assert.NotNull(GameObject.Find("Bottom"));
		Assert.Equal(1, l_PauseButton.alpha);

		l_Helper.SendMessage("StartSpawning");
		Assert.True(SpawnManager.IsSpawning);
	}
}
