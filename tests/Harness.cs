using System;
using System.IO;
using UnityEngine;
using Xunit;

// Engine state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests share: a clean start of the program, frames, taps on screen objects.
/// </summary>
static class Harness
{
	static Harness()
	{
		string folder = Path.Combine(Path.GetTempPath(), "runner-tests-" + Environment.ProcessId);
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
	}

	/// <summary>
	/// A first start on a new device: no saved progress, billing unpaid, no ads, nobody logged in.
	/// </summary>
	public static void Fresh()
	{
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		OnePF.OpenIAB.TestReset();
		Parse.ParseObject.TestClearServer();
		FB.TestLogOut();
		BxAds ads = BxAds.GetInstance();
		ads.RewardedAdAvailable = false;
		ads.GetCoinsAvailable = false;
		ads.DailyRewardId = null;
		Configuration.Instance.InitialGui = eScene.mainmenu;
		Configuration.Instance.OpenStoreCoinsTab = false;
		cControls.right = cControls.left = cControls.up = cControls.down = cControls.doubleTap = false;
	}

	/// <summary>
	/// A first start of the program, up to the in-game scene.
	/// </summary>
	public static void StartGame()
	{
		Fresh();
		Restart();
	}

	/// <summary>
	/// Starts the program (again, keeping what was saved): the loading scene runs until the in-game scene has
	/// started.
	/// </summary>
	public static void Restart()
	{
		Scenes.Start();
		for(int i = 0; i < 50 && Application.loadedLevelName != "SceneIngame"; i++)
			EngineHost.Frame();
		Frames(2);
	}

	public static void Frames(int count, float deltaTime = 0.02f)
	{
		for(int i = 0; i < count; i++)
			EngineHost.Frame(deltaTime);
	}

	public static void Touch(Vector3 screenPoint, TouchPhase phase)
	{
		EngineHost.SetInput(new[] { new UnityEngine.Touch(screenPoint, phase) });
		EngineHost.Frame();
	}

	/// <summary>
	/// A tap on a screen object: the touch begins in one frame and ends in the next.
	/// </summary>
	public static void Tap(GameObject target)
	{
		Vector3 point = Scenes.ScreenPoint(target);
		Touch(point, TouchPhase.Began);
		Touch(point, TouchPhase.Ended);
	}

	/// <summary>
	/// The child of an open screen (or any active object) with that name.
	/// </summary>
	public static GameObject Find(string name)
	{
		GameObject found = GameObject.Find(name);
		Assert.True(found != null, name + " not found");
		return found;
	}

	public static string Text(string name)
	{
		return Find(name).GetComponent<TextMesh>().text;
	}
}

/// <summary>
/// The engine writes what a script throws to standard error and goes on: a test whose scripts threw fails.
/// </summary>
public abstract class EngineTest : IDisposable
{
	readonly TextWriter m_stderr = Console.Error;
	readonly StringWriter m_log = new StringWriter();

	protected EngineTest() { Console.SetError(m_log); }

	public void Dispose()
	{
		Console.SetError(m_stderr);
		Assert.DoesNotContain("Exception", m_log.ToString());
	}
}
