/*
 * Drives GuiStore by tapping buttons and touching points on screen, then checks texts, tabs,
 * sounds and stock. OpenStore switches to the store and lets one frame pass so it builds.
 * ListPacks registers billing details for five coin packs before a restart; the store loads them
 * only after about five seconds, which is why tests step six one-second frames. Coins, the
 * rewarded video and the offer wall are switched on through MyStore and BxAds before the taps that
 * depend on them.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The store screen (GuiStore with DragStore, ButtonProductIAP, ButtonVideo, ButtonEffect).
/// </summary>
public class StoreScreenTests : EngineTest
{
	static void OpenStore()
	{
		Game.Instance.changeGui("GuiStore");
		Harness.Frames(1);
	}

	static float Stock(string id)
	{
		return MyStore.Instance.FindProduct(id).stock;
	}

	/// <summary>
	/// Billing details for the five coin packs, listed before the program starts.
	/// </summary>
	static void ListPacks()
	{
		for(int i = 1; i <= 5; i++)
			OnePF.OpenIAB.TestListDetails(new OnePF.SkuDetails("coinspack" + i, i + ".99 $"));
	}

	[Fact]
	public void UpgradesTabShowsCountsAndPricesAndBuysWithCoins()
	{
		Harness.StartGame();
		MyStore.Instance.FindCoin().stock = 1350;
		OpenStore();
		// The store opens on the upgrades tab, so the coins tab is absent.
		Assert.Null(GameObject.Find("tabStore"));
		Assert.Equal("0", Harness.Text("text_cant_boards"));
		Assert.Equal("300", Harness.Text("text_price_boards"));
		Assert.Equal("500", Harness.Text("text_price_rubies"));
		Assert.Equal("500", Harness.Text("text_price_magnet"));

		Harness.Tap(Harness.Find("btn_buyupgradeMagnet"));
		Harness.Tap(Harness.Find("btn_buyBoards"));
		Harness.Tap(Harness.Find("btn_buyRubies"));

		// 1350 - 500 (magnet) - 300 (boards) - 500 (rubies) = 50 coins left.
		Assert.Equal("50", Harness.Text("text_coins"));
		Assert.Equal("1", Harness.Text("text_cant_boards"));
		Assert.Equal("1", Harness.Text("text_cant_rubies"));
		Assert.True(Harness.Find("SoundManager").GetComponent<AudioSource>().isPlaying);
		// After one level the magnet's next price is 1000, in the localized number format.
		Assert.Equal(Configuration.Instance.GetPointLanguage(1000), Harness.Text("text_price_magnet"));
		Transform bars = Harness.Find("spr_progressMagnet").transform;
		Assert.True(bars.GetChild(0).gameObject.activeSelf);
		// One magnet level lights the first progress bar and leaves the second off.
		Assert.False(bars.GetChild(1).gameObject.activeSelf);

		// Short of coins, with no video and no billing: nothing is bought and nothing opens.
		Harness.Tap(Harness.Find("btn_buyBoards"));
		Assert.Equal(1, Stock("boards"));
		Assert.Null(GameObject.Find("GuiGetFreeCoins(Clone)"));
		Assert.Null(GameObject.Find("GuiNoCoins(Clone)"));
	}

	[Fact]
	public void ShortOfCoinsOffersAVideoElseTheNoCoinsScreenWhichBlocksTheStore()
	{
		Harness.Fresh();
		ListPacks();
		Harness.Restart();
		Harness.Frames(6, 1f);
		OpenStore();
		GameObject buy = Harness.Find("btn_buyBoards");

		BxAds.GetInstance().RewardedAdAvailable = true;
		Harness.Tap(buy);
		// Short of coins with a video available, the free coins popup opens.
		Assert.NotNull(GameObject.Find("GuiGetFreeCoins(Clone)"));
		Assert.Null(GameObject.Find("GuiNoCoins(Clone)"));

		BxAds.GetInstance().RewardedAdAvailable = false;
		Harness.Tap(buy);
		// With no video, the no-coins screen opens.
		Assert.NotNull(GameObject.Find("GuiNoCoins(Clone)"));

		MyStore.Instance.FindCoin().stock = 300;
		Harness.Tap(buy);
		// While the no-coins screen is open, the buy is blocked even with the 300 coins that would
		// pay for it.
		Assert.Equal(0, Stock("boards"));
	}

	[Fact]
	public void MoreCoinsOpensTheCoinsTabWhichSellsPacksAndUnlockAllThroughBilling()
	{
		Harness.Fresh();
		ListPacks();
		Configuration.Instance.OpenStoreCoinsTab = true;
		Harness.Restart();
		// The request to open the coins tab is cleared during start-up.
		Assert.False(Configuration.Instance.OpenStoreCoinsTab);
		Assert.Null(GameObject.Find("tabUpgrades"));
		// The billing details load 5 s after the store starts: until then, no packs.
		Assert.NotNull(GameObject.Find("NoIapObjects"));

		Harness.Frames(6, 1f);
		OpenStore();
		// The flag is already cleared, so opening the store again starts on the upgrades tab.
		Assert.Null(GameObject.Find("tabStore"));
		Harness.Tap(Harness.Find("btn_tabStore"));
		Assert.Null(GameObject.Find("tabUpgrades"));
		Assert.Null(GameObject.Find("NoIapObjects"));
		GameObject pack = Harness.Find("btn_buypack1");
		Assert.Equal("1.99 $", pack.GetComponentInChildren<TextMesh>().text);

		Harness.Tap(pack);
		Assert.Equal(0, MyStore.Instance.FindCoin().stock);
		// Unpaid, the pack gives no coins and shows no purchase form.
		Assert.Null(GameObject.Find("frmPurchase"));

		OnePF.OpenIAB.TestAnswerPaid(true);
		Harness.Tap(pack);
		// Pack 1 gives 15000 coins and opens the purchase form with its description.
		Assert.Equal(15000, MyStore.Instance.FindCoin().stock);
		Assert.Equal("text_Descrip_PackCoins1", Harness.Text("textBuyComplete"));
		// A pack also removes the ads, so that offer goes.
		Assert.Null(GameObject.Find("btn_buyremoveads"));
		Assert.NotNull(GameObject.Find("btn_buyunlockall"));
		Harness.Tap(Harness.Find("btnPurchaseClose"));
		Assert.Null(GameObject.Find("frmPurchase"));

		Harness.Tap(Harness.Find("btn_buyunlockall"));
		Assert.NotNull(GameObject.Find("frmPurchase"));
		// Unlock all opens the purchase form, hides its own button and maxes the upgrades, for
		// example the board upgrade at 5.
		Assert.Null(GameObject.Find("btn_buyunlockall"));
		Assert.Equal(5, MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.board).stock);
	}

	[Fact]
	public void FreeCoinsButtonsFollowTheOfferWallAndTheVideo()
	{
		Harness.StartGame();
		BxAds ads = BxAds.GetInstance();
		ads.RewardedAdAvailable = true;
		ads.GetCoinsAvailable = true;
		OpenStore();
		Harness.Tap(Harness.Find("btn_tabStore"));
		Assert.NotNull(GameObject.Find("bgVideo"));
		Assert.Null(GameObject.Find("bgNotVideo"));

		// The offer wall opens the reward screen with its 300 coins.
		Harness.Tap(Harness.Find("btn_freecoins"));
		Harness.Frames(1);
		Assert.NotNull(GameObject.Find("GuiFreeCoins(Clone)"));
		// The coins go from 0 to 300 as the reward screen opens.
		Assert.Equal(300, MyStore.Instance.FindCoin().stock);
		Harness.Tap(Harness.Find("btn_close"));

		Harness.Tap(Harness.Find("btn_freecoinsVideo"));
		// Availability is turned off after the tap, before the frame that runs the reward.
		ads.RewardedAdAvailable = false;
		ads.GetCoinsAvailable = false;
		Harness.Frames(1);
		// The reward screen gives the coins and refreshes the store.
		Assert.Equal(600, MyStore.Instance.FindCoin().stock);
		Assert.Equal("600", Harness.Text("text_coins"));
		Assert.Null(GameObject.Find("btn_freecoins"));
		Assert.Null(GameObject.Find("bgVideo"));
		// The refreshed store hides the offer wall button and the video background and shows the
		// no-video text.
		Assert.NotNull(GameObject.Find("textNotVideo"));

		Harness.Tap(Harness.Find("btn_freecoinsVideo"));
		// With no video, the video button gives nothing.
		Assert.Equal(600, MyStore.Instance.FindCoin().stock);
	}

	[Fact]
	public void ATapAfterDraggingAListIsIgnoredAndTheButtonTintFadesBack()
	{
		Harness.StartGame();
		MyStore.Instance.FindCoin().stock = 300;
		OpenStore();
		GameObject buy = Harness.Find("btn_buyBoards");
		SpriteRenderer sprite = buy.GetComponent<SpriteRenderer>();
		Vector3 point = Scenes.ScreenPoint(buy);

		Harness.Touch(point, TouchPhase.Began);
		// A touch that begins on the button tints it gray.
		Assert.Equal(Color.gray, sprite.color);
		point.y += 50;
		Harness.Touch(point, TouchPhase.Moved);
		Harness.Touch(point, TouchPhase.Ended);
		// A 50-pixel move scrolls the upgrades list, and the touch that ends there buys nothing.
		Assert.True(Harness.Find("tabUpgrades").transform.localPosition.y > 1);
		Assert.Equal(0, Stock("boards"));
		Harness.Frames(5);
		// After five frames the tint is partway back toward white.
		Assert.InRange(sprite.color.r, 0.55f, 0.95f);

		Harness.Tap(buy);
		// A plain tap with 300 coins buys one board.
		Assert.Equal(1, Stock("boards"));
		// A paused frame sets the release color at once.
		Harness.Frames(1, 0f);
		Assert.Equal(Color.white, sprite.color);
	}

	[Fact]
	public void MenuButtonsAndTheBackKeyLeaveTheStoreUnlessAnOverlayIsOpen()
	{
		Harness.StartGame();
		string[] buttons = { "btn_home", "btn_character", "btn_boards" };
		string[] screens = { "GuiMainMenu(Clone)", "GuiCharacterSelection(Clone)", "GuiBoardSelection(Clone)" };
		// The initial screen is set to the store and is checked again after the loop.
		Configuration.Instance.InitialGui = eScene.store;
		for(int i = 0; i < buttons.Length; i++)
		{
			Configuration.Instance.LastGui = eScene.mainmenu;
			OpenStore();
			Harness.Tap(Harness.Find(buttons[i]));
			Assert.Null(GameObject.Find("GuiStore(Clone)"));
			Assert.NotNull(GameObject.Find(screens[i]));
			// Characters and boards remember that they were opened from the store.
			Assert.Equal(i == 0 ? eScene.mainmenu : eScene.store, Configuration.Instance.LastGui);
		}
		// Leaving the store resets the initial screen to the main menu.
		Assert.Equal(eScene.mainmenu, Configuration.Instance.InitialGui);

		// The back key closes a popup first, then the store.
		OpenStore();
		Game.Instance.addGui("GuiGetFreeCoins");
		Harness.Frames(1);
		EngineHost.SetInput(null, KeyCode.Escape);
		Harness.Frames(1);
		// The first back key closes only the popup over the store.
		Assert.Null(GameObject.Find("GuiGetFreeCoins(Clone)"));
		Assert.NotNull(GameObject.Find("GuiStore(Clone)"));
		EngineHost.SetInput(null, KeyCode.Escape);
		Harness.Frames(1);
		Assert.Null(GameObject.Find("GuiStore(Clone)"));
		Assert.NotNull(GameObject.Find("GuiMainMenu(Clone)"));
	}
}
