/*
 * Game store kept as one persistent instance. It registers every configured product group and the
 * coin currency with the base Store, restores their saved state from player-prefs storage, and
 * saves after changes. Coin purchases build a TransactionVirtual priced from the product;
 * real-money purchases go through TransactionOpenIAB and apply their rewards in the success
 * callback. Ids for characters, skins, boards and power-ups are built from their enum values in
 * LoadProducts, and every Buy and Find method looks products up by those same strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using SimpleJSON;
using AlbeTix.Store;
using AlbeTix.OpenIAB;
using OnePF;

/*
 * This script defines a store in which the products can be bought using 
 * either the coin currency or real currency using IAP products.
 * The products' data (price, number quantity, stock, etc.) are saved locally in the device.
 * Only some IAP products are defined in this script (for example, the products to give more coins).
 */

public class MyStore : Store
{
	/// <summary>
	/// Set by the first store to wake; any later duplicate destroys its own GameObject in Awake.
	/// </summary>
	static MyStore s_instance = null;
	public static MyStore Instance { get { return s_instance; } }

	[SerializeField]
	StoreOpenIAB _iap;
	[SerializeField]
	StoragePlayerPrefs storage;
	[SerializeField]
	AlbeTix.Store.Product[] _products;
	[SerializeField]
	ProductCharacter[] _characters;
	[SerializeField]
	ProductCharacterSkin[] _characterSkins;
	[SerializeField]
	ProductBoard[] _boards;
	[SerializeField]
	ProductPowerUpUpgrade[] _powerUpUpgrades;
	[SerializeField]
	ProductOpenIAB[] _iapProducts;
	[SerializeField]
	Currency _coin;

	private bool _syncParsefinished = false;

	public delegate void TransactionsRestoredDelegate();
	/// <summary>
	/// Held between restoreTransactions and OnRestoreSucceeded, then cleared, so it fires at most
	/// once per restore.
	/// </summary>
	private TransactionsRestoredDelegate _transactionsRestoredCallback;

	protected virtual void Awake()
	{
		base.Awake();
		// A second store arriving with a newly loaded scene is destroyed, so the persistent store
		// keeps its loaded state; the first store survives scene changes through
		// DontDestroyOnLoad.
		if (s_instance != null)
		{
			if (s_instance != this)
				Destroy(gameObject);
		}
		else
		{
			s_instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	protected virtual void Start ()
	{
		base.Start ();
		// Loading runs in Start, after every Awake, so the singleton is settled before products
		// are registered and read from storage.
		LoadProducts ();
	}

	//set the store stock values to 0
	public void ResetStore()
	{
		// Zeroes every registered product and currency, including IAP purchases, and writes the
		// zeros to storage immediately.
		foreach(AlbeTix.Store.Product p in products)
		{
			p.stock = 0;
		}
		foreach(AlbeTix.Store.Currency c in currencies)
		{
			c.stock = 0;
		}
		Save();
	}

	//save the items and coins data in the device
	public void Save()
	{
		// Each product is stored under its id with its Serialize dictionary; among the currencies,
		// only _coin is written, and storage.Save runs after everything has been set.
		foreach( var p in products )
		{
            Dictionary<string,string> newValues = p.Serialize();
            storage.SetProduct(p.id, newValues);
		}

        storage.SetCurrency(_coin.id, _coin.Serialize());

		storage.Save();
	}

	//load the store data and instantiates the items in the store
	public void LoadProducts()
	{
		// Storage must be read before any GetProduct call, or the lookups below would only see
		// their defaults.
		storage.Read ();

		for(int i=0 ; i<_products.Length ; i++)
		{
			AddProduct(_products[i]);
			// The product's own serialized state is passed as the default, so an item with nothing
			// saved keeps its inspector values, because Deserialize then reads back the same Stock
			// and Quantity.
			_products[i].Deserialize(storage.GetProduct(_products[i].id, _products[i].Serialize()));
		}

		for(int i=0 ; i<_characters.Length ; i++)
		{
			// The id is overwritten from the enum before registration, so any id set in the
			// inspector is ignored; BuyCharacter's FindProduct(pType.ToString()) relies on this.
			_characters[i].id = _characters[i].CharacterType.ToString ();
			AddProduct(_characters[i]);
			_characters[i].Deserialize(storage.GetProduct(_characters[i].id, _characters[i].Serialize()));
		}

		for(int i=0 ; i<_characterSkins.Length ; i++)
		{
			// Skin ids join the character and skin enum names with no separator, the same key
			// BuyCharacterSkin passes to FindProduct.
			_characterSkins[i].id = _characterSkins[i].CharacterType.ToString () + _characterSkins[i].SkinType.ToString();
			AddProduct(_characterSkins[i]);
			_characterSkins[i].Deserialize(storage.GetProduct(_characterSkins[i].id, _characterSkins[i].Serialize()));
		}

		for(int i=0 ; i<_boards.Length ; i++)
		{
			_boards[i].id = _boards[i].BoardType.ToString ();
			AddProduct(_boards[i]);
			_boards[i].Deserialize(storage.GetProduct(_boards[i].id, _boards[i].Serialize()));
		}

		for(int i=0 ; i<_powerUpUpgrades.Length ; i++)
		{
			// Power-up ids are the bare enum name, the key BuyPowerUpUpgrade looks up.
			_powerUpUpgrades[i].id = _powerUpUpgrades[i].PowerUpType.ToString ();
			AddProduct(_powerUpUpgrades[i]);
			_powerUpUpgrades[i].Deserialize(storage.GetProduct(_powerUpUpgrades[i].id, _powerUpUpgrades[i].Serialize()));
		}

		// IAP products keep their inspector ids, which must match strings used below such as
		// unlockall, removeads and coinspack1 to coinspack5.
		for(int i=0 ; i<_iapProducts.Length ; i++)
		{
			AddProduct(_iapProducts[i]);
			_iapProducts[i].Deserialize(storage.GetProduct(_iapProducts[i].id, _iapProducts[i].Serialize()));
		}

		//COINS
		AddCurrency(_coin);
		_coin.Deserialize(storage.GetCurrency(_coin.id, _coin.Serialize()));

		//IAP
		_iap.Initialize (this);
		// IAP is initialised now, but product details are queried only after a five-second wait in
		// the coroutine.
		StartCoroutine (LoadIAPAsync (5));
	}

	protected virtual void OnDestroy ()
	{
		// Only the live singleton saves on teardown, so destroyed duplicates never overwrite
		// stored data.
		if(s_instance == this)
		{
			Save();
		}
	}

	//coin transactions

	//Get MyStore coin property
	public Currency FindCoin()
	{
		// Relies on the coin currency being registered under the id "coin".
		return FindCurrency("coin");
	}
		
	//buys the product and substract the amount from the coin stock, uses the price per unit and a default quantity of 1
	public void BuyProduct(string pId, float pPrice, TransactionVirtual.ExcecuteDelegate callback)
	{
		this.BuyProduct(pId, pPrice, 1, callback);
	}

	//buys the product and subtracts the amount from the coin stock, uses the price per unit and a quantity
	public void BuyProduct(string pId, float pPrice, int pQuantity, TransactionVirtual.ExcecuteDelegate callback)
	{
		Product product = FindProduct(pId);
		Currency coin = FindCoin();
		// pPrice goes to the transaction unchanged as its amount; how price and quantity combine
		// is left to TransactionVirtual. Save runs whatever the outcome.
		float amount = pPrice;
		float quantity = pQuantity;
		bool buyOnce = false;
		TransactionVirtual trans = new TransactionVirtual(amount, quantity, product, coin, buyOnce);
		trans.Excecute(this, callback);
		Save ();
	}

	//character transactions

	//Get the character object with the type defined
	public ProductCharacter FindProductCharacter(eCharacterType pType)
	{
		foreach(ProductCharacter c in _characters)
		{
			if(c.CharacterType == pType)
			{
				return c;
			}
		}
		return null;
	}

	//buys the character product and substract the amount from the coins stock
	public void BuyCharacter(eCharacterType pType, TransactionVirtual.ExcecuteDelegate callback)
	{
		Product product = FindProduct(pType.ToString());
		Currency coin = FindCoin();
		// The price is read from the character product; the cast expects this id to resolve to a
		// ProductCharacter.
		float amount = ((ProductCharacter)product).Price;
		float quantity = 1;
		bool buyOnce = false;
		AlbeTix.Store.TransactionVirtual trans = new AlbeTix.Store.TransactionVirtual(amount, quantity, product, coin, buyOnce);
		trans.Excecute(this, callback);
		Save ();
	}

	//character skin transactions

	//Get the skin object of the character with the type defined
	public ProductCharacterSkin FindProductCharacterSkin(eCharacterType pType, eSkinType pSkinType)
	{
		foreach(ProductCharacterSkin s in _characterSkins)
		{
			if(s.CharacterType == pType && s.SkinType == pSkinType)
			{
				return s;
			}
		}
		return null;
	}
		
	//buys the skin of the character product and substract the amount from the coins stock
	public void BuyCharacterSkin(eCharacterType pType, eSkinType pSkinType, TransactionVirtual.ExcecuteDelegate callback)
	{
		Product product = FindProduct(pType.ToString() + pSkinType.ToString());
		Currency coin = FindCoin();
		// The price comes from the skin product found under the joined character and skin key.
		float amount = ((ProductCharacterSkin)product).Price;
		float quantity = 1;
		bool buyOnce = false;
		AlbeTix.Store.TransactionVirtual trans = new AlbeTix.Store.TransactionVirtual(amount, quantity, product, coin, buyOnce);
		trans.Excecute(this, callback);
		Save ();
	}

	//board transactions

	//Get the board object with the type defined
	public ProductBoard FindProductBoard(eBoardType pType)
	{
		foreach(ProductBoard b in _boards)
		{
			if(b.BoardType == pType)
			{
				return b;
			}
		}
		return null;
	}

	//buys the board product and substract the amount from the coins stock
	public void BuyBoard(eBoardType pType, TransactionVirtual.ExcecuteDelegate callback)
	{
		Product product = FindProduct(pType.ToString());
		Currency coin = FindCoin();
		// The price comes from the board product registered under the board enum name.
		float amount = ((ProductBoard)product).Price;
		float quantity = 1;
		bool buyOnce = false;
		AlbeTix.Store.TransactionVirtual trans = new AlbeTix.Store.TransactionVirtual(amount, quantity, product, coin, buyOnce);
		trans.Excecute(this, callback);
		Save ();
	}

	//power ups transactions

	//Get the power up object with the type defined
	public ProductPowerUpUpgrade FindProductPowerUpUpgrade(ePowerUpType pType)
	{
		foreach(ProductPowerUpUpgrade p in _powerUpUpgrades)
		{
			if(p.PowerUpType == pType)
			{
				return p;
			}
		}
		return null;
	}

	//buys the power up upgrade if it isn't at the maximum level and substract the amount from the coins stock
	public void BuyPowerUpUpgrade(ePowerUpType powerUp, TransactionVirtual.ExcecuteDelegate callback)
	{
		Product product = FindProduct(powerUp.ToString());
		bool canBuy = true;
		// Stock is the upgrade level. At 5 or more, nothing happens and the callback is never
		// called.
		if(product.stock >= 5)
		{
			canBuy = false;
		}
		if(canBuy)
		{
			Currency coin = FindCoin();
			// The current level indexes the price list, so stock 2 charges Price[2] for the next
			// level.
			float amount = ((ProductPowerUpUpgrade)product).Price[(int)product.stock];
			float quantity = 1;
			bool buyOnce = false;
			AlbeTix.Store.TransactionVirtual trans = new AlbeTix.Store.TransactionVirtual(amount, quantity, product, coin, buyOnce);
			trans.Excecute(this, callback);
			Save ();
		}
	}

	//general transactions

	//returns the product quantity
	public int getProductCount(string pId)
	{
		// The cast truncates fractional stock, so 2.9 reports 2.
		return (int)FindProduct(pId).stock;
	}
		
	//uses a power up. Reduces the product stock by 1
	public bool useProduct(string pId)
	{
		// Returns Take's result for removing one unit from the found product.
		return Take(FindProduct(pId), 1);
	}

	//uses a product. Reduces the product stock by pCant
	public bool useProduct(string pId, int pCant)
	{
		return Take(FindProduct(pId), pCant);
	}

	//buys the unlock all product and unlock or gives everything
	public void buyUnlockAll(AlbeTix.OpenIAB.TransactionOpenIAB.ExcecuteDelegate callback)
	{
		Product product = FindProduct("unlockall");
		float quantity = 1f;
		bool buyOnce = true;
		AlbeTix.OpenIAB.TransactionOpenIAB trans = new AlbeTix.OpenIAB.TransactionOpenIAB(product, quantity, buyOnce);
		// The caller's callback is invoked only on success; a failed purchase produces no
		// callback.
		trans.Excecute(this, (transaction, success) => {
			if(success)
			{
                UnlockAllSuccess();

				if(callback != null)
				{
					callback (transaction, success);
				}
			}
		});
	}

    /// <summary>
    /// Grants everything locally: removeads, every character, skin and board at stock 1, and every
    /// power-up at 5, the level cap BuyPowerUpUpgrade uses, then saves. It also runs when the
    /// unlockall sku is restored.
    /// </summary>
    private void UnlockAllSuccess()
    {
        //Remove Ads
        FindProduct("removeads").stock = 1;
        BxAds.GetInstance().OnPurchaseCompleted();

        //Characters
        foreach (ProductCharacter characterReset in _characters)
        {
            characterReset.stock = 1;
        }
        //CharacterSkins
        foreach (ProductCharacterSkin skinReset in _characterSkins)
        {
            skinReset.stock = 1;
        }
        //Boards
        foreach (ProductBoard boardReset in _boards)
        {
            boardReset.stock = 1;
        }
        //PowerUps
        foreach (ProductPowerUpUpgrade powerUpReset in _powerUpUpgrades)
        {
            powerUpReset.stock = 5;
        }
        Save();
    }

    //buys the remove ads product
    public void BuyRemoveAds(AlbeTix.OpenIAB.TransactionOpenIAB.ExcecuteDelegate callback)
	{
		Product product = FindProduct("removeads");
		float quantity = 1f;
		bool buyOnce = true;
		AlbeTix.OpenIAB.TransactionOpenIAB trans = new AlbeTix.OpenIAB.TransactionOpenIAB(product, quantity, buyOnce);
		trans.Excecute(this, (transaction, success) => {
			if(success)
			{
				// The ads hook runs only when an instance exists; saving follows so removeads
				// ownership persists.
				if(BxAds.GetInstance() != null)
				{
					BxAds.GetInstance().OnPurchaseCompleted();
				}
				Save ();
				if(callback != null)
				{
					callback(transaction, success);
				}
			}
		});
	}

	//Indicates if the remove ads product has been bought already
	public bool IsRemoveAdsUnlocked()
	{
		return FindProduct("removeads").IsBought();
	}

	//coinspack transactions

	//Get the coins pack information, buys the coins pack and gives the coins
	public void BuyCoinsPack(int pPackNumber, AlbeTix.OpenIAB.TransactionOpenIAB.ExcecuteDelegate callback)
	{
		Product product = FindProduct("coinspack"+pPackNumber);
		float quantity = 1f;
		bool buyOnce = false;
		AlbeTix.OpenIAB.TransactionOpenIAB trans = new AlbeTix.OpenIAB.TransactionOpenIAB(product, quantity, buyOnce);
		trans.Excecute(this, (transaction, success) => {
			if(success)
			{
				// Any coin-pack purchase also marks removeads as owned, before the coins are
				// added.
				FindProduct("removeads").stock = 1;
				GiveCoinsPack(transaction.product);
				if(BxAds.GetInstance() != null)
				{
					BxAds.GetInstance().OnPurchaseCompleted();
				}
				if(callback != null)
				{
					callback(transaction, success);
				}
			}
		});
	}

	//gives the coins according to the pack selected
	private void GiveCoinsPack(AlbeTix.Store.Product pack)
	{
		// Coin amounts are chosen by the exact pack id; an id other than coinspack1 to coinspack5
		// adds nothing but still saves.
		if(pack.id == "coinspack1")
		{
			FindCoin().stock += 15000;
		}
		else if(pack.id == "coinspack2")
		{
			FindCoin().stock += 65000;
		}
		else if(pack.id == "coinspack3")
		{
			FindCoin().stock += 275000;
		}
		else if(pack.id == "coinspack4")
		{
			FindCoin().stock += 725000;
		}
		else if(pack.id == "coinspack5")
		{
			FindCoin().stock += 1600000;
		}
		Save();
	}

	//rescue bought IAP products if the game is uninstalled and then installed again
	public void restoreTransactions(TransactionsRestoredDelegate callback)
	{
		_transactionsRestoredCallback = callback;
		// Handlers are added on every call and removed only when a succeeded or failed event
		// arrives.
		OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent += OnRestoreFailed;
		OnePF.OpenIAB.restoreTransactions();
	}

	private void OnTransactionRestored(string sku)
	{
		Product product = FindProductByIAPId(sku);
		if (product != null)
		{
            // Restoring unlockall runs the full grant first; every restored sku that maps to a
            // product then ends with stock 1.
            if(product.id == "unlockall")
            {
                //Unlock all products when restored transaction of unlockall sku
                UnlockAllSuccess();
            }
            product.stock = 1;
            BxAds.GetInstance().OnPurchaseCompleted();
		}

		// log
		Debug.Log("Transaction restored: " + sku);
	}

	private void OnRestoreSucceeded()
	{
		// log and inform
		Debug.Log("Transactions restored successfully");
		// call callback with success
		if (_transactionsRestoredCallback != null)
		{
			// Cleared after firing, so a later success event cannot call it again.
			_transactionsRestoredCallback();
			_transactionsRestoredCallback = null;
		}
		// unsubscribe
		OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;
	}

	private void OnRestoreFailed(string error)
	{
		// log
		Debug.Log("Transaction restore failed: " + error);
		// unsubscribe
		OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;
	}


	//gives the character 5 when the player logins in facebook
	public void GiveFacebookCharacter()
	{
		ProductCharacter facebookChar = FindProductCharacter(eCharacterType.character5);
		// Stock 1 marks character5 as owned, and the change is saved at once.
		facebookChar.stock = 1;
		Save ();
	}

	//indicates if the Open IAB products have been initialized successfully
	public bool IAPDetailsLoadedSuccessfully()
	{
		bool successLoad = true;
		ProductOpenIAB[] productsIAP = new ProductOpenIAB[]{
			FindProductIAP("coinspack1"),
			FindProductIAP("coinspack2"),
			FindProductIAP("coinspack3"),
			FindProductIAP("coinspack4"),
			FindProductIAP("coinspack5")
		};
		foreach(ProductOpenIAB productIAP in productsIAP)
		{
			// True only when all five coin packs have loaded details; one missing pack makes the
			// whole result false.
			successLoad = successLoad && (productIAP.details != null);
		}
		return successLoad;
	}

	//initializes the Open IAB products in a few seconds
	IEnumerator LoadIAPAsync(float delay)
	{
		// The delay is in seconds and comes from LoadProducts.
		yield return new WaitForSeconds(delay);
		LoadIAPDetails();
	}

	//initializes the Open IAB products
	void LoadIAPDetails()
	{
		Product[] products = new Product[] { 
			FindProduct("unlockall"),
			FindProduct("removeads"),
			FindProduct("coinspack1"),
			FindProduct("coinspack2"),
			FindProduct("coinspack3"),
			FindProduct("coinspack4"),
			FindProduct("coinspack5")
		};
		_iap.QueryProductDetails (products, (OnePF.SkuDetails[] details) => {
			// An empty result only logs. Each returned sku is matched first by product id, then by
			// IAP id, and its details are stored on that ProductOpenIAB.
			if(details.Length > 0)
			{
				Debug.Log("LoadIAPDetails Success");
				// work with the loaded details
				foreach(OnePF.SkuDetails detail in details)
				{
					ProductOpenIAB p = (ProductOpenIAB)(FindProduct(detail.Sku) ?? FindProductByIAPId(detail.Sku));
					p.details = detail;
				}
			}
			else
			{
				Debug.Log("LoadIAPDetails Error");
			}
		});
	}

	//Find IAP Product by ID
	public ProductOpenIAB FindProductIAP(string id)
	{
		// A typed lookup by store id, as used by IAPDetailsLoadedSuccessfully.
		return FindProduct<ProductOpenIAB>(id);
	}

	//Find IAP Product by its IAP ID
	public ProductOpenIAB FindProductIAPByIapId(string id)
	{
		return (ProductOpenIAB)FindProductByIAPId (id);
	}

	//Find all IAP Products
	public ProductOpenIAB[] FindAllProductIAP()
	{
		// Returns the serialized array itself, so changes to its elements affect the store's
		// products.
		return _iapProducts;
	}
}
