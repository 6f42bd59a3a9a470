// Stand-in for the Unity engine's Input, Screen, SystemInfo and the script attributes: a plain runtime,
// not Unity. The host sets the pointer, keys and touches (EngineHost); Down/Up last one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static readonly HashSet<int> s_Held = new HashSet<int>();
		internal static readonly HashSet<int> s_Down = new HashSet<int>();
		internal static readonly HashSet<int> s_Up = new HashSet<int>();
		internal static Touch[] s_Touches = new Touch[0];

		public static Vector3 mousePosition { get; internal set; }
		public static string inputString { get; internal set; } = "";
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int a_Index) { return s_Touches[a_Index]; }
		public static bool GetKey(KeyCode a_Key) { return s_Held.Contains((int)a_Key); }
		public static bool GetKeyDown(KeyCode a_Key) { return s_Down.Contains((int)a_Key); }
		public static bool GetKeyUp(KeyCode a_Key) { return s_Up.Contains((int)a_Key); }
		public static bool GetMouseButton(int a_Button) { return GetKey(KeyCode.Mouse0 + a_Button); }
		public static bool GetMouseButtonDown(int a_Button) { return GetKeyDown(KeyCode.Mouse0 + a_Button); }
		public static bool GetMouseButtonUp(int a_Button) { return GetKeyUp(KeyCode.Mouse0 + a_Button); }
		/// <summary>
		/// Gives 0 for every name, so scripts reading axes never see movement; Unity reads the axis
		/// from the project's input settings and throws for a name not set up there.
		/// </summary>
		public static float GetAxis(string a_Axis) { return 0f; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		/// <summary>
		/// Fixed at 160 here, whatever screen size EngineHost sets; Unity reports the device's own
		/// value.
		/// </summary>
		public static float dpi { get { return 160f; } }
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		public static string deviceModel { get; internal set; } = "Stand-in device";
		public static string deviceName { get { return "Stand-in"; } }
		public static string deviceUniqueIdentifier { get { return "stand-in-device-id"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get; internal set; } = 2048;
		public static int graphicsMemorySize { get { return 512; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string a_Menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] m_Types;
		public RequireComponent(Type a_Type) { m_Types = new[] { a_Type }; }
		public RequireComponent(Type a_Type, Type a_Type2) { m_Types = new[] { a_Type, a_Type2 }; }
	}
}
