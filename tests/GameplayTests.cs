using UnityEngine;
using Xunit;

/// <summary>
/// Coins, the bus obstacle and the swipe controls, in the in-game scene.
/// </summary>
public class GameplayTests : EngineTest
{
	// A first start, then a run in play (the tutorial done).
	static void Play()
	{
		Harness.StartGame();
		Configuration.Instance.setTutorialFinished();
		Game.Instance.setRestart();
		Harness.Frames(10);
	}

	internal static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + ", was " + actual);
	}

	// A spawner as a street piece would hold it; direction 0 forward, 1 left, 2 right.
	static Transform Spawner(Vector3 position, bool jump, bool allLanes, int direction)
	{
		GameObject go = new GameObject("Spawner");
		go.SetActive(false);
		go.transform.position = position;
		CoinSpawner spawner = go.AddComponent<CoinSpawner>();
		spawner.MaxCoins = 5;
		Scenes.Set(spawner, "Jump", jump);
		Scenes.Set(spawner, "AllLanes", allLanes);
		Scenes.Set(spawner, "_direccion", direction);
		go.SetActive(true);
		return go.transform;
	}

	static BusController NewBus(Vector3 position, float velocity)
	{
		GameObject go = new GameObject("NewBus");
		go.SetActive(false);
		go.transform.position = position;
		BusController bus = go.AddComponent<BusController>();
		Scenes.Set(bus, "_velocity", velocity);
		Scenes.Set(bus, "_wheels", new Transform[0]);
		go.AddComponent<BoxCollider>().size = new Vector3(2.5f, 3, 10);
		go.AddComponent<Rigidbody>();
		go.SetActive(true);
		return bus;
	}

	#region Coins
	[Fact]
	public void SpawnerLaysALineThatThePlayerCollectsWithASparkle()
	{
		Play();
		Transform spawner = Harness.Find("CoinSpawner").transform;
		// MaxCoins + 1 coins on the street's top, from 2 units past the ray's start.
		Assert.Equal(6, spawner.childCount);
		for (int i = 0; i < 6; i++)
			Near(new Vector3(0, 0, 22.25f + 2 * i), spawner.GetChild(i).position);
		Assert.Null(spawner.parent);

		Transform render = Harness.Find("DestelloCoins").transform.GetChild(0);
		Vector3 collected = spawner.GetChild(2).position;
		Game.Instance.getPlayer().transform.position = collected;
		Harness.Frames(1);
		Assert.Equal(1, Game.Instance.getCoinsCount());
		Assert.Equal(5, spawner.childCount);
		Near(collected, Harness.Find("DestelloCoins").transform.position);
		Harness.Frames(24);
		// The sparkle follows its curve up to full size at half a second, then back to nothing.
		Near(Vector3.one, render.localScale);
		Harness.Frames(40);
		Near(Vector3.zero, render.localScale);
		Assert.Equal(1, Game.Instance.getCoinsCount());
	}

	[Fact]
	public void SpawnerLinesGoSidewaysAcrossAllLanesInAnArcOnWhatIsBelow()
	{
		Play();
		GameObject platform = new GameObject("Platform");
		platform.AddComponent<BoxCollider>().size = new Vector3(10, 1, 20);
		platform.transform.position = new Vector3(0, 1.5f, 110);
		Transform left = Spawner(new Vector3(2, 1, 140), false, false, 1);
		Transform arc = Spawner(new Vector3(-3, 3, 100), true, true, 0);
		Transform high = Spawner(new Vector3(0, 10, 160), false, false, 0);
		Harness.Frames(8);

		// From the right lane, a left line crosses one lane in MaxCoins steps.
		Assert.Equal(6, left.childCount);
		for (int i = 0; i < 6; i++)
			Near(new Vector3(3.1666667f - 0.6333333f * i, 0, 142.25f + 2 * i), left.GetChild(i).position);

		// Rows of three lanes on the platform's top, rising and falling; the spawner moves onto the platform.
		Assert.Equal(18, arc.childCount);
		Assert.Same(platform.transform, arc.parent);
		float[] heights = { 2, 2.84f, 3.32f, 3.44f, 3.2f, 2.6f };
		for (int i = 0; i < 6; i++)
			for (int lane = 0; lane < 3; lane++)
				Near(new Vector3(3.1666667f * (lane == 0 ? 0 : lane == 1 ? -1 : 1), heights[i], 102.25f + 2 * i), arc.GetChild(3 * i + lane).position);

		// Nothing within 5 units below: the line stays at the spawner's height.
		Assert.Equal(6, high.childCount);
		Near(new Vector3(0, 10, 162), high.GetChild(0).position);
	}

	[Fact]
	public void ShoesPullTheNearCoinMagnetPullsAllAheadAndCoinsLeftBehindGoBack()
	{
		Play();
		Transform spawner = Harness.Find("CoinSpawner").transform;
		Transform player = Game.Instance.getPlayer().transform;
		// Just short of the first coin (z 22.25): the coins come to the player, who does not move.
		player.position = new Vector3(0, 0, 20.5f);
		Game.Instance.setCollectableCollided(ePowerUpType.shoes, player.position, null);
		Harness.Frames(10);
		// Shoes pull only what is less than 3 ahead.
		Assert.Equal(1, Game.Instance.getCoinsCount());
		Near(new Vector3(0, 0, 24.25f), spawner.GetChild(0).position);

		Game.Instance.setCollectableCollided(ePowerUpType.magnet, player.position, null);
		Harness.Frames(30);
		// The magnet pulls the coins less than 10 ahead; the last one, at 32.25, is out of reach.
		Assert.Equal(5, Game.Instance.getCoinsCount());
		Assert.Equal(1, spawner.childCount);
		Near(new Vector3(0, 0, 32.25f), spawner.GetChild(0).position);

		// A coin 5 behind stays; 10.5 behind, it goes back to the pool.
		player.position = new Vector3(0, 0, 37.25f);
		Harness.Frames(2);
		Assert.Equal(1, spawner.childCount);
		player.position = new Vector3(0, 0, 42.75f);
		Harness.Frames(2);
		Assert.Equal(0, spawner.childCount);
		Assert.Null(GameObject.Find("Coin(Clone)"));
		Assert.Equal(5, Game.Instance.getCoinsCount());
	}
	#endregion

	#region The bus
	[Fact]
	public void BusSnapsToItsLaneAndGroundAndMovesOnlyInPlay()
	{
		Harness.StartGame();
		Transform bus = Harness.Find("Bus").transform;
		Transform wheel = bus.GetChild(0);
		// Placed at x 2, 1 up: snapped to the right lane, on the street.
		Near(new Vector3(3.1666667f, 0, 60), bus.position);
		Harness.Frames(5);
		Near(new Vector3(3.1666667f, 0, 60), bus.position);
		Assert.Equal(Quaternion.identity, wheel.localRotation);

		Configuration.Instance.setTutorialFinished();
		Game.Instance.setRestart();
		Harness.Frames(2);
		// 10 units a second toward the player; the wheels turn 180 degrees per unit of speed a second.
		Near(new Vector3(3.1666667f, 0, 59.6f), bus.position);
		Near(new Vector3(72, 0, 0), wheel.localEulerAngles);

		Game.Instance.setGameOver();
		Harness.Frames(5);
		Near(new Vector3(3.1666667f, 0, 59.6f), bus.position);
	}

	[Fact]
	public void BusSpeedFollowsTheRunClosesOnTheGuardsHandAndLeavesTheTutorial()
	{
		Play();
		// Long frames take the run to its top speed, twice the base one.
		Harness.Frames(10, 10f);
		Assert.Equal(2f, Game.Instance.getRunSpeedFactor());
		BusController fast = NewBus(new Vector3(0, 1, 80), 10);
		Harness.Frames(1);
		Near(new Vector3(0, 0, 79.6f), fast.transform.position);

		BusController bus = Harness.Find("Bus").GetComponent<BusController>();
		bus.Collided = true;
		Harness.Frames(150);
		// The bus's front face (half its length ahead) stops at the hand.
		Assert.Equal(Game.Instance.GuardController.HandTransform.position.z, bus.transform.position.z - 5, 2);

		// A first run is the tutorial.
		Harness.StartGame();
		Game.Instance.setRestart();
		BusController moving = NewBus(new Vector3(0, 1, 80), 10);
		BusController parked = NewBus(new Vector3(-2, 1, 80), 0);
		Harness.Frames(1);
		Assert.True(moving == null);
		Near(new Vector3(-3.1666667f, 0, 80), parked.transform.position);
	}
	#endregion

	#region Swipe controls
	static readonly Vector3 s_start = new Vector3(400, 240, 0);

	static void Clear()
	{
		cControls.right = cControls.left = cControls.up = cControls.down = cControls.doubleTap = false;
	}

	// The flags set: R, L, U, D and T for the double tap.
	static string Flags()
	{
		return (cControls.right ? "R" : "") + (cControls.left ? "L" : "") + (cControls.up ? "U" : "") + (cControls.down ? "D" : "") + (cControls.doubleTap ? "T" : "");
	}

	// A touch that begins at the screen's middle, moves by (x, y) pixels and ends there.
	static void Swipe(float x, float y)
	{
		Vector3 end = s_start + new Vector3(x, y, 0);
		Harness.Touch(s_start, TouchPhase.Began);
		Harness.Touch(end, TouchPhase.Moved);
		Harness.Touch(end, TouchPhase.Ended);
	}

	static void Tap() { Swipe(0, 0); }

	[Fact]
	public void SwipeSetsItsDominantDirectionOncePerTouch()
	{
		Harness.StartGame();
		Harness.Touch(s_start, TouchPhase.Began);
		Harness.Touch(s_start + new Vector3(80, 60, 0), TouchPhase.Moved);
		Assert.Equal("R", Flags());
		// The same touch going on upward sets nothing more.
		Harness.Touch(s_start + new Vector3(80, 300, 0), TouchPhase.Moved);
		Harness.Touch(s_start + new Vector3(80, 300, 0), TouchPhase.Ended);
		Assert.Equal("R", Flags());
	}

	[Fact]
	public void ShortMovesAreIgnoredAndOnlyTwoQuickTapsMakeADoubleTap()
	{
		Harness.StartGame();
		string[] expected = { "", "L", "U", "D" };
		Vector2[] moves = { new Vector2(30, 30), new Vector2(-90, 40), new Vector2(-20, 60), new Vector2(50, -51) };
		for (int i = 0; i < moves.Length; i++)
		{
			Clear();
			Swipe(moves[i].x, moves[i].y);
			Assert.Equal(expected[i], Flags());
		}

		Harness.Frames(30);
		Clear();
		Tap();
		Tap();
		Assert.Equal("T", Flags());

		// Taps 0.6 s apart, and a tap followed by a swipe, are no double tap.
		Clear();
		Harness.Frames(30);
		Tap();
		Harness.Frames(30);
		Tap();
		Assert.Equal("", Flags());
		Harness.Frames(30);
		Tap();
		Swipe(80, 0);
		Assert.Equal("R", Flags());
	}
	#endregion
}
