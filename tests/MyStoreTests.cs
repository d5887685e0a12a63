/*
 * Exercises MyStore over the game's products: purchases with coins, upgrade limits, product use,
 * reset, billing and the restore of owned purchases. Billing answers come from OnePF.OpenIAB test
 * hooks (TestAnswerPaid, TestListOwned, TestListDetails) set before the purchase or start-up that
 * reads them. Several tests call Harness.Restart and take MyStore.Instance again, so their asserts
 * check what was stored, not the old object.
 */
using System;
using System.Collections.Generic;
using AlbeTix.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's store (MyStore).
/// </summary>
public class MyStoreTests : EngineTest
{
	[Fact]
	public void BuysWithCoinsAndReadsTheStockBackAfterARestart()
	{
		Harness.StartGame();
		MyStore store = MyStore.Instance;
		// 5000 coins pay for the coin purchases below; 250 of them are left at the end.
		store.Give(store.FindCoin(), 5000);
		List<bool> results = new List<bool>();
		TransactionVirtual.ExcecuteDelegate done = (t, success) => results.Add(success);

		store.BuyBoard(eBoardType.board3, done);
		store.BuyCharacter(eCharacterType.character2, done);
		store.BuyCharacterSkin(eCharacterType.character1, eSkinType.skin1, done);
		store.BuyProduct("keys", 250f, 2, done);
		// The character given here, character5, is read back as owned after the restart.
		store.GiveFacebookCharacter();
		Harness.Restart();

		store = MyStore.Instance;
		// Only the character2 purchase fails; its stock stays 0 while the board, the skin and the
		// two keys are owned.
		Assert.Equal(new[] { true, false, true, true }, results);
		Assert.Equal(250, store.FindCoin().stock);
		Assert.Equal(1, store.FindProductBoard(eBoardType.board3).stock);
		Assert.Equal(0, store.FindProductCharacter(eCharacterType.character2).stock);
		Assert.Equal(1, store.FindProductCharacterSkin(eCharacterType.character1, eSkinType.skin1).stock);
		Assert.Equal(2, store.getProductCount("keys"));
		Assert.Equal(1, store.FindProductCharacter(eCharacterType.character5).stock);
	}

	[Fact]
	public void UpgradesStopAtLevelFiveProductsAreUsedAndResetEmptiesTheStore()
	{
		Harness.StartGame();
		MyStore store = MyStore.Instance;
		store.FindCoin().stock = 20000;
		int paid = 0;
		for(int i = 0; i < 6; i++)
			store.BuyPowerUpUpgrade(ePowerUpType.jetpack, (t, success) => paid++);
		// Six attempts but five calls: once level 5 is reached, the sixth attempt never calls
		// back.
		Assert.Equal(5, paid);
		Assert.Equal(5, store.FindProductPowerUpUpgrade(ePowerUpType.jetpack).stock);
		// 20000 - 4500 = 15500 coins paid for the five levels.
		Assert.Equal(4500, store.FindCoin().stock);

		store.Give("boards", 2);
		Assert.True(store.useProduct("boards"));
		// Two boards remain needed but only one is left, so the use fails and the count stays at
		// 1.
		Assert.False(store.useProduct("boards", 2));
		Assert.Equal(1, store.getProductCount("boards"));

		// After ResetStore and a restart, coins, upgrades and the character1 stock all read back
		// as 0.
		store.ResetStore();
		Harness.Restart();
		store = MyStore.Instance;
		Assert.Equal(0, store.FindCoin().stock);
		Assert.Equal(0, store.FindProductPowerUpUpgrade(ePowerUpType.jetpack).stock);
		Assert.Equal(0, store.FindProductCharacter(eCharacterType.character1).stock);
	}

	[Fact]
	public void BillingGivesPacksRemoveAdsAndUnlockAllOnlyWhenPaidAndOnce()
	{
		Harness.StartGame();
		MyStore store = MyStore.Instance;
		List<string> calls = new List<string>();
		store.BuyCoinsPack(3, (t, success) => calls.Add("pack"));
		// Before any paid answer, the pack gives no coins and its callback is never called, as the
		// call list shows.
		Assert.Equal(0, store.FindCoin().stock);
		Assert.False(store.IsRemoveAdsUnlocked());

		OnePF.OpenIAB.TestAnswerPaid(true);
		store.BuyRemoveAds((t, success) => calls.Add("removeads"));
		store.BuyRemoveAds((t, success) => calls.Add("removeads again"));
		store.BuyCoinsPack(3, (t, success) => calls.Add("pack"));
		store.buyUnlockAll((t, success) => calls.Add("unlockall"));
		store.buyUnlockAll((t, success) => calls.Add("unlockall again"));

		// The second remove-ads and the second unlock-all never call back, so each can be bought
		// only once.
		Assert.Equal(new[] { "removeads", "pack", "unlockall" }, calls);
		Assert.True(store.IsRemoveAdsUnlocked());
		// One coin pack plus unlock all leaves 275000 coins.
		Assert.Equal(275000, store.FindCoin().stock);
		for(int c = 1; c <= 9; c++)
			Assert.Equal(1, store.FindProductCharacter((eCharacterType)c).stock);
		for(int b = 0; b < (int)eBoardType.max; b++)
			Assert.Equal(1, store.FindProductBoard((eBoardType)b).stock);
		Assert.Equal(1, store.FindProductCharacterSkin(eCharacterType.character9, eSkinType.skin2).stock);
		Assert.Equal(5, store.FindProductPowerUpUpgrade(ePowerUpType.magnet).stock);
	}

	[Fact]
	public void RestoreGivesOwnedPurchasesBackAndBillingDetailsLoadLater()
	{
		Harness.Fresh();
		// An owned id that the store does not know is listed too; the restore must still finish.
		OnePF.OpenIAB.TestListOwned("com.example.runner.unlockall", "com.example.unknown");
		for(int i = 1; i <= 4; i++)
			OnePF.OpenIAB.TestListDetails(new OnePF.SkuDetails("coinspack" + i, "0.99 $"));
		Harness.Restart();
		MyStore store = MyStore.Instance;
		bool restored = false;

		store.restoreTransactions(() => restored = true);
		// restoreTransactions calls back before it returns, with no frames in between.
		Assert.True(restored);
		Assert.Equal(1, store.FindProduct("unlockall").stock);
		Assert.True(store.IsRemoveAdsUnlocked());
		Assert.Equal(1, store.FindProductCharacter(eCharacterType.character4).stock);
		Assert.Equal(5, store.FindProductPowerUpUpgrade(ePowerUpType.shoes).stock);

		Assert.Null(store.FindProductIAP("coinspack1").details);
		// Billing details arrive only after time passes: six one-second frames.
		Harness.Frames(6, 1f);
		Assert.Equal("0.99 $", store.FindProductIAP("coinspack1").details.Price);
		// One pack without details: billing counts as not loaded.
		Assert.False(store.IAPDetailsLoadedSuccessfully());
	}
}
