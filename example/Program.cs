using System;
using UnityEngine;

/// <summary>
/// Runs the loading scene frame by frame, then the in-game scene, and prints what is on screen.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scenes.Start();
		TextMesh progress = GameObject.Find("ProgressAndroid").GetComponentInChildren<TextMesh>();
		string shown = progress.text;
		for (int i = 0; i < 100 && Application.loadedLevelName != "SceneIngame"; i++)
		{
			EngineHost.Frame(0.02f);
			if (progress.text != shown)
			{
				shown = progress.text;
				Console.WriteLine("Loading " + shown);
			}
		}

		for (int i = 0; i < 10; i++)
			EngineHost.Frame(0.02f);
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.parent != null || !t.name.EndsWith("(Clone)"))
				continue;
			Console.WriteLine("Screen: " + t.name);
			foreach (TextMesh text in t.GetComponentsInChildren<TextMesh>())
				Console.WriteLine("  " + text.name + ": " + text.text);
		}
		Console.WriteLine("Coins: " + MyStore.Instance.FindCoin().stock);
	}
}
