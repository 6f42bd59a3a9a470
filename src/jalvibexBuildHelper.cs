using UnityEngine;

/// <summary>
/// 	What this build holds: its compile-time symbols and its scenes.
/// </summary>
public static class jalvibexBuildHelper
{
	public static bool HasDefine(string a_Define)
	{
		switch (a_Define)
		{
#if CHEATS_ENABLED
			case "CHEATS_ENABLED": return true;
#endif
#if NO_SOCIAL
			case "NO_SOCIAL": return true;
#endif
#if OGL2
			case "OGL2": return true;
#endif
			default: return false;
		}
	}

	public static bool HasSceneInBuild(string a_SceneName)
	{
		return Application.CanStreamedLevelBeLoaded(a_SceneName);
	}
}
