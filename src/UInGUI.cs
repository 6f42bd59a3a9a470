/*
 * Serves the level's HUD through static calls that act on the one instance registered in Awake;
 * show and hide calls skip a missing instance or target, and fades skip a missing instance. While
 * enabled, it listens for game over and hands the result to each score screen it finds in the
 * scene. Pausing and the build mode are global: the first sets Time.timeScale, and the second is
 * read from and written to PlayerPrefs.
 */
using UnityEngine;

/// <summary>
/// The in-game HUD: pause, the in-game menu, the GUI blocker, the bottom bar of items and towers, the
/// pause buttons, the build mode kept in prefs, and the score screen when the game is over.
/// </summary>
public class UInGUI : MonoBehaviour
{
	/// <summary>
	/// Stored in prefs as its int, so reordering the members changes what saved choices mean.
	/// </summary>
	public enum _BuildMode
	{
		DragNDrop,
		PointNBuild,
		TowerNPosition
	}

	private const string PLAYER_PREFS_BUILD_MODE = "PPrefsBuildMode";
	private const float PAUSE_BUTTON_FADED_ALPHA = 0.5f;

	private static UInGUI m_Instance;

	public GameObject m_InGameMenu;
	public GameObject m_GUIBlocker;
	public GameObject m_BottomItemsAndTowers;
	public UIWidget[] m_PauseButtons = new UIWidget[0];

	private void Awake ()
	{
		m_Instance = this;
	}

	private void OnEnable ()
	{
		GameControl.onGameOverE += OnGameOver;
	}

	private void OnDisable ()
	{
		GameControl.onGameOverE -= OnGameOver;
	}

	// The level's scene holds one of the two score screens.
	private void OnGameOver (bool a_GameWon)
	{
		ScoreScreenManager l_ScoreScreen = (ScoreScreenManager)FindObjectOfType(typeof(ScoreScreenManager));
		if (l_ScoreScreen != null)
		{
			l_ScoreScreen.ShowScoreScreen(a_GameWon);
		}
		AsyncScoreScreenManager l_AsyncScoreScreen = (AsyncScoreScreenManager)FindObjectOfType(typeof(AsyncScoreScreenManager));
		if (l_AsyncScoreScreen != null)
		{
			l_AsyncScoreScreen.ShowScoreScreen(a_GameWon);
		}
	}

	public static _BuildMode CurrentBuildMode
	{
		// Defaults to DragNDrop until a mode is set.
		get { return (_BuildMode)PlayerPrefs.GetInt(PLAYER_PREFS_BUILD_MODE, (int)_BuildMode.DragNDrop); }
		set { PlayerPrefs.SetInt(PLAYER_PREFS_BUILD_MODE, (int)value); }
	}

	public static void PauseGameStatic ()
	{
		// A time scale of 0 also holds every WaitForSeconds, such as SpawnManager's gaps between
		// creeps, until the game is unpaused.
		Time.timeScale = 0;
	}

	public static void UnpauseGameStatic ()
	{
		Time.timeScale = 1;
	}

	private static void SetActive (GameObject a_Object, bool a_Active)
	{
		if (m_Instance != null && a_Object != null)
		{
			a_Object.SetActive(a_Active);
		}
	}

	public static void DoHideInGameMenu () { SetActive(m_Instance == null ? null : m_Instance.m_InGameMenu, false); }
	public static void ShowGUIBlocker () { SetActive(m_Instance == null ? null : m_Instance.m_GUIBlocker, true); }
	public static void HideGUIBlocker () { SetActive(m_Instance == null ? null : m_Instance.m_GUIBlocker, false); }
	public static void ShowBottomItemsAndTowers () { SetActive(m_Instance == null ? null : m_Instance.m_BottomItemsAndTowers, true); }
	public static void HideBottomItemsAndTowers () { SetActive(m_Instance == null ? null : m_Instance.m_BottomItemsAndTowers, false); }
	/// <summary>
	/// Faded buttons sit at half alpha; unfading sets them back to full.
	/// </summary>
	public static void FadePauseButtons () { SetPauseButtonsAlpha(PAUSE_BUTTON_FADED_ALPHA); }
	public static void UnFadePauseButtons () { SetPauseButtonsAlpha(1); }

	private static void SetPauseButtonsAlpha (float a_Alpha)
	{
		if (m_Instance != null)
		{
			foreach (UIWidget l_Button in m_Instance.m_PauseButtons)
			{
				l_Button.alpha = a_Alpha;
			}
		}
	}

	public static void StartSpawningEnemies ()
	{
		// SpawnManager.Spawn ignores the call while waves are already running.
		SpawnManager.Spawn();
	}
}
