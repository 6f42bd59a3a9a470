using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 	The game's scene loader: Application's level calls, plus loads through a blank scene.
/// </summary>
public static class JALVIBEXApplication
{
	public const string c_BlankSceneName = "scBlank";

	public static string loadedLevelName
	{
		get { return Application.loadedLevelName; }
	}

	public static void LoadLevel(string a_SceneName)
	{
		Debug.Log("JALVIBEXApplication: loading " + a_SceneName);
		Application.LoadLevel(a_SceneName);
	}

	public static void LoadLevelAdditive(string a_SceneName)
	{
		Debug.Log("JALVIBEXApplication: loading " + a_SceneName + " additively");
		Application.LoadLevelAdditive(a_SceneName);
	}

	public static void LoadLevelThroughBlank(string a_SceneName)
	{
		LoadLevelThroughBlankDelayed(a_SceneName, 0.0f, null);
	}

	/// <summary>
	/// 	Waits a_Delay, calls a_OnAboutToLoadBlank, loads the blank scene (freeing the old one), then a_SceneName.
	/// </summary>
	public static void LoadLevelThroughBlankDelayed(string a_SceneName, float a_Delay, Action a_OnAboutToLoadBlank)
	{
		GameObject l_Loader = new GameObject("LoadLevelThroughBlank");
		GameObject.DontDestroyOnLoad(l_Loader);
		l_Loader.AddComponent<BlankLoader>().StartCoroutine(LoadThroughBlank(l_Loader, a_SceneName, a_Delay, a_OnAboutToLoadBlank));
	}

	private static IEnumerator LoadThroughBlank(GameObject a_Loader, string a_SceneName, float a_Delay, Action a_OnAboutToLoadBlank)
	{
		if (a_Delay > 0.0f)
		{
			yield return new WaitForSeconds(a_Delay);
		}
		if (a_OnAboutToLoadBlank != null)
		{
			a_OnAboutToLoadBlank();
		}
		LoadLevel(c_BlankSceneName);
		while (loadedLevelName != c_BlankSceneName)
		{
			yield return null;
		}
		LoadLevel(a_SceneName);
		GameObject.Destroy(a_Loader);
	}

	public static float GetStreamProgressForLevel(string a_SceneName)
	{
		return Application.GetStreamProgressForLevel(a_SceneName);
	}

	/// <summary>
	/// 	Scales touch deltas in pixels to a screen of 160 dpi.
	/// </summary>
	public static float TouchMultiplier()
	{
		return (Screen.dpi > 0.0f) ? 160.0f / Screen.dpi : 1.0f;
	}

	private class BlankLoader : MonoBehaviour
	{
	}
}
