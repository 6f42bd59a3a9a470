using UnityEngine;

/// <summary>
/// 	What each scene holds: the objects whose scripts src/ has for it, as the scene files would.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("scPrePreMainMenu", () =>
		{
			new GameObject("LoadPreMainMenu").AddComponent<LoadPreMainMenu>();
			new GameObject("I18n").AddComponent<I18nMonoBehaviour>();
			MakeLoadingScreen();
		});
		EngineHost.RegisterScene("scPreMainMenu", () =>
		{
			new GameObject("MainMenuScenePrefab").AddComponent<LoadMainMenu3DBit>();
		});
		EngineHost.RegisterScene("scMainMenu3DBitLow", () =>
		{
			new GameObject("MainMenu3DBit");
		});
		EngineHost.RegisterScene(JALVIBEXApplication.c_BlankSceneName, null);
	}

	// The persistent loading screen: its panel, progress bar, text and spinners.
	private static void MakeLoadingScreen()
	{
		LoadingScreen l_Screen = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		l_Screen.m_LoadingScreen = Child(l_Screen.transform, "Panel");
		l_Screen.m_ProgressBar = Child(l_Screen.m_LoadingScreen.transform, "ProgressBar").AddComponent<UISlider>();
		l_Screen.m_LoadingDescriptionText = Child(l_Screen.m_LoadingScreen.transform, "Description").AddComponent<UILabel>();
		l_Screen.m_Spinner = Child(l_Screen.m_LoadingScreen.transform, "Spinner");
		l_Screen.m_SmallSpinner = Child(l_Screen.transform, "SmallSpinner");
	}

	private static GameObject Child(Transform a_Parent, string a_Name)
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.parent = a_Parent;
		return l_Child;
	}
}
