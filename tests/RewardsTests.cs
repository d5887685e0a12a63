/*
 * Covers SurpriseManager and PromotionHandler. The tests check random surprise draws and their
 * payouts into MyStore, the daily gift chosen from BxAds.DailyRewardId, and promotions remembered
 * in PlayerPrefs across restarts. SurpriseController objects are built by hand, with their private
 * type and quantity set through Scenes.Set. Stock reads whichever store stock matches a daily
 * gift, so the board and character gifts can be checked before and after they are given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Surprises and daily gifts (SurpriseManager), and promotions (PromotionHandler).
/// </summary>
public class RewardsTests : EngineTest
{
	static SurpriseController Surprise(eSurpriseType type, int quantity)
	{
		SurpriseController surprise = new GameObject("Surprise").AddComponent<SurpriseController>();
		Scenes.Set(surprise, "_surpriseType", type);
		Scenes.Set(surprise, "_cantidad", quantity);
		return surprise;
	}

	/// <summary>
	/// Board gifts read the board stock and character gifts the character stock. Any other gift is
	/// read as the skin gift.Skin of gift.Character.
	/// </summary>
	static float Stock(sDailyGift gift)
	{
		MyStore store = MyStore.Instance;
		if(gift.Gift == eDailyGift.board)
			return store.FindProductBoard(gift.Board).stock;
		if(gift.Gift == eDailyGift.character)
			return store.FindProductCharacter(gift.Character).stock;
		return store.FindProductCharacterSkin(gift.Character, gift.Skin).stock;
	}

	/// <summary>
	/// Gives the day's gift until it turns into a surprise: each gift must be something not owned yet.
	/// </summary>
	static int GiftsUntilSurprise(SurpriseManager manager, string day)
	{
		int count = 0;
		// The gift is fetched again after each give, so every call must choose something still
		// unowned. The final surprise ends the loop without being counted.
		for(sDailyGift gift = manager.getDailyGift(day); gift.Gift != eDailyGift.surprise; gift = manager.getDailyGift(day), count++)
		{
			Assert.Equal(0, Stock(gift));
			manager.giveDailyGift(gift);
			Assert.Equal(1, Stock(gift));
		}
		return count;
	}

	[Fact]
	public void SurprisesAreDrawnAtTheirOddsAndGiven()
	{
		Harness.StartGame();
		SurpriseManager manager = new SurpriseManager();
		// A fixed seed makes the 9900 draws repeatable.
		UnityEngine.Random.seed = 7;
		Dictionary<eSurpriseType, int> counts = new Dictionary<eSurpriseType, int>();
		for(int i = 0; i < 9900; i++)
		{
			eSurpriseType drawn = manager.CalcSurprise();
			counts[drawn] = (counts.ContainsKey(drawn) ? counts[drawn] : 0) + 1;
		}
		// Coins, boards and keys alike: 20, 10 and 3 in 99 for tiers 1 to 3; tiers 4 and 5 never.
		Assert.Equal(9, counts.Count);
		foreach(KeyValuePair<eSurpriseType, int> drawn in counts)
		{
			// The tier is the last digit of the enum name. For coins2, the index 2 gives 1000
			// expected draws (10 in 99 of 9900), accepted from 800 to 1200.
			int expected = new[] { 0, 2000, 1000, 300 }[drawn.Key.ToString()[drawn.Key.ToString().Length - 1] - '0'];
			Assert.InRange(drawn.Value, expected * 0.8, expected * 1.2);
		}

		manager.giveSurprise(Surprise(eSurpriseType.coins2, 100));
		manager.giveSurprise(Surprise(eSurpriseType.boards3, 3));
		manager.giveSurprise(Surprise(eSurpriseType.keys1, 2));
		// Each payout adds the surprise's _cantidad to the matching stock: 100 coins, 3 boards, 2
		// keys.
		Assert.Equal(100, MyStore.Instance.FindCoin().stock);
		Assert.Equal(3, MyStore.Instance.getProductCount("boards"));
		Assert.Equal(2, MyStore.Instance.getProductCount("keys"));
	}

	[Fact]
	public void DailyGiftFollowsTheRewardDay()
	{
		Harness.StartGame();
		BxAds ads = BxAds.GetInstance();
		SurpriseManager manager = new SurpriseManager();
		ads.DailyRewardId = "dia4";
		Assert.Equal(4, manager.getDayNumber());
		ads.DailyRewardId = "day1";
		// A reward id that does not start with "dia" yields day 0, and day 0 gives the default
		// gift.
		Assert.Equal(0, manager.getDayNumber());
		Assert.Equal(default(sDailyGift), manager.getDailyGift());

		ads.DailyRewardId = "dia1";
		sDailyGift gift = manager.getDailyGift();
		Assert.Equal(eDailyGift.coin, gift.Gift);
		manager.giveDailyGift(gift);
		ads.DailyRewardId = "dia2";
		gift = manager.getDailyGift();
		Assert.Equal(eDailyGift.ruby, gift.Gift);
		manager.giveDailyGift(gift);
		// The day 1 coin gift and the day 2 ruby gift together leave 2500 coins and 5 keys.
		Assert.Equal(2500, MyStore.Instance.FindCoin().stock);
		Assert.Equal(5, MyStore.Instance.getProductCount("keys"));

		// Day 3: one of three surprises.
		HashSet<string> surprises = new HashSet<string>();
		// Sixty draws are taken so that all three surprises are seen.
		for(int i = 0; i < 60; i++)
		{
			gift = manager.getDailyGift("dia3");
			Assert.Equal(eDailyGift.surprise, gift.Gift);
			surprises.Add(gift.Surprise + " " + gift.Quantity);
		}
		Assert.Equal(new[] { "board 10", "coin 50000", "ruby 10" }, new SortedSet<string>(surprises));
		// A surprise whose kind is board adds its Quantity, 10, to the boards.
		manager.giveDailyGift(new sDailyGift { Gift = eDailyGift.surprise, Surprise = eDailyGift.board, Quantity = 10 });
		Assert.Equal(10, MyStore.Instance.getProductCount("boards"));
	}

	[Fact]
	public void DailyBoardAndCharacterGiftsAreOnlyWhatIsNotOwned()
	{
		Harness.StartGame();
		SurpriseManager manager = new SurpriseManager();
		BxAds.GetInstance().DailyRewardId = "dia4";
		// A board gift is a single board.
		Assert.Equal(1, manager.getDailyGift().Quantity);

		// Board 0 is owned: 27 boards, then surprises.
		Assert.Equal(27, GiftsUntilSurprise(manager, "dia4"));
		// Character 1 is owned, 5 (Facebook's) is never given: 7 characters, then skins 1 and 2 of 8 characters.
		Assert.Equal(23, GiftsUntilSurprise(manager, "dia5"));
		Assert.Equal(0, MyStore.Instance.FindProductCharacter(eCharacterType.character5).stock);
	}

	[Fact]
	public void EachPromotionIsShownOnceAndStaysShownAfterARestart()
	{
		Harness.Fresh();
		// A board shown before that is no longer promoted is dropped.
		PlayerPrefs.SetString("OfferBoards", "5");
		Harness.Restart();
		PromotionHandler promotions = UnityEngine.Object.FindObjectOfType<PromotionHandler>();
		Assert.True(promotions.isShowBoard(eBoardType.board3));
		Assert.False(promotions.isShowBoard(eBoardType.board5));
		Assert.Equal(eCharacterType.character2, promotions.firstCharacterPromotion());

		promotions.BoardShowed(eBoardType.board3);
		promotions.BoardShowed(eBoardType.board1);
		promotions.CharacterShowed(eCharacterType.character2);
		Assert.False(promotions.isShowBoard(eBoardType.board3));
		// Only board3 is stored: the old 5 is dropped, and board1 is not added even though
		// BoardShowed got it.
		Assert.Equal("3", PlayerPrefs.GetString("OfferBoards"));

		Harness.Restart();
		promotions = UnityEngine.Object.FindObjectOfType<PromotionHandler>();
		Assert.False(promotions.isShowBoard(eBoardType.board3));
		// After the restart the next board promotion, board7, is on offer, and character5 follows
		// character2.
		Assert.True(promotions.isShowBoard(eBoardType.board7));
		Assert.False(promotions.isShowCharacter(eCharacterType.character2));
		Assert.True(promotions.isShowCharacter(eCharacterType.character5));
		promotions.BoardShowed(eBoardType.board7);
		promotions.CharacterShowed(eCharacterType.character5);

		Harness.Restart();
		promotions = UnityEngine.Object.FindObjectOfType<PromotionHandler>();
		Assert.False(promotions.existsOfferBoard());
		Assert.False(promotions.existsOfferCharacter());
		// Shown characters are kept as their numbers joined by "/".
		Assert.Equal("2/5", PlayerPrefs.GetString("OfferCharacters"));
	}
}
