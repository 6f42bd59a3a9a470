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
}
