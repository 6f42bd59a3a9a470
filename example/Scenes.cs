/*
 * Builds each scene in code: Register gives EngineHost one builder per scene name, and each
 * builder creates the objects and components that scene holds. The first scene gets the level
 * loader, the language holder, the loading screen and the server manager. The next scene gets the
 * main menu loader. The menu scene gets a taunt animator wired to two characters. The private
 * helpers MakeLoadingScreen, Character and Child build the nested parts.
 */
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
			new GameObject("JALVIBEXServerManager").AddComponent<JALVIBEXServerManager>();
		});
		EngineHost.RegisterScene("scPreMainMenu", () =>
		{
			new GameObject("MainMenuScenePrefab").AddComponent<LoadMainMenu3DBit>();
		});
		EngineHost.RegisterScene("scMainMenu3DBitLow", () =>
		{
			MainMenuTauntAnimator l_Taunts = new GameObject("MainMenu3DBit").AddComponent<MainMenuTauntAnimator>();
			// Character returns the character object and writes the idle clip and both taunt clips
			// through its out parameters, straight into the animator's fields.
			l_Taunts.m_Shaman = Character("Shaman", out l_Taunts.m_ShamanIdle, out l_Taunts.m_ShamanTaunts);
			l_Taunts.m_Dragon = Character("Dragon", out l_Taunts.m_DragonIdle, out l_Taunts.m_DragonTaunts);
			l_Taunts.m_TauntDelayMin = 2.0f;
			l_Taunts.m_TauntDelayRange = 3.0f;
			l_Taunts.m_TauntSeparation = 1.0f;
		});
		// The blank scene is registered with no builder.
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
		// SmallSpinner is parented to the screen root rather than to Panel, so it sits outside the
		// panel's hierarchy.
		l_Screen.m_SmallSpinner = Child(l_Screen.transform, "SmallSpinner");
	}

	// A character of the 3D backdrop with its idle and taunt animations.
	private static GameObject Character(string a_Name, out AnimationClip a_Idle, out AnimationClip[] a_Taunts)
	{
		Animation l_Animation = new GameObject(a_Name).AddComponent<Animation>();
		a_Idle = new AnimationClip { name = a_Name + "Idle" };
		// The clips are named from the character, so Dragon gives DragonIdle, DragonTaunt1 and
		// DragonTaunt2. The clips are created here but never added to the Animation component.
		a_Taunts = new[] { new AnimationClip { name = a_Name + "Taunt1" }, new AnimationClip { name = a_Name + "Taunt2" } };
		return l_Animation.gameObject;
	}

	private static GameObject Child(Transform a_Parent, string a_Name)
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.parent = a_Parent;
		return l_Child;
	}
}
