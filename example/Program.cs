using System;
using UnityEngine;

/// <summary>
/// 	Does the engine's part: registers the scenes, starts the first one and steps frames until the
/// 	boot chain has run.
/// </summary>
public static class Program
{
	public static int Main(string[] a_Args)
	{
		Scenes.Register();
		EngineHost.StartScene("scPrePreMainMenu");
		bool l_Done = EngineHost.StepUntil(() => GameObject.Find("MainMenu3DBit") != null, 300);
		EngineHost.Step(30);
		l_Done &= GameObject.Find("LoadingScreen") != null;
		Console.WriteLine(l_Done ? "Started: " + Application.loadedLevelName + " with scMainMenu3DBitLow" : "The boot chain did not finish");
		return l_Done && EngineHost.Exceptions.Count == 0 ? 0 : 1;
	}
}
