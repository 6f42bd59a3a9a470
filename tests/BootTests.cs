/*
 * Checks the start-up scene flow: the first scene handing over to the pre-main-menu scene with its
 * additive backdrop, loaders removing themselves, the one-shot m_DontLoad flag, loading through
 * the blank scene, and TimingLogger's warning. Scenes.Register sets up the scenes these loads
 * reach.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : EngineTest
{
	[Fact]
	public void FirstSceneLoadsPreMainMenuAndItsBackdrop()
	{
		Scenes.Register();
		EngineHost.StartScene("scPrePreMainMenu");
		EngineHost.Step(3);
		Assert.Equal("scPreMainMenu", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("MainMenu3DBit"));
		// The loader object is gone once its load has run.
		Assert.Null(GameObject.Find("LoadPreMainMenu"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PreMainMenuLoaderInAnotherSceneDestroysItself()
	{
		EngineHost.RegisterScene("scMainMenu", () => new GameObject("Loader").AddComponent<LoadPreMainMenu>());
		EngineHost.StartScene("scMainMenu");
		EngineHost.Step(2);
		Assert.Equal("scMainMenu", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Loader"));
	}

	[Fact]
	public void DontLoadSkipsOneAdditiveLoadThenResets()
	{
		Scenes.Register();
		// The flag suppresses one backdrop load and is then cleared, so the next start loads the
		// backdrop.
		LoadMainMenu3DBit.m_DontLoad = true;
		EngineHost.StartScene("scPreMainMenu");
		EngineHost.Step(2);
		Assert.Null(GameObject.Find("MainMenu3DBit"));
		Assert.False(LoadMainMenu3DBit.m_DontLoad);

		EngineHost.StartScene("scPreMainMenu");
		EngineHost.Step(2);
		Assert.NotNull(GameObject.Find("MainMenu3DBit"));
	}

	[Fact]
	public void LoadThroughBlankPassesTheBlankSceneFirst()
	{
		Scenes.Register();
		bool l_Called = false;
		// The callback must not run in the first 10 frames but must run within the next 10, with
		// the blank scene current at that point. The target scene follows two frames later.
		JALVIBEXApplication.LoadLevelThroughBlankDelayed("scPreMainMenu", 0.5f, () => l_Called = true);
		EngineHost.Step(10);
		Assert.False(l_Called);
		Assert.True(EngineHost.StepUntil(() => l_Called, 10));
		Assert.Equal(JALVIBEXApplication.c_BlankSceneName, Application.loadedLevelName);
		EngineHost.Step(2);
		Assert.Equal("scPreMainMenu", Application.loadedLevelName);
		Assert.Null(GameObject.Find("LoadLevelThroughBlank"));
	}

	[Fact]
	public void StopClockWithNoClockRunningOnlyWarns()
	{
		TimingLogger.StopClock("Nothing started");
		Assert.Contains(EngineHost.Log, l => l.StartsWith("Warning: TimingLogger"));
	}
}
