using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;
using static GameplayTests;

/// <summary>
/// The HUD and the screen layout (GuiScaler on the HUD and on other groups).
/// </summary>
public class HudTests : EngineTest
{
	// A first start, then a run in play with that best score saved; the HUD has run one frame.
	static void Play(int bestScore)
	{
		Harness.StartGame();
		Configuration.Instance.setTutorialFinished();
		Configuration.Instance.setBestScore(bestScore);
		Game.Instance.setRestart();
		Harness.Frames(1);
	}

	// Runs the test with the app's language set (numbers in en-US), then puts the cultures back.
	static void InLanguage(string language, Action test)
	{
		CultureInfo ui = CultureInfo.CurrentUICulture, culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentUICulture = new CultureInfo(language);
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		try { test(); }
		finally { CultureInfo.CurrentUICulture = ui; CultureInfo.CurrentCulture = culture; }
	}

	static int Stars()
	{
		return Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "Stars(Clone)").Length;
	}

	#region HUD
	[Fact]
	public void HudShowsTheRunAndCountsDownToTheBestScoreThenCelebratesOnce()
	{
		InLanguage("en", () => {
			Play(1000);
			Assert.Equal("0", Harness.Text("_labelDistance"));
			Assert.Equal("0", Harness.Text("_labelCoinsCount"));
			Assert.Equal("0", Harness.Text("_labelBoards"));
			Assert.Equal("x1", Harness.Text("_labelMultiplier"));
			Assert.Equal("1,000", Harness.Text("_labelBestScore"));
			Assert.Same(Game.Instance.getPrefabsList().NormalFont, Harness.Find("_labelDistance").GetComponent<TextMesh>().font);

			MyStore.Instance.Give("boards", 1234);
			// A coin, then one power-up a second: each timer shows its own time left.
			foreach (ePowerUpType type in Enum.GetValues(typeof(ePowerUpType)))
			{
				Game.Instance.setCollectableCollided(type, Vector3.zero, null);
				Harness.Frames(1, 1f);
			}
			Assert.Equal("1", Harness.Text("_labelCoinsCount"));
			Assert.Equal("1,234", Harness.Text("_labelBoards"));
			Assert.Equal("x2", Harness.Text("_labelMultiplier"));
			string[] timers = { "_labelMagnetTimer", "_labelShoesTimer", "_labelJetPackTimer", "_labelMultiplierTimer", "_labelBoardTimer" };
			for (int i = 0; i < timers.Length; i++)
				Assert.Equal((5 + i).ToString(), Harness.Text(timers[i]));
			int score = Game.Instance.getScore();
			Assert.InRange(score, 1, 999);
			Assert.Equal(score.ToString(), Harness.Text("_labelDistance"));
			Assert.Equal((1000 - score).ToString(), Harness.Text("_labelBestScore"));
			Animation scoreGroup = Harness.Find("ScoreGroup").GetComponent<Animation>();
			Assert.False(scoreGroup.IsPlaying("BestScore"));
			Assert.Equal(0, Stars());

			// Beaten: the animation, a star now and one 0.3 s later, and the countdown is gone.
			Harness.Frames(1, 40f);
			Assert.Equal(Game.Instance.getScore().ToString("#,#"), Harness.Text("_labelDistance"));
			Assert.Equal("0", Harness.Text("_labelMagnetTimer"));
			Assert.Equal("x1", Harness.Text("_labelMultiplier"));
			Assert.True(scoreGroup.IsPlaying("BestScore"));
			Assert.Equal(1, Stars());
			Assert.Null(GameObject.Find("BestScorePanel"));
			Harness.Frames(15);
			Assert.Equal(2, Stars());
			Harness.Frames(30);
			Assert.Equal(2, Stars());
		});
	}

	[Fact]
	public void HudInRussianUsesItsFontAndDotsAndHidesTheCountdownWithoutABestScore()
	{
		InLanguage("ru", () => {
			Play(0);
			PrefabsList prefabs = Game.Instance.getPrefabsList();
			Assert.Same(prefabs.RussianFont, Harness.Find("_labelMagnetTimer").GetComponent<TextMesh>().font);
			Assert.Same(prefabs.RussianFont.material, Harness.Find("_labelMagnetTimer").GetComponent<MeshRenderer>().material);
			Assert.Null(GameObject.Find("BestScorePanel"));

			MyStore.Instance.Give("boards", 1234);
			Harness.Frames(1, 40f);
			Assert.Equal("1.234", Harness.Text("_labelBoards"));
			// No best score to beat: no celebration.
			Assert.False(Harness.Find("ScoreGroup").GetComponent<Animation>().IsPlaying("BestScore"));
			Harness.Frames(20);
			Assert.Equal(0, Stars());
		});
	}
	#endregion

	#region Screen layout
	[Fact]
	public void HudGroupsArePlacedAndFittedInTheirCornersOfTheView()
	{
		Play(0);
		// The 800 x 480 view is 16.67 x 10 units around the Gui Camera.
		Transform score = Harness.Find("ScoreGroup").transform;
		Transform coins = Harness.Find("CoinsGroup").transform;
		Near(new Vector3(-8.333333f, 5, -990), score.position);
		// The 4 x 2 sprite shrinks to fit the 1.5 units of height.
		Near(new Vector3(0.75f, 0.75f, 1), score.localScale);
		Near(new Vector3(8.333333f, 5, -990), coins.position);
		// The 3 x 1 collider fits already and is not enlarged.
		Near(Vector3.one, coins.localScale);
	}

	static SpriteRenderer Sprite(Transform parent, string name, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		sprite.size = size;
		return sprite;
	}

	static GuiComponent Group(GameObject screen, Vector3 spriteSize, PivotPosition pivot, Vector2 min, Vector2 max)
	{
		GameObject group = new GameObject("Group");
		group.transform.parent = screen.transform;
		Sprite(group.transform, "Sprite", spriteSize);
		return new GuiComponent { pivot = group.transform, pivotPosition = pivot, boundRect = new RectDefinition { min = min, max = max } };
	}

	[Fact]
	public void GroupsFollowAPortraitViewShareTheSmallestScaleOrStretchToFill()
	{
		int width = Screen.width, height = Screen.height;
		Screen.width = 480;
		Screen.height = 800;
		try
		{
			// A 6 x 10 view from (-3, -5) to (3, 5); the groups below are built at the origin.
			Play(0);
			// A group measured by its collider shrinks on each axis to its 1.8 x 1.5 rectangle.
			Near(new Vector3(3, 5, -990), Harness.Find("CoinsGroup").transform.position);
			Near(new Vector3(0.6f, 1.5f, 1), Harness.Find("CoinsGroup").transform.localScale);

			GameObject screen = new GameObject("Screen");
			screen.SetActive(false);
			GuiComponent low = Group(screen, new Vector3(4, 2, 0), PivotPosition.BottomLeft, Vector2.zero, new Vector2(0.5f, 0.1f));
			GuiComponent wide = Group(screen, Vector3.one, PivotPosition.BottomRight, new Vector2(0.5f, 0), new Vector2(1, 0.5f));
			GuiComponent fill = Group(screen, new Vector3(2, 1, 0), PivotPosition.MiddleCenter, new Vector2(0.25f, 0.25f), new Vector2(0.75f, 0.75f));
			low.shareScale = wide.shareScale = fill.scaleUp = true;
			// Left out of the measure.
			Sprite(low.pivot, "IgnoreForResize", Vector3.one * 50);
			Sprite(low.pivot, "Mask", Vector3.one * 50).material = new Material("DepthMask");
			GuiScaler scaler = screen.AddComponent<GuiScaler>();
			scaler.GuiComponents = new List<GuiComponent> { low, wide, fill };
			screen.SetActive(true);
			Harness.Frames(1);
			// Scaling again (the inspector toggle) keeps every size.
			scaler.debugScale = true;
			Harness.Frames(1);

			// Both shared groups take the smaller fit (0.5 for 4 x 2 in 3 x 1), even the one that could grow.
			Near(new Vector3(-3, -5, 0), low.pivot.position);
			Near(new Vector3(0.5f, 0.5f, 1), low.pivot.localScale);
			Near(new Vector3(3, -5, 0), wide.pivot.position);
			Near(new Vector3(0.5f, 0.5f, 1), wide.pivot.localScale);
			// Scaled up on each axis to its 3 x 5 rectangle.
			Near(Vector3.zero, fill.pivot.position);
			Near(new Vector3(1.5f, 5, 1), fill.pivot.localScale);
		}
		finally
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
	#endregion
}
