/*
 * Unit-level checks of the store library: Store's give, take and equip rules, the free and billing
 * transactions, and two storages, StoragePlayerPrefs and StorageSJSON. NewStore starts fresh and
 * registers one product, "board", and one currency, "coin", with 100 in stock. The storages are
 * written, saved, then read by a new instance after a reset. A blank item's Serialize output is
 * passed as the default for each read.
 */
using System.Collections.Generic;
using System.Globalization;
using AlbeTix.OpenIAB;
using AlbeTix.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// The store library and the billing transaction.
/// </summary>
public class StoreLibraryTests : EngineTest
{
	static Store NewStore(out Product board, out Currency coin)
	{
		Harness.Fresh();
		Store store = new GameObject("Store").AddComponent<Store>();
		board = new Product("board", new IAPIdProvider(), "Board", string.Empty, 0);
		coin = new Currency("coin", 100, "Coin");
		store.AddProduct(board);
		store.AddCurrency(coin);
		return store;
	}

	[Fact]
	public void StoreAddsFindsGivesTakesAndEquips()
	{
		Product board;
		Currency coin;
		Store store = NewStore(out board, out coin);

		Assert.Same(board, store.FindProduct("board"));
		Assert.Same(coin, store.FindCurrency("coin"));
		// Equipping needs stock, so it fails while the board count is 0.
		Assert.False(store.Equip(board));
		Assert.True(store.Give("board", 2));
		Assert.True(store.Equip(board));
		// Taking more than the stock fails and leaves the stock as it was, 2.
		Assert.False(store.Take(board, 3));
		Assert.True(store.Take(board, 2));
		// Taking the last one unequips it: it is not equipped again when it comes back.
		Assert.False(store.IsEquipped(board));
		Assert.True(store.Give("board", 1));
		Assert.False(store.IsEquipped(board));
		Assert.True(store.Take(coin, 60));
		Assert.False(store.Take(coin, 60));
		// 100 - 60 = 40, and the second 60 is more than the 40 left, so it fails.
		Assert.Equal(40, coin.stock);
	}

	[Fact]
	public void FreeTransactionBuysOnce()
	{
		Product board;
		Currency coin;
		Store store = NewStore(out board, out coin);
		List<bool> results = new List<bool>();

		new TransactionFree(1, board, true).Excecute(store, (t, success) => results.Add(success));
		new TransactionFree(1, board, true).Excecute(store, (t, success) => results.Add(success));

		// The second free transaction fails and the stock stays at 1.
		Assert.Equal(new[] { true, false }, results);
		Assert.Equal(1, board.stock);
	}

	[Fact]
	public void PlayerPrefsStorageKeepsStockAcrossARestart()
	{
		Product board;
		Currency coin;
		NewStore(out board, out coin);
		board.stock = 3;
		coin.stock = 2.5f;
		StoragePlayerPrefs storage = new GameObject("Storage").AddComponent<StoragePlayerPrefs>();
		storage.SetProduct(board.id, board.Serialize());
		storage.SetCurrency(coin.id, coin.Serialize());
		storage.Save();
		// PlayerPrefs.Save writes everything before EngineHost.Reset.
		PlayerPrefs.Save();

		EngineHost.Reset();
		storage = new GameObject("Storage").AddComponent<StoragePlayerPrefs>();
		Product read = new Product("board", new IAPIdProvider(), "Board", string.Empty, 0);
		Currency readCoin = new Currency("coin", 0, "Coin");
		// Read back on a device whose locale writes 2,5.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so the stored 2.5 must read back the same under that
		// culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			read.Deserialize(storage.GetProduct(read.id, read.Serialize()));
			readCoin.Deserialize(storage.GetCurrency(readCoin.id, readCoin.Serialize()));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}

		Assert.Equal(3, read.stock);
		Assert.Equal(2.5f, readCoin.stock);
		// A missing id returns null rather than the default passed in.
		Assert.Null(storage.GetProduct("missing", read.Serialize()));
	}

	// A JSON storage on "store.json", its file name set before it awakes, as the scene would.
	static StorageSJSON JsonStorage()
	{
		GameObject holder = new GameObject("Storage");
		// The object stays inactive while the component is added, so its Awake runs only at
		// SetActive(true), after m_filePath is set.
		holder.SetActive(false);
		StorageSJSON storage = holder.AddComponent<StorageSJSON>();
		Scenes.Set(storage, "m_filePath", "store.json");
		holder.SetActive(true);
		return storage;
	}

	[Fact]
	public void JsonStorageWritesAFileThatANewInstanceReadsBack()
	{
		Product board;
		Currency coin;
		NewStore(out board, out coin);
		board.stock = 2;
		board.equipped = true;
		StorageSJSON storage = JsonStorage();
		storage.SetProduct(board.id, board.Serialize());
		storage.SetCurrency(coin.id, coin.Serialize());
		board.stock = 5;
		// A second SetProduct for the same id replaces the first: 5 is read back, with equipped
		// still true.
		storage.SetProduct(board.id, board.Serialize());
		Assert.True(storage.Save());

		StorageSJSON second = JsonStorage();
		Assert.True(second.Read());
		Product read = new Product("board", new IAPIdProvider(), "Board", string.Empty, 0);
		Currency readCoin = new Currency("coin", 0, "Coin");
		read.Deserialize(second.GetProduct(read.id, read.Serialize()));
		readCoin.Deserialize(second.GetCurrency(readCoin.id, readCoin.Serialize()));

		Assert.Equal(5, read.stock);
		Assert.True(read.equipped);
		// The coin's initial 100 comes back, not the 0 that the reading Currency was built with.
		Assert.Equal(100, readCoin.stock);
		Assert.Null(second.GetProduct("missing", read.Serialize()));
	}

	[Fact]
	public void BillingGivesTheProductOnlyWhenPaid()
	{
		Product board;
		Currency coin;
		Store store = NewStore(out board, out coin);
		// Only this product has a billing id, given as the first IAPIdProvider argument.
		Product pack = new Product("pack", new IAPIdProvider("com.example.pack", null, null, null, null, null), "Pack", string.Empty, 0);
		store.AddProduct(pack);
		List<bool> results = new List<bool>();

		new TransactionOpenIAB(pack, 1, true).Excecute(store, (t, success) => results.Add(success));
		Assert.Equal(0, pack.stock);
		OnePF.OpenIAB.TestAnswerPaid(true);
		new TransactionOpenIAB(pack, 1, true).Excecute(store, (t, success) => results.Add(success));
		new TransactionOpenIAB(pack, 1, true).Excecute(store, (t, success) => results.Add(success));

		// Unpaid, the transaction fails; paid, it succeeds once, and a second paid attempt fails
		// with the stock still at 1.
		Assert.Equal(new[] { false, true, false }, results);
		Assert.Equal(1, pack.stock);
	}
}
