// Stand-in for the Unity engine's host side (the player itself): what example/ and the tests call to
// register scenes, step frames, set input and the data folders. Not part of Unity's API.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		// What a scene holds: a_Build makes its objects, as a scene file would, when the scene loads.
		public static void RegisterScene(string a_Name, Action a_Build)
		{
			if (!Engine.s_SceneNames.Contains(a_Name)) Engine.s_SceneNames.Add(a_Name);
			Engine.s_Scenes[a_Name] = a_Build;
		}

		// Loads a_Name at once, as the player does with its first scene.
		public static void StartScene(string a_Name) { Engine.LoadScene(a_Name, false); }

		// Builds objects with their Awake and OnEnable held back until a_Build is done, as a scene load does.
		public static void Build(Action a_Build) { Engine.Build(a_Build); }

		// A prefab, as a project's assets hold one: out of the scene, for Instantiate to clone.
		public static GameObject Prefab(Func<GameObject> a_Build) { return Engine.MakePrefab(a_Build); }

		public static void Step(int a_Frames = 1, float a_DeltaTime = 1f / 30f)
		{
			for (int i = 0; i < a_Frames; i++) Engine.Frame(a_DeltaTime);
		}

		// Steps frames until a_Done holds or a_MaxFrames have passed; true when it held.
		public static bool StepUntil(Func<bool> a_Done, int a_MaxFrames = 1000, float a_DeltaTime = 1f / 30f)
		{
			for (int i = 0; i < a_MaxFrames && !a_Done(); i++) Engine.Frame(a_DeltaTime);
			return a_Done();
		}

		public static void SetDataPaths(string a_DataPath, string a_PersistentDataPath)
		{
			if (a_DataPath != null) Application.dataPath = a_DataPath;
			if (a_PersistentDataPath != null)
			{
				Directory.CreateDirectory(a_PersistentDataPath);
				Application.s_PersistentDataPath = a_PersistentDataPath;
			}
		}

		public static void SetPlatform(RuntimePlatform a_Platform) { Application.platform = a_Platform; }
		public static void SetInternetReachability(NetworkReachability a_Reachability) { Application.internetReachability = a_Reachability; }

		public static void SetDevice(string a_Model, int a_MemoryMegabytes)
		{
			SystemInfo.deviceModel = a_Model;
			SystemInfo.systemMemorySize = a_MemoryMegabytes;
		}

		public static void SetScreen(int a_Width, int a_Height)
		{
			Screen.width = a_Width;
			Screen.height = a_Height;
		}

		public static void SetMousePosition(Vector3 a_Position) { Input.mousePosition = a_Position; }

		public static void SetMouseButton(int a_Button, bool a_Held) { SetKey(KeyCode.Mouse0 + a_Button, a_Held); }

		// Held keys stay held; a change shows as Down or Up for the next frame.
		public static void SetKey(KeyCode a_Key, bool a_Held)
		{
			int l_Key = (int)a_Key;
			if (a_Held && Input.s_Held.Add(l_Key)) Input.s_Down.Add(l_Key);
			if (!a_Held && Input.s_Held.Remove(l_Key)) Input.s_Up.Add(l_Key);
		}

		// Text typed during the next frame.
		public static void SetInputString(string a_Typed) { Input.inputString = a_Typed ?? ""; }

		public static void SetTouches(params Touch[] a_Touches) { Input.s_Touches = a_Touches ?? new Touch[0]; }

		// The app going to the background (true) or coming back (false), as the phone tells the player.
		public static void SetApplicationPaused(bool a_Paused) { Engine.SendToAll("OnApplicationPause", a_Paused); }

		public static void Quit() { Engine.SendToAll("OnApplicationQuit", null); }

		// Exceptions thrown by scripts' messages and coroutines (logged, as Unity does, and kept here).
		public static IList<Exception> Exceptions { get { return Engine.s_Exceptions; } }

		public static IList<string> Log { get { return Debug.s_Log; } }

		// Destroys every object and forgets scenes, time, input and the log: a fresh player.
		public static void Reset() { Engine.Reset(); }
	}
}
