using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with the example's scenes registered and its own
/// PlayerPrefs file.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string prefsFile = Path.GetTempFileName();

	protected EngineTest()
	{
		NewRun();
		Game.initialLevel = null;
		Game.DEBUG_MODE = false;
		MainScreen.firstTime = true;
	}

	public void Dispose()
	{
		Host.Reset();
		File.Delete(prefsFile);
	}

	/// <summary>
	/// Like starting the program again: nothing is left but what PlayerPrefs saved.
	/// </summary>
	protected void NewRun()
	{
		Host.Reset();
		Host.PrefsFile = prefsFile;
		Scenes.Register();
	}

	/// <summary>
	/// Opens a level scene on its own, as Unity opens it, up to the frame the game hands over control.
	/// </summary>
	protected static Game Play(string level = "Tutorial00")
	{
		Application.LoadLevel(level);
		Host.Step(3);
		return Find<Game>("Game");
	}

	/// <summary>
	/// An empty falling level for a test's own objects, played with the example's MainScene.
	/// </summary>
	protected static Level Rig()
	{
		Host.RegisterScene("Rig", () => Scenes.Level("Rig", new Vector2(0, 0), new Vector2(0, -1000), new Vector2(0, -2), null));
		return Play("Rig").currentLevel;
	}

	protected static T Find<T>(string tag)
	{
		return GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
	}

	protected static Player ThePlayer(Game game)
	{
		return game.player.GetComponent<Player>();
	}

	protected static void StepUntil(Func<bool> done, int maxFrames = 600)
	{
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < maxFrames, "did not happen within " + maxFrames + " frames");
			Host.Step();
		}
	}
}
