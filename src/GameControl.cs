using System;
using UnityEngine;

/// <summary>
/// The level's rules: the player's life and resources, drag-and-drop mode and the end of the game.
/// </summary>
public class GameControl : MonoBehaviour
{
	public static GameControl gameControl;

	// Resources gained from kills are multiplied by this (the pot of gold sets it).
	public static int m_ResourceGainMultiplier = 1;

	public static event Action onLifeE;
	public static event Action<bool> onGameOverE;
	public static event Action onSaveGameLoadedE;
	private static void OnLifeEvent () { if (onLifeE != null) { onLifeE(); } }
	private static void OnGameOverEvent (bool a_GameWon) { if (onGameOverE != null) { onGameOverE(a_GameWon); } }
	private static void OnSaveGameLoadedEvent () { if (onSaveGameLoadedE != null) { onSaveGameLoadedE(); } }

	public int m_PlayerLife = 20;
	public int[] m_Resources = new int[] { 0, 0 };
	// Shown under an area item while it is dragged, sized to its area.
	public GameObject m_DragNDropIndicator;

	private int m_RoundStartPlayerLife;
	private bool m_DragNDrop = false;
	private Transform m_DragTarget;
	private bool m_GameOver = false;

	private void Awake ()
	{
		gameControl = this;
		m_RoundStartPlayerLife = m_PlayerLife;
		if (m_DragNDropIndicator != null)
		{
			m_DragNDropIndicator.SetActive(false);
		}
	}

	// The level is up, so the loading screen that brought it goes.
	private void Start ()
	{
		LoadingScreen.ForciblyHideLoadingScreen();
	}

	private void OnDestroy ()
	{
		if (gameControl == this)
		{
			gameControl = null;
		}
	}

	private void Update ()
	{
		if (m_DragNDrop && m_DragTarget != null && m_DragNDropIndicator != null)
		{
			m_DragNDropIndicator.transform.position = m_DragTarget.position;
		}
	}

	public static int GetPlayerLife ()
	{
		return gameControl.m_PlayerLife;
	}

	public static int GetRoundStartPlayerLife ()
	{
		return gameControl.m_RoundStartPlayerLife;
	}

	public static int GetResourceVal (int a_ResourceID = 0)
	{
		return gameControl.m_Resources[a_ResourceID];
	}

	public static int[] GetAllResourceVal ()
	{
		return (int[])gameControl.m_Resources.Clone();
	}

	/// <summary>
	/// Enters drag-and-drop mode with the area indicator following a_Item.
	/// </summary>
	public static void DragNDropIndicator (Transform a_Item, float a_Radius)
	{
		gameControl.SetDragNDrop(true);
		gameControl.m_DragTarget = a_Item;
		if (gameControl.m_DragNDropIndicator != null)
		{
			gameControl.m_DragNDropIndicator.transform.localScale = new Vector3(a_Radius * 2, 1, a_Radius * 2);
			gameControl.m_DragNDropIndicator.transform.position = a_Item.position;
			gameControl.m_DragNDropIndicator.SetActive(true);
		}
	}

	public void SetDragNDrop (bool a_DragNDrop)
	{
		m_DragNDrop = a_DragNDrop;
		if (!a_DragNDrop)
		{
			m_DragTarget = null;
			if (m_DragNDropIndicator != null)
			{
				m_DragNDropIndicator.SetActive(false);
			}
		}
	}

	public static void PlayerLoseLife (int a_Lives)
	{
		gameControl.m_PlayerLife = Mathf.Max(0, gameControl.m_PlayerLife - a_Lives);
		OnLifeEvent();
		if (gameControl.m_PlayerLife == 0)
		{
			GameOver(false);
		}
	}

	/// <summary>
	/// Adds a reward, each resource times m_ResourceGainMultiplier.
	/// </summary>
	public static void GainResource (int[] a_Reward)
	{
		for (int i = 0; i < a_Reward.Length && i < gameControl.m_Resources.Length; i++)
		{
			gameControl.m_Resources[i] += a_Reward[i] * m_ResourceGainMultiplier;
		}
	}

	public static void GameOver (bool a_GameWon)
	{
		if (!gameControl.m_GameOver)
		{
			gameControl.m_GameOver = true;
			Debug.Log("Game over, won = " + a_GameWon);
			OnGameOverEvent(a_GameWon);
		}
	}

	/// <summary>
	/// Takes the life and resources of a saved game in progress.
	/// </summary>
	public static void LoadSavedGame (int a_PlayerLife, int[] a_Resources)
	{
		gameControl.m_PlayerLife = a_PlayerLife;
		gameControl.m_Resources = (int[])a_Resources.Clone();
		OnSaveGameLoadedEvent();
	}
}
