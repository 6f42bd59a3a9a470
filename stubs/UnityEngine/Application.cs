// Stand-in for the Unity engine's Application, PlayerPrefs, Resources, TextAsset, Texture, Time and Debug:
// a plain runtime, not Unity. Scenes are what the host registered (EngineHost.RegisterScene).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor,
		IPhonePlayer, PS3, XBOX360, Android, NaCl, LinuxPlayer, FlashPlayer, MetroPlayerX86, MetroPlayerX64,
		MetroPlayerARM, WP8Player, BB10Player, WP = WP8Player
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		internal static string s_PersistentDataPath;

		public static string dataPath { get; internal set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null) s_PersistentDataPath = Path.Combine(dataPath, "PersistentData");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}

		public static string temporaryCachePath { get { return persistentDataPath; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isLoadingLevel { get { return Engine.s_PendingLoads.Count > 0; } }
		/// <summary>
		/// Reports Android until the host sets another value, whatever machine runs it, unlike
		/// Unity, which reports the platform the player is really running on.
		/// </summary>
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		/// <summary>
		/// Starts as unreachable until the host sets it, unlike Unity, which reports the device's
		/// real connection.
		/// </summary>
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.NotReachable;
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return Engine.s_SceneNames.IndexOf(s_LoadedLevelName); } }
		public static int levelCount { get { return Engine.s_SceneNames.Count; } }

		public static void LoadLevel(string a_Name) { Engine.s_PendingLoads.Add(new KeyValuePair<string, bool>(a_Name, false)); }
		public static void LoadLevel(int a_Index) { LoadLevel(Engine.s_SceneNames[a_Index]); }
		public static void LoadLevelAdditive(string a_Name) { Engine.s_PendingLoads.Add(new KeyValuePair<string, bool>(a_Name, true)); }

		/// <summary>
		/// The returned operation is done from the start, though the scene is only built at the end
		/// of the frame; in Unity isDone stays false until the load has finished.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string a_Name) { LoadLevel(a_Name); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string a_Name) { LoadLevelAdditive(a_Name); return new AsyncOperation(); }
		public static bool CanStreamedLevelBeLoaded(string a_Name) { return Engine.s_SceneNames.Contains(a_Name); }
		public static float GetStreamProgressForLevel(string a_Name) { return 1f; }

		/// <summary>
		/// Only logs the address and opens no browser, unlike Unity.
		/// </summary>
		public static void OpenURL(string a_Url) { Debug.Log("Application.OpenURL: " + a_Url); }
		/// <summary>
		/// Only logs and the program keeps running, unlike a Unity player, which quits.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - Engine.s_LevelLoadTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static readonly List<string> s_Log = new List<string>();

		private static void Write(string a_Kind, object a_Message)
		{
			string l_Line = a_Kind + (a_Message == null ? "Null" : a_Message.ToString());
			lock (s_Log) s_Log.Add(l_Line);
			Console.WriteLine(l_Line);
		}

		public static void Log(object a_Message) { Write("", a_Message); }
		public static void Log(object a_Message, Object a_Context) { Write("", a_Message); }
		public static void LogWarning(object a_Message) { Write("Warning: ", a_Message); }
		public static void LogWarning(object a_Message, Object a_Context) { Write("Warning: ", a_Message); }
		public static void LogError(object a_Message) { Write("Error: ", a_Message); }
		public static void LogError(object a_Message, Object a_Context) { Write("Error: ", a_Message); }
		public static void LogException(Exception a_Exception) { Write("Exception: ", a_Exception); }
		public static void DrawLine(Vector3 a_Start, Vector3 a_End, Color a_Color = default(Color), float a_Duration = 0f) { }
		public static void DrawRay(Vector3 a_Start, Vector3 a_Direction, Color a_Color = default(Color), float a_Duration = 0f) { }
		/// <summary>
		/// Does nothing, unlike Unity, which pauses the editor here.
		/// </summary>
		public static void Break() { }
		public static bool isDebugBuild { get { return true; } }
	}

	// Kept in a file under persistentDataPath: Save writes it, and a new run reads it back.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string[]> s_Values;
		private static string s_LoadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string[]> Values
		{
			get
			{
				if (s_Values == null || s_LoadedFrom != FilePath)
				{
					s_LoadedFrom = FilePath;
					s_Values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string[]>();
				}
				return s_Values;
			}
		}

		private static string Get(string a_Key, string a_Type)
		{
			string[] l_Value;
			return Values.TryGetValue(a_Key, out l_Value) && l_Value[0] == a_Type ? l_Value[1] : null;
		}

		public static int GetInt(string a_Key, int a_Default = 0) { string l_Value = Get(a_Key, "i"); return l_Value == null ? a_Default : int.Parse(l_Value); }
		public static float GetFloat(string a_Key, float a_Default = 0f)
		{
			string l_Value = Get(a_Key, "f");
			return l_Value == null ? a_Default : float.Parse(l_Value, System.Globalization.CultureInfo.InvariantCulture);
		}
		public static string GetString(string a_Key, string a_Default = "") { return Get(a_Key, "s") ?? a_Default; }
		public static void SetInt(string a_Key, int a_Value) { Values[a_Key] = new[] { "i", a_Value.ToString() }; }
		public static void SetFloat(string a_Key, float a_Value) { Values[a_Key] = new[] { "f", a_Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) }; }
		public static void SetString(string a_Key, string a_Value) { Values[a_Key] = new[] { "s", a_Value ?? "" }; }
		public static bool HasKey(string a_Key) { return Values.ContainsKey(a_Key); }
		public static void DeleteKey(string a_Key) { Values.Remove(a_Key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	public class TextAsset : Object
	{
		public TextAsset(string a_Text) { text = a_Text; }
		public string text { get; private set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	// A blank placeholder image: its size only; encoded, it is a blank PNG of that size.
	public class Texture2D : Texture
	{
		public Texture2D(int a_Width, int a_Height) { width = a_Width; height = a_Height; }

		public byte[] EncodeToPNG()
		{
			MemoryStream l_Png = new MemoryStream();
			l_Png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			MemoryStream l_Header = new MemoryStream();
			WriteInt(l_Header, width);
			WriteInt(l_Header, height);
			l_Header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
			WriteChunk(l_Png, "IHDR", l_Header.ToArray());
			MemoryStream l_Pixels = new MemoryStream();
			using (System.IO.Compression.ZLibStream l_Zip = new System.IO.Compression.ZLibStream(l_Pixels, System.IO.Compression.CompressionLevel.Fastest, true))
			{
				byte[] l_Row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) l_Zip.Write(l_Row, 0, l_Row.Length);
			}
			WriteChunk(l_Png, "IDAT", l_Pixels.ToArray());
			WriteChunk(l_Png, "IEND", new byte[0]);
			return l_Png.ToArray();
		}

		private static void WriteInt(Stream a_Stream, int a_Value)
		{
			a_Stream.Write(new[] { (byte)(a_Value >> 24), (byte)(a_Value >> 16), (byte)(a_Value >> 8), (byte)a_Value }, 0, 4);
		}

		private static void WriteChunk(Stream a_Stream, string a_Type, byte[] a_Data)
		{
			byte[] l_Typed = System.Text.Encoding.ASCII.GetBytes(a_Type).Concat(a_Data).ToArray();
			WriteInt(a_Stream, a_Data.Length);
			a_Stream.Write(l_Typed, 0, l_Typed.Length);
			uint l_Crc = 0xFFFFFFFF;
			foreach (byte l_Byte in l_Typed)
			{
				l_Crc ^= l_Byte;
				for (int i = 0; i < 8; i++) l_Crc = (l_Crc >> 1) ^ (0xEDB88320 & (uint)-(int)(l_Crc & 1));
			}
			WriteInt(a_Stream, (int)~l_Crc);
		}
	}

	public static class Resources
	{
		private static readonly string[] s_TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml" };
		private static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };

		public static Object Load(string a_Path)
		{
			string l_Base = Path.Combine(Application.dataPath, "Resources", a_Path);
			foreach (string l_Extension in s_TextExtensions)
			{
				if (File.Exists(l_Base + l_Extension)) return new TextAsset(File.ReadAllText(l_Base + l_Extension)) { name = Path.GetFileName(a_Path) };
			}
			foreach (string l_Extension in s_ImageExtensions)
			{
				// Any image found gives a blank 2 by 2 texture and the file is never read, unlike
				// Unity, which loads the image at its own size.
				if (File.Exists(l_Base + l_Extension)) return new Texture2D(2, 2) { name = Path.GetFileName(a_Path) };
			}
			return null;
		}

		public static Object Load(string a_Path, Type a_Type)
		{
			Object l_Asset = Load(a_Path);
			return l_Asset != null && a_Type.IsInstanceOfType(l_Asset) ? l_Asset : null;
		}

		public static T Load<T>(string a_Path) where T : Object { return Load(a_Path, typeof(T)) as T; }

		/// <summary>
		/// Frees nothing and the returned operation is already done; in Unity it unloads assets
		/// that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
