using System;
using System.IO;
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
		EngineHost.Reset();
		EngineHost.SetDataPaths(AppContext.BaseDirectory, m_PersistentPath);
		PlayerPrefs.DeleteAll();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(m_PersistentPath, true); } catch (IOException) { }
	}
}
