/*
 * Drives the start-up loader, the in-game Game state machine and the tutorial by stepping frames
 * and checking which screens exist. The loader test starts from Harness.Fresh and Scenes.Start,
 * and the others from Harness.StartGame. Each test pushes a state change on Game.Instance, lets
 * frames pass, then asserts the state, the open screens and the values kept in Configuration and
 * MyStore.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The loading screen, the in-game scene (Game) and the tutorial.
/// </summary>
public class GameFlowTests : EngineTest
{
	static bool Open(string screen)
	{
		// Unity names an instantiated prefab after its source with "(Clone)" appended, so a screen
		// is found by its prefab name plus that suffix.
		return GameObject.Find(screen + "(Clone)") != null;
	}

	[Fact]
	public void LoadingTakesOneStepAFrameAndStartsTheIngameScene()
	{
		Harness.Fresh();
		Scenes.Start();
		// Only the Android progress object is used; the web player one must not exist.
		Assert.Null(GameObject.Find("ProgressWebPlayer"));
		ResourcesLoaderInterface progress = Harness.Find("ProgressAndroid").GetComponent<ResourcesLoaderInterface>();
		Material bar = new Material("ProgressBar");
		// The material goes into the loader's _progressBar field so the bar's _Width can be read
		// back after each frame.
		Scenes.Set(progress, "_progressBar", bar);
		TextMesh text = progress.GetComponentInChildren<TextMesh>();
		Transform main = Harness.Find("Main").transform;

		// Frame n shows step n - 1; PrefabsList and MaterialsController are kept after steps 5 and 6, SoundManager
		// at step 10 with the scene change.
		for(int n = 1; n <= 11; n++)
		{
			EngineHost.Frame();
			// Worked example: at frame 4 the text is "30 %" and _Width 0.3; at frame 11 they are
			// "100 %" and 1.0.
			Assert.Equal((n - 1) * 10 + " %", text.text);
			Assert.Equal((n - 1) * 0.1f, bar.GetFloat("_Width"), 4);
			// Child count by frame: 0 up to frame 5, 1 at frame 6, 2 from frame 7 to 10, and 3 at
			// frame 11.
			Assert.Equal((n >= 6 ? 1 : 0) + (n >= 7 ? 1 : 0) + (n >= 11 ? 1 : 0), main.childCount);
			Assert.Equal(n == 11 ? "SceneIngame" : "", Application.loadedLevelName);
		}
		Assert.Equal(new[] { "PrefabsList", "MaterialsController", "SoundManager" },
			new[] { main.GetChild(0).name, main.GetChild(1).name, main.GetChild(2).name });
		Harness.Frames(2);
		// Main keeps the same transform after the scene load, so its kept children survive the
		// change of level.
		Assert.Same(main, Harness.Find("Main").transform);
		Assert.True(Open("GuiMainMenu"));
	}

	[Fact]
	public void GameRunsFromTheMenuThroughPlayToGameOverAndReloads()
	{
		Harness.StartGame();
		Game game = Game.Instance;
		Assert.Equal(eGameState.menu, game.GameState);
		Assert.True(Open("GuiMainMenu"));
		// With the tutorial marked finished, the restart goes to play rather than tutorial, as the
		// tutorial test confirms.
		Configuration.Instance.setTutorialFinished();

		game.setRestart();
		Harness.Frames(50);
		Assert.Equal(eGameState.play, game.GameState);
		Assert.True(Open("GuiHud"));
		Assert.False(Open("GuiMainMenu"));
		Assert.Equal(1, Configuration.Instance.getGameRun());
		for(int i = 0; i < 3; i++)
			game.setCollectableCollided(ePowerUpType.coin, Vector3.zero, null);

		game.setGameOver();
		int score = game.getScore();
		Harness.Frames(5);
		// The score is taken right after setGameOver and checked again five frames later, so the
		// score must stop counting once the run ends.
		Assert.InRange(score, 15, 16);
		Assert.Equal(score, game.getScore());
		Assert.True(game.NewRecord);
		Assert.Equal(score, Configuration.Instance.getBestScore());
		// The three coins collected during the run are added to the store's coin stock.
		Assert.Equal(3, MyStore.Instance.FindCoin().stock);
		Assert.True(Open("GuiGameOver"));
		Assert.False(Open("GuiHud"));

		// The scene is built again; the coins were saved. The store opens when Configuration names it.
		Configuration.Instance.InitialGui = eScene.store;
		game.LoadSceneIngame();
		Harness.Frames(2);
		// LoadSceneIngame builds a new Game, so any reference held from before the reload is
		// stale.
		Assert.NotSame(game, Game.Instance);
		Assert.Equal(3, MyStore.Instance.FindCoin().stock);
		Assert.True(Open("GuiStore"));
		Assert.False(Open("GuiGameOver"));
	}

	[Fact]
	public void RunSpeedIsCappedAndPowerUpsRunOutAndRestartClearsTheRun()
	{
		Harness.StartGame();
		Game game = Game.Instance;
		Configuration.Instance.setTutorialFinished();
		game.setRestart();

		game.setCollectableCollided(ePowerUpType.scoremultiplier, Vector3.zero, null);
		game.setCollectableCollided(ePowerUpType.magnet, Vector3.zero, null);
		game.setCollectableCollided(ePowerUpType.coin, Vector3.zero, null);
		Harness.Frames(50);
		// Double score for one second at about 15 units a second.
		Assert.InRange(game.getScore(), 30, 31);
		Assert.True(game.getMagnet());
		// Ten one-second frames outlast both power-ups: the multiplier is back to 1 and the magnet
		// is off.
		Harness.Frames(10, 1f);
		Assert.Equal(1, game.getScoreMultiplier());
		Assert.False(game.getMagnet());
		Harness.Frames(80, 1f);
		// Eighty more seconds of running leave the speed factor capped at 2.
		Assert.Equal(2f, game.getRunSpeedFactor());

		game.setRestart();
		// Restart clears the score, the coin count and the speed factor of the previous run.
		Assert.Equal(0, game.getScore());
		Assert.Equal(0, game.getCoinsCount());
		Assert.Equal(1f, game.getRunSpeedFactor());
	}

	[Fact]
	public void TriggersStepTheTutorialUntilItFinishesIntoPlay()
	{
		Harness.StartGame();
		Game game = Game.Instance;
		game.setRestart();
		Harness.Frames(1);
		// The tutorial is not marked finished, so the restart goes to tutorial instead of play.
		Assert.Equal(eGameState.tutorial, game.GameState);
		Assert.False(Open("GuiHud"));
		Animation animation = Harness.Find("GuiTutorial(Clone)").GetComponent<Animation>();
		Transform player = game.getPlayer().transform;

		// The double tap step appears twice. Its first pass shows the tap hint above with an empty
		// middle text, and its second shows the finish text.
		string[] clips = { "TutorialJump", "TutorialCrouch", "TutorialLeft", "TutorialRight", "TutorialDobleTap", "TutorialDobleTap" };
		string[] mid = { "tutorialup_text", "tutorialdown_text", "tutorialleft_text", "tutorialright_text", "", "tutorialfinish_text" };
		for(int i = 0; i < clips.Length; i++)
		{
			// Each step puts the player at z = 10, 20, and so on up to 60, one trigger per step.
			// For example, i = 4 moves to z = 50, the first double tap.
			player.position = new Vector3(0, 0, 10 * (i + 1));
			Harness.Frames(1);
			Assert.True(animation.IsPlaying(clips[i]));
			Assert.Equal(mid[i], Harness.Text("_TextMid"));
			Assert.Equal(i == 4 ? "tutorialtap1_text" : "", Harness.Text("_textUp"));
			// The arrow goes at the double tap.
			Assert.Equal(i < 4, GameObject.Find("_flecha") != null);
		}
		// All six steps shown are not yet enough to finish the tutorial.
		Assert.False(Configuration.Instance.getTutorialFinished());

		// z = 70 is the trigger that ends the tutorial and starts play.
		player.position = new Vector3(0, 0, 70);
		Harness.Frames(1);
		Assert.True(Configuration.Instance.getTutorialFinished());
		Assert.Equal(eGameState.play, game.GameState);
		Assert.False(Open("GuiTutorial"));
		Assert.True(Open("GuiHud"));

		// Outside the tutorial a trigger does nothing; the next run skips the tutorial.
		player.position = new Vector3(0, 0, 10);
		Harness.Frames(1);
		Assert.Equal(eGameState.play, game.GameState);
		Assert.False(Open("GuiTutorial"));
		game.setRestart();
		Harness.Frames(1);
		Assert.Equal(eGameState.play, game.GameState);
		Assert.False(Open("GuiTutorial"));
	}
}
