/*
 * Checks the game over screen, the free coins popup and the unlock character screen. The tests tap
 * buttons found by name and read texts through Harness. RunToGameOver plays a short run, ends it
 * and waits until the game over buttons appear; Escape presses the back key for three frames.
 * Rewarded ads and billing details are switched on through BxAds and OnePF.OpenIAB before the
 * screen that reads them opens.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The game over screen, the free coins popup and the unlock character screen.
/// </summary>
public class ScreenTests : EngineTest
{
	static bool Open(string screen)
	{
		return GameObject.Find(screen + "(Clone)") != null;
	}

	static float Coins()
	{
		return MyStore.Instance.FindCoin().stock;
	}

	/// <summary>
	/// A run of the given frames and coins that ends in the game over screen, once its lose ad has closed.
	/// </summary>
	static void RunToGameOver(int frames, int coins)
	{
		Configuration.Instance.setTutorialFinished();
		Game.Instance.setRestart();
		// Marking the tutorial finished first makes the restart go straight to play, so the frames
		// count as running.
		Harness.Frames(frames);
		for(int i = 0; i < coins; i++)
			Game.Instance.setCollectableCollided(ePowerUpType.coin, Vector3.zero, null);
		Game.Instance.setGameOver();
		// 51 frames: the first test shows that no buttons exist one frame after game over, and
		// that they do exist 50 frames later.
		Harness.Frames(51);
	}

	static void Escape()
	{
		// No touches, only the Escape key.
		EngineHost.SetInput(new Touch[0], KeyCode.Escape);
		Harness.Frames(3);
	}

	[Fact]
	public void GameOverShowsTheRunAndItsButtonsOnceTheAdClosedThenRestarts()
	{
		Harness.StartGame();
		Configuration.Instance.setTutorialFinished();
		Game.Instance.setRestart();
		Harness.Frames(50);
		for(int i = 0; i < 3; i++)
			Game.Instance.setCollectableCollided(ePowerUpType.coin, Vector3.zero, null);
		Game.Instance.setGameOver();
		// One frame after game over the screen exists, but its buttons are not shown yet.
		Harness.Frames(1);

		Assert.Equal("3", Harness.Text("text_coins"));
		Assert.Equal("3", Harness.Text("text_coinsRace"));
		Assert.Equal("0", Harness.Text("text_ruby"));
		Assert.Equal(Game.Instance.getScore().ToString(), Harness.Text("text_score"));
		Assert.Equal("score_text", Harness.Text("text_scoreLabel"));
		GameObject player = Harness.Find("Player1(Clone)");
		// The player model is moved under the game over screen and shown Idle at scale 3. Compare
		// the LoseGame pose at 3.43 when the best score is out of reach.
		Assert.Same(Harness.Find("GuiGameOver(Clone)").transform, player.transform.parent);
		Assert.Equal(eCharacterState.Idle, player.GetComponent<PlayerController>().CharacterState);
		Assert.Equal(3f, player.transform.localScale.x);
		// No buttons, and no back key, until the lose ad has closed.
		Assert.Null(GameObject.Find("btn_restart"));
		Escape();
		// The back key is ignored while the lose ad is open: the game over screen stays.
		Assert.True(Open("GuiGameOver"));

		Harness.Frames(50);
		// No rewarded ad: no double-coins offer.
		Assert.Null(GameObject.Find("btn_doublecoins"));
		Harness.Tap(Harness.Find("btn_restart"));
		Assert.False(Open("GuiGameOver"));
		Assert.True(Open("GuiHud"));
		Assert.Equal(eGameState.play, Game.Instance.GameState);
		Assert.Equal(0, Game.Instance.getScore());
	}

	[Fact]
	public void LosingAfterEnoughRunsOffersDoubleCoinsOnceThroughAnAd()
	{
		Harness.StartGame();
		BxAds.GetInstance().RewardedAdAvailable = true;
		Configuration.Instance.setBestScore(100000);
		// With the run count preset to 3 and a rewarded ad available, this game over offers double
		// coins.
		PlayerPrefs.SetInt("GameRun", 3);
		RunToGameOver(10, 2);

		GameObject player = Harness.Find("Player1(Clone)");
		Assert.Equal(eCharacterState.LoseGame, player.GetComponent<PlayerController>().CharacterState);
		Assert.Equal(3.43f, player.transform.localScale.x);
		Assert.False(Game.Instance.NewRecord);
		Assert.Equal(100000, Configuration.Instance.getBestScore());
		Assert.Equal(2, Coins());

		Harness.Tap(Harness.Find("btn_doublecoins"));
		// The tap doubles the run's 2 coins to 4 at once.
		Assert.Equal(4, Coins());
		Harness.Frames(51);
		Assert.True(Open("GuiGameOver"));
		Assert.NotNull(GameObject.Find("btn_restart"));
		// After the ad, the restart button is back and the double coins offer is gone.
		Assert.Null(GameObject.Find("btn_doublecoins"));
	}

	[Fact]
	public void MainMenuReloadsOrAsksForARatingAndMoreCoinsOpensTheCoinsTab()
	{
		Harness.StartGame();
		RunToGameOver(1, 0);
		// Without billing details "more coins" does nothing.
		Harness.Tap(Harness.Find("btn_morecoins"));
		Assert.True(Open("GuiGameOver"));
		Harness.Tap(Harness.Find("btn_mainmenu"));
		Harness.Frames(2);
		Assert.True(Open("GuiMainMenu"));
		Assert.False(Open("GuiGameOver"));

		foreach(string pack in new[] { "coinspack1", "coinspack2", "coinspack3", "coinspack4", "coinspack5" })
			OnePF.OpenIAB.TestListDetails(new OnePF.SkuDetails(pack, "1 $"));
		// Details for all five packs load after six one-second frames.
		Harness.Frames(6, 1f);
		PlayerPrefs.SetInt("GameRun", 5);
		RunToGameOver(1, 0);
		Harness.Tap(Harness.Find("btn_mainmenu"));
		// With the run count preset to 5, leaving to the main menu opens the rating screen
		// instead.
		Assert.True(Open("GuiRate"));
		Assert.Equal(eScene.gameover, Configuration.Instance.LastGui);
		// The rating screen records that it came from game over and counts one showing.
		Assert.Equal(1, Configuration.Instance.GuiRateShowedTimes);

		RunToGameOver(1, 0);
		Harness.Tap(Harness.Find("btn_morecoins"));
		Harness.Frames(2);
		Assert.True(Open("GuiStore"));
		Assert.NotNull(GameObject.Find("tabStore"));
		// The store opens on its coins tab, and the request flag is cleared once used.
		Assert.False(Configuration.Instance.OpenStoreCoinsTab);
	}

	[Fact]
	public void FreeCoinsPopupClosesOrGivesCoinsOnlyForAWatchedAd()
	{
		Harness.StartGame();
		Game.Instance.addGui("GuiGetFreeCoins");
		Harness.Frames(1);
		Assert.Equal("getfreecoins 300", Harness.Text("textgetfreecoins"));
		// The popup counts as another open screen until it is closed.
		Assert.True(Configuration.Instance.getExistOtherGuis());
		Harness.Tap(Harness.Find("btn_close"));
		Assert.False(Open("GuiGetFreeCoins"));
		Assert.False(Configuration.Instance.getExistOtherGuis());

		Game.Instance.addGui("GuiGetFreeCoins");
		Harness.Frames(1);
		Harness.Tap(Harness.Find("btn_getfreecoins"));
		Assert.False(Open("GuiGetFreeCoins"));
		Assert.False(Open("GuiFreeCoins"));
		// With no rewarded ad available, the tap just closes the popup: no reward screen and no
		// coins.
		Assert.Equal(0, Coins());

		BxAds.GetInstance().RewardedAdAvailable = true;
		Game.Instance.addGui("GuiGetFreeCoins");
		Harness.Frames(1);
		Harness.Tap(Harness.Find("btn_getfreecoins"));
		Harness.Frames(1);
		Assert.False(Open("GuiGetFreeCoins"));
		// A watched ad gives Common.cFreeCoinsVideo coins, and the reward screen shows 300.
		Assert.Equal(Common.cFreeCoinsVideo, Coins());
		Assert.Equal("300", Harness.Text("text_coins"));
	}

	[Fact]
	public void UnlockCharacterShowsTheRewardPoseAndTapContinuesToSelection()
	{
		Harness.StartGame();
		Game.Instance.changeGui("GuiUnlockCharacter");
		Harness.Frames(1);
		GameObject player = Harness.Find("Player1(Clone)");
		Assert.Same(Harness.Find("GuiUnlockCharacter(Clone)").transform, player.transform.parent);
		Assert.Equal(eCharacterState.Reward, player.GetComponent<PlayerController>().CharacterState);
		// The unlock screen shows the player in the Reward pose at scale 3.43, on layer 8.
		Assert.Equal(3.43f, player.transform.localScale.x);
		Assert.Equal(8, player.layer);
		Assert.Equal("youunlock1_text", Harness.Text("_text1"));
		Assert.Equal("youunlock2_text", Harness.Text("_text2"));
		Assert.Equal("taptocontinue_text", Harness.Text("_textBtn"));

		Harness.Tap(Harness.Find("btn_play"));
		Assert.True(Open("GuiCharacterSelection"));
		Assert.False(Open("GuiUnlockCharacter"));
	}

	[Fact]
	public void UnlockCharacterShowsTheLastCharacterSmallerAndBackGoesToTheMenu()
	{
		Harness.StartGame();
		PlayerPrefs.SetInt("CharacterType", (int)eCharacterType.character9);
		Game.Instance.changeGui("GuiUnlockCharacter");
		Harness.Frames(1);
		// character9 is shown smaller, at scale 2.5.
		Assert.Equal(2.5f, Harness.Find("Player9(Clone)").transform.localScale.x);

		Escape();
		// On this screen the back key goes to the main menu, not to character selection.
		Assert.False(Open("GuiUnlockCharacter"));
		Assert.True(Open("GuiMainMenu"));
	}
}
