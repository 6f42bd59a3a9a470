using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 	Each test starts a fresh player: no objects, no scenes, time 0 and its own persistent folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string m_PersistentPath = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		// Numbers are formatted as the game's players would see them in English.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		EngineHost.Reset();
		EngineHost.SetDataPaths(AppContext.BaseDirectory, m_PersistentPath);
		PlayerPrefs.DeleteAll();
		I18nManager.LoadKeysAndTagsForLanguage(new I18nLanguage("English", "en_US"), true, false);
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(m_PersistentPath, true); } catch (IOException) { }
	}

	// Gives each empty public GameObject or component field of a_Script a new child object holding it,
	// as a scene's inspector references would.
	public static T Wire<T>(T a_Script, params string[] a_Except) where T : Component
	{
		foreach (FieldInfo l_Field in a_Script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (l_Field.GetValue(a_Script) as UnityEngine.Object != null || Array.IndexOf(a_Except, l_Field.Name) >= 0) continue;
			if (l_Field.FieldType == typeof(GameObject))
			{
				GameObject l_Child = new GameObject(l_Field.Name);
				l_Child.transform.parent = a_Script.transform;
				l_Field.SetValue(a_Script, l_Child);
			}
			else if (typeof(Component).IsAssignableFrom(l_Field.FieldType) && !l_Field.FieldType.IsAbstract)
			{
				GameObject l_Child = new GameObject(l_Field.Name);
				l_Child.transform.parent = a_Script.transform;
				l_Field.SetValue(a_Script, l_Child.AddComponent(l_Field.FieldType));
			}
		}
		return a_Script;
	}
}
