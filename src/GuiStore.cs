/*
 * Runs the in-game store screen: it shows coin, board and key counts, lets the player buy boards,
 * keys, power-up upgrades, coin packs and one-off items, and reacts to taps on 3D button
 * colliders. Start finds the camera named "Gui Camera", collects each upgrade bar's child sprites,
 * picks the opening tab and fills the texts. Update polls touches every frame. A tap counts only
 * when press and release hit the same collider and no DragStore is dragging. Purchases go through
 * the MyStore singleton, whose callbacks refresh the counts, bars and prices. The test-version
 * flag from Configuration hides the real-money items and disables tab switching.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiStore : MonoBehaviour {
	
	/// <summary>
	/// Layer mask used by both raycasts, so only colliders on these layers can act as store
	/// buttons.
	/// </summary>
	[SerializeField] LayerMask _layer;
	
	//MENU
	[Header("Menu")]
	[SerializeField] private GameObject btn_home;
	[SerializeField] private GameObject btn_boards;
	[SerializeField] private GameObject btn_character;
	
	//BARRA TABS
	[Header("Tabs")]	
	[SerializeField] private GameObject btn_tabStore;
	[SerializeField] private GameObject btn_tabUpgrades;
	[SerializeField] private GameObject tabStore;
	[SerializeField] private GameObject tabUpgrades;
	//compras items
	[Header("Buys")]
	[SerializeField] private GameObject btn_buyBoards;
	[SerializeField] private GameObject btn_buyRubies;
	[SerializeField] private GameObject btn_buycoins;
	[SerializeField] private GameObject btn_buypack1;
	[SerializeField] private GameObject btn_buypack2;
	[SerializeField] private GameObject btn_buypack3;
	[SerializeField] private GameObject btn_buypack4;
	[SerializeField] private GameObject btn_buypack5;
	[SerializeField] private GameObject btn_buyupgradeMagnet;
	[SerializeField] private GameObject btn_buyupgradeJetPack;
	[SerializeField] private GameObject btn_buyupgradeMultiplier;
	[SerializeField] private GameObject btn_buyupgradeShoes;
	[SerializeField] private GameObject btn_buyupgradeBoard;
	[SerializeField] private GameObject btn_buyunlockall;
	[SerializeField] private GameObject btn_buyremoveads;
	
	
	[Header("UpgradeBars")]
	[SerializeField] private GameObject spr_progressJetpack;
	/// <summary>
	/// Filled in Start from the children of spr_progressJetpack, in transform order; element i is
	/// lit when the jetpack level is above i. The four lists below follow the same rule for their
	/// own bars.
	/// </summary>
	private List<GameObject> spr_progressJetpackBars;
	[SerializeField] private GameObject spr_progressMagnet;
	private List<GameObject> spr_progressMagnetBars;
	[SerializeField] private GameObject spr_progressMultiplier;
	private List<GameObject> spr_progressMultiplierBars;
	[SerializeField] private GameObject spr_progressShoes;
	private List<GameObject> spr_progressShoesBars;
	[SerializeField] private GameObject spr_progressBoard;
	private List<GameObject> spr_progressBoardBars;
		
	//TEXTOS
	//currents
	[Header("Texts")]
	[SerializeField] private TextMesh text_coins;
	[SerializeField] private TextMesh text_cant_boards;
	[SerializeField] private TextMesh text_cant_rubies;
	//prices
	[SerializeField] private TextMesh text_price_boards;
	[SerializeField] private TextMesh text_price_rubies;
	[SerializeField] private TextMesh text_price_jetpack;
	[SerializeField] private TextMesh text_price_magnet;
	[SerializeField] private TextMesh text_price_shoes;
	[SerializeField] private TextMesh text_price_multiplier;
	[SerializeField] private TextMesh text_price_upgrade_board;
	//upgrade names
	[SerializeField] private TextMesh text_name_jetpack;
	[SerializeField] private TextMesh text_name_magnet;
	[SerializeField] private TextMesh text_name_shoes;
	[SerializeField] private TextMesh text_name_multiplier;
	[SerializeField] private TextMesh text_name_board;
	
	
	[SerializeField] private TextMesh text_any_purchase;
	[SerializeField] private TextMesh text_unlockall;
	[SerializeField] private TextMesh text_removeads;
			
	[SerializeField] Color _ColorTabON;
	[SerializeField] Color _ColorTabOFF;
	
	
	[SerializeField] GameObject btn_restoreTransactions;
	
	/// <summary>
	/// Shown when in-app purchases are available, with NoIapObjects shown otherwise; Start sets the
	/// two to opposite states.
	/// </summary>
	[SerializeField] GameObject IapObjects;
	[SerializeField] GameObject NoIapObjects;
	
	[SerializeField] private GameObject frmPurchase;
	[SerializeField] private GameObject btnPurchaseClose;
	
	[SerializeField] private GameObject btn_freecoins;
	[SerializeField] private GameObject btn_freecoinsVideo;
	[SerializeField] private GameObject btn_freecoinsIAPVideo;
		
	/// <summary>
	/// Checked when a touch ends; if any of these reports IsDraging, the tap is ignored, so
	/// scrolling a list does not also press a button.
	/// </summary>
	[SerializeField] private DragStore[] drags;
	[SerializeField] private TextMesh textBuyComplete;
		
	Camera _camera;
		
	/// <summary>
	/// Collider hit when the last touch began, or null if nothing was hit; OnPointerEnded acts only
	/// if the release hits this same object.
	/// </summary>
	GameObject _buttonBeganPressed;
	
	// Use this for initialization
	void Start () {
		// Button hiding and fonts are set before anything is shown, and the purchase-complete
		// frame starts hidden.
		SetBtnsToHide();
		SetFontToTexts();
		frmPurchase.SetActive(false);
		// If several cameras share this name, the last one in Camera.allCameras is used. If none
		// does, _camera stays null and the next line fails.
		foreach(Camera cam in Camera.allCameras)
		{
		  if(cam.name == "Gui Camera")
		  {
		    _camera = cam;
		  }
		}
		
		// Places the store 15 units in front of the GUI camera along z, within the 20-unit range
		// of the raycasts in OnPointerBegan and OnPointerEnded.
		this.transform.position =  new Vector3(_camera.transform.position.x,_camera.transform.position.y,_camera.transform.position.z + 15.0f);
		
		// The bar lists must be built before UpdateUpgradeLevels runs at the end of Start, because
		// it indexes into them.
		spr_progressJetpackBars = new List<GameObject>();
		spr_progressMagnetBars = new List<GameObject>();
		spr_progressMultiplierBars = new List<GameObject>();
		spr_progressShoesBars = new List<GameObject>();
		spr_progressBoardBars = new List<GameObject>();
		
		// Each bar sprite is recorded and hidden; UpdateUpgradeLevels then lights as many as the
		// current upgrade level.
		foreach(Transform child in spr_progressJetpack.transform)
		{
			spr_progressJetpackBars.Add(child.gameObject);
			child.gameObject.SetActive(false);
		}
		
		foreach(Transform child in  spr_progressMagnet.transform)
		{
			spr_progressMagnetBars.Add(child.gameObject);
			child.gameObject.SetActive(false);
		}
		foreach(Transform child in spr_progressMultiplier.transform)
		{
			spr_progressMultiplierBars.Add(child.gameObject);
			child.gameObject.SetActive(false);
		}
		foreach(Transform child in  spr_progressShoes.transform)
		{
			spr_progressShoesBars.Add(child.gameObject);
			child.gameObject.SetActive(false);
		}
		foreach(Transform child in  spr_progressBoard.transform)
		{
			spr_progressBoardBars.Add(child.gameObject);
			child.gameObject.SetActive(false);
		}
		
		bool isIapOn = isIapAvailable();
		IapObjects.SetActive(isIapOn);
		NoIapObjects.SetActive(!isIapOn);
		
		// The test version hides the unlock-all, remove-ads and first four coin-pack buttons and
		// opens on upgrades. Otherwise the coins tab opens only when Configuration asks for it,
		// and that request is cleared so it opens this way once.
		if(Configuration.Instance.TestVersion)
		{
			this.btn_buyunlockall.SetActive(false);
			this.btn_buyremoveads.SetActive(false);
			this.btn_buypack1.SetActive(false);
			this.btn_buypack2.SetActive(false);
			this.btn_buypack3.SetActive(false);
			this.btn_buypack4.SetActive(false);
			ChangeTab(btn_tabUpgrades);
		}
		else if(Configuration.Instance.OpenStoreCoinsTab)
		{
			ChangeTab(btn_tabStore);
			Configuration.Instance.OpenStoreCoinsTab = false;
		}
		else
		{
			ChangeTab(btn_tabUpgrades);
		}
		// These run after ChangeTab, which has already called SetTexts; SetTexts runs again at the
		// end so all counts reflect the current stock.
		checkFreecoinsButtons();
		UpdateUpgradeLevels();
		SetTexts();
			
	}
	
	bool isIapAvailable()
	{
		// IAP counts as available only when the store's product details loaded and the remote int
		// "iapguiavailable" equals 1, with 1 as its default. Both sides are always evaluated
		// because the operator is the non-short-circuit &.
		return MyStore.Instance.IAPDetailsLoadedSuccessfully() & BxAds.GetInstance().GetIntProperty("iapguiavailable", 1) == 1;
	}
	
	/// <summary>
	/// Hides the remove-ads button and the "any purchase" text once remove-ads has stock. Owning
	/// unlock-all hides those two and the unlock-all button. The restore button is always hidden
	/// here. Nothing is ever shown again, so the method can run after every purchase.
	/// </summary>
	void SetBtnsToHide()
	{			
		if(MyStore.Instance.FindProduct("removeads").stock > 0)
		{ 
			this.btn_buyremoveads.SetActive(false);
			this.text_any_purchase.gameObject.SetActive(false);
		}
		if(MyStore.Instance.FindProduct("unlockall").stock > 0)
		{
			this.btn_buyunlockall.SetActive(false);
			this.btn_buyremoveads.SetActive(false);
			this.text_any_purchase.gameObject.SetActive(false);
		}
		
		btn_restoreTransactions.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// Input is read by polling rather than Unity UI events; all taps and the Escape key go
		// through leerTouch.
		leerTouch();
	}
		
	/// <summary>
	/// Localized labels are written only for the visible tab: store texts when tabStore is active,
	/// upgrade names otherwise. In the test version no labels are set at all. Counts and coins are
	/// refreshed every time.
	/// </summary>
	void SetTexts()
	{
		if(!Configuration.Instance.TestVersion)
		{
			if(this.tabStore.activeSelf){
				this.text_any_purchase.text = BxAds.GetInstance().GetLanguageValue("any_purchase_text");
				this.text_unlockall.text = BxAds.GetInstance().GetLanguageValue("unlockall_text");
				this.text_removeads.text = BxAds.GetInstance().GetLanguageValue("removeads_text");
			}
			else if(this.tabUpgrades.activeSelf){
				this.text_name_jetpack.text = BxAds.GetInstance().GetLanguageValue("jetpack_text");
				this.text_name_shoes.text = BxAds.GetInstance().GetLanguageValue("shoes_text");
				this.text_name_multiplier.text = BxAds.GetInstance().GetLanguageValue("multiplier_text");
				this.text_name_magnet.text = BxAds.GetInstance().GetLanguageValue("magnet_text");
				this.text_name_board.text = BxAds.GetInstance().GetLanguageValue("board_text");
			}
		}
		
		UpdateCoins();
		
		// Positive counts go through GetPointLanguage. Zero or below is written as the raw number,
		// so a stock of 0 shows "0".
		if(MyStore.Instance.FindProduct("boards").stock > 0)
		{
			this.text_cant_boards.text = Configuration.Instance.GetPointLanguage((int)MyStore.Instance.FindProduct("boards").stock);
		}
		else
		{
			this.text_cant_boards.text = MyStore.Instance.FindProduct("boards").stock.ToString();
		}
		
		if(MyStore.Instance.FindProduct("keys").stock > 0)
		{
			this.text_cant_rubies.text = Configuration.Instance.GetPointLanguage((int)MyStore.Instance.FindProduct("keys").stock);
		}
		else
		{
			this.text_cant_rubies.text = MyStore.Instance.FindProduct("keys").stock.ToString();
		}
		
		// Here upgrade prices are only written while the upgrades tab is the one shown.
		if(this.tabUpgrades.activeSelf && !this.tabStore.activeSelf){
			showPowerUpPrices();
		}
	}
	
	/// <summary>
	/// Shows the cost of the next level of each power-up: with stock 2 the text is Price[2]. The
	/// cap is 5, so at stock 5 or more the price is blank and Price is never read past index 4.
	/// </summary>
	void showPowerUpPrices()
	{
		ProductPowerUpUpgrade prod = MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.jetpack);
		if(prod.stock < 5)
		{
			this.text_price_jetpack.text = Configuration.Instance.GetPointLanguage((int)prod.Price[(int)prod.stock]);
		}
		else
		{
			this.text_price_jetpack.text = string.Empty;
		}
		
		prod = MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.shoes);
		if(prod.stock < 5)
		{
			this.text_price_shoes.text =  Configuration.Instance.GetPointLanguage((int)prod.Price[(int)prod.stock]);
		}
		else
		{
			this.text_price_shoes.text = string.Empty;
		}
		
		prod = MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.scoremultiplier);
		if(prod.stock < 5)
		{
			this.text_price_multiplier.text =  Configuration.Instance.GetPointLanguage((int)prod.Price[(int)prod.stock]);
		}
		else
		{
			this.text_price_multiplier.text = string.Empty;
		}
		
		prod = MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.magnet);
		if(prod.stock < 5)
		{
			this.text_price_magnet.text =  Configuration.Instance.GetPointLanguage((int)prod.Price[(int)prod.stock]);
		}
		else
		{
			this.text_price_magnet.text =  string.Empty;
		}
		
		prod = MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.board);
		if(prod.stock < 5)
		{
			this.text_price_upgrade_board.text =  Configuration.Instance.GetPointLanguage((int)prod.Price[(int)prod.stock]);
		}
		else
		{
			this.text_price_upgrade_board.text =  string.Empty;
		}
		
		// These fixed amounts must match the 300 and 500 that BuyBoards and BuyRubies pass to
		// BuyProduct.
		this.text_price_boards.text = Configuration.Instance.GetPointLanguage(300);
		this.text_price_rubies.text =  Configuration.Instance.GetPointLanguage(500);
		
	}

	/// <summary>
	/// Swaps decimal separators by language: "es", "ru" and "pt" turn dots into commas, so "1.5"
	/// becomes "1,5". "en" and every other language turn commas into dots. The language is read
	/// again for each comparison.
	/// </summary>
	string GetPointLanguageDecimal(string value)
	{
		string newString = value;
		if(BxAds.GetInstance().GetApplicationLanguaje() == "es")
		{
			newString = value.Replace(".", ",");
		}
		else if(BxAds.GetInstance().GetApplicationLanguaje() == "en")
		{
			newString = value.Replace(",", ".");
		}
		else if(BxAds.GetInstance().GetApplicationLanguaje() == "ru")
		{
			newString = value.Replace(".", ",");
		}
		else if(BxAds.GetInstance().GetApplicationLanguaje() == "pt")
		{
			newString = value.Replace(".", ",");
		}
		else
		{
			newString = value.Replace(",", ".");
		}
		return newString;
	}

	private void leerTouch(){

		// Escape goes back to the main menu only while no purchase-boards or no-coins popup clone
		// exists, the purchase frame is hidden and Configuration reports no other GUI open, so the
		// key does not leave the store from behind a popup.
		if(Input.GetKeyDown(KeyCode.Escape) && GameObject.Find("GuiPurchaseBoards(Clone)") == null
			&&  GameObject.Find("GuiNoCoins(Clone)") == null
			&& !frmPurchase.activeSelf && ! Configuration.Instance.getExistOtherGuis()){
			Back();
		}
		// Touch screen positions are copied into a Vector3 with z left at 0 for ScreenPointToRay.
		// Each touch is in one phase per frame, so a touch triggers either the ended or the began
		// handler, never both.
		foreach (Touch touch in Input.touches)
		{
			Vector3 position = Vector3.zero;
			position.x = touch.position.x;
			position.y = touch.position.y;
			if (touch.phase == TouchPhase.Ended)
			{
				OnPointerEnded(position);
			}
			if(touch.phase == TouchPhase.Began){
				OnPointerBegan(position);
			}
		}
	}
		
	void OnPointerBegan(Vector3 position)
	{
		// Cleared first, so a press that hits no collider leaves null and the next release cannot
		// match a button.
		_buttonBeganPressed = null;
		RaycastHit hit = new RaycastHit();
		
		if (Physics.Raycast(_camera.ScreenPointToRay(position), out hit, 20.0f, _layer))
		{
			_buttonBeganPressed = hit.transform.gameObject;
		}
		
	}
	
	void OnPointerEnded(Vector3 position)
	{
		RaycastHit hit = new RaycastHit();
		// Releases are ignored while a purchase-boards, purchase-ruby, no-coins or daily-gift
		// popup clone exists. This list differs from the Escape check above.
		if(GameObject.Find("GuiPurchaseBoards(Clone)") == null &&  GameObject.Find("GuiPurchaseRuby(Clone)") == null 
			&&  GameObject.Find("GuiNoCoins(Clone)") == null && GameObject.Find("GuiDailyGift(Clone)") == null 
			&& Physics.Raycast(_camera.ScreenPointToRay(position), out hit, 20.0f, this._layer))
		{
			GameObject button = hit.transform.gameObject;
			
			bool isMoving = false;
			
			// Setting i to drags.Length ends the loop at the first dragging element.
			for(int i=0;i<drags.Length;i++)
			{
				if(drags[i].IsDraging)
				{
					isMoving = true;
					i = drags.Length;
				}
			} 
			
			// The checks below are separate ifs, not else-ifs, so every one is tested. Only the
			// branch for the released object runs, since a button field matches at most one
			// object.
			if(button == _buttonBeganPressed && !isMoving)
			{
				if(button == this.btn_home)
				{
					Back();
				}
				
				if(button == this.btn_character)
				{
					GoCharacter();
				}
				
				if(button == this.btn_boards)
				{
					GoBoards();
				}
				
				// In the test version, tab switching and all coin-pack buttons are ignored even if
				// their colliders are hit.
				if(!Configuration.Instance.TestVersion)
				{
					if(button == btn_tabStore || button == btn_tabUpgrades)
					{
						ChangeTab(button);
					}	
					
					if(button == this.btn_buypack1)
					{
						BuyCoinPack1();
					}
					if(button == this.btn_buypack2)
					{
						BuyCoinPack2();
					}
					if(button == this.btn_buypack3)
					{
						BuyCoinPack3();
					}
					if(button == this.btn_buypack4)
					{
						BuyCoinPack4();
					}
					if(button == this.btn_buypack5)
					{
						BuyCoinPack5();
					}
				}
				if(button == this.btn_buyBoards)
				{
					BuyBoards();
				}
				if(button == this.btn_buyRubies)
				{
					BuyRubies();
				}
				
				if(button == this.btn_buyupgradeMagnet)
				{
					BuyPowerUpUpgrade(ePowerUpType.magnet);
				}
				
				if(button == this.btn_buyupgradeShoes)
				{
					BuyPowerUpUpgrade(ePowerUpType.shoes);
				}
				
				if(button == this.btn_buyupgradeJetPack)
				{
					BuyPowerUpUpgrade(ePowerUpType.jetpack);
				}
				
				if(button == this.btn_buyupgradeMultiplier)
				{
					BuyPowerUpUpgrade(ePowerUpType.scoremultiplier);
				}
				
				if(button == this.btn_buyupgradeBoard)
				{
					BuyPowerUpUpgrade(ePowerUpType.board);
				}				
				if(button == this.btn_buyunlockall)
				{
					UnlockAll();
				}
				
				if(button == this.btn_buyremoveads)
				{
					RemoveAds();
				}	
				
				if(button == this.btnPurchaseClose)
				{
					CloseFrmPurchase();
				}	
				
				if(button == this.btn_restoreTransactions)
				{
					restoreTransactions();
				}	
				
				if(button == this.btn_freecoins)
				{
					FreeCoins();
				}	
				
				if(button == this.btn_freecoinsVideo || button == this.btn_freecoinsIAPVideo)
				{
					FreeCoinsVideo();
				}	
				
				
				
			}
		}	
	}
	
	void Back()
	{
		// Sets the initial GUI to the main menu before switching, so the menu that opens knows
		// which screen to show.
		Configuration.Instance.InitialGui = eScene.mainmenu;
		Game.Instance.changeGui("GuiMainMenu");
	}
	
	void GoCharacter()
	{
		// Storing the store as LastGui lets the character and board selection screens return here.
		Configuration.Instance.LastGui = eScene.store;
		Game.Instance.setCharacterSelection();
	}
	
	void GoBoards()
	{
		Configuration.Instance.LastGui = eScene.store;
		Game.Instance.setBoardSelection();
	}
	
	void FreeCoins()
	{
		// The ads layer decides the outcome and calls CoinsPressedCallback with a bool.
		BxAds.GetInstance().GetCoinsPressed(CoinsPressedCallback);
	}

	/// <summary>
	/// When true, opens the free-coins popup with a reward of 300. In either case the button's
	/// visibility is refreshed from IsGetCoinsAvailable.
	/// </summary>
	void CoinsPressedCallback(bool pValue)
    {
        if(pValue)// Show Get Coins
        {
            GuiFreeCoins frm = Game.Instance.addGui("GuiFreeCoins").GetComponent<GuiFreeCoins>();
            frm.RewardCoinsQuantity = 300;
        }
        this.btn_freecoins.SetActive(BxAds.GetInstance().IsGetCoinsAvailable());
    }

    /// <summary>
    /// If no rewarded ad is ready, the tap does nothing.
    /// </summary>
    void FreeCoinsVideo()
    {
    	if(BxAds.GetInstance().IsRewardedAdAvailableToShow())
    	{
    		Game.Instance.ShowRewardedAd("GuiFreeCoins");
    	}
    }

	void CloseFrmPurchase()
	{
		frmPurchase.SetActive(false);
	}
	
	void restoreTransactions()
	{
		MyStore.Instance.restoreTransactions(restoreTransactionsCallback);
	}

	/// <summary>
	/// A restore can add remove-ads or unlock-all stock, so the matching buttons are re-checked and
	/// hidden.
	/// </summary>
	void restoreTransactionsCallback()
    {
        SetBtnsToHide();
    }
	
	void UnlockAll()
	{
		MyStore.Instance.buyUnlockAll(UnlockAllSuccess);
	}
	
	/// <summary>
	/// On success, buttons, texts and upgrade bars are refreshed before the purchase-complete frame
	/// appears. On failure nothing changes on screen.
	/// </summary>
	void UnlockAllSuccess(AlbeTix.OpenIAB.TransactionOpenIAB transaction, bool success)
	{
		if(success)
		{
			Debug.Log ("buy unlock all success");
			
			SetBtnsToHide();
			SetTexts();
			UpdateUpgradeLevels();
			this.frmPurchase.SetActive(true);
			
			
		}
	}
	
	void RemoveAds()
	{
		MyStore.Instance.BuyRemoveAds(RemoveAdsSuccess);
	}
	
	/// <summary>
	/// The remove-ads flow refreshes buttons and texts but not the upgrade bars, then shows the
	/// purchase-complete frame.
	/// </summary>
	void RemoveAdsSuccess(AlbeTix.OpenIAB.TransactionOpenIAB transaction, bool success)
	{
		if(success)
		{
			SetBtnsToHide();
			SetTexts();
			this.frmPurchase.SetActive(true);
			Debug.Log ("buy remove ads success");
		}
	}
	
	void BuyBoards()
	{
		// The amounts passed here are the costs shown by showPowerUpPrices. The result goes to
		// BuyPowerUpCallback, which treats a failure as not having enough coins.
		MyStore.Instance.BuyProduct("boards", 300f, BuyPowerUpCallback);
	}
	
	void BuyRubies()
	{
		MyStore.Instance.BuyProduct("keys", 500f, BuyPowerUpCallback);
	}
	
	void BuyCoinPack1()
	{
		// The description is written into textBuyComplete before the purchase starts, so the frame
		// shown on success already describes this pack. Packs 2 to 5 follow the same pattern with
		// their own key and pack number.
		textBuyComplete.text = BxAds.GetInstance().GetLanguageValue("text_Descrip_PackCoins1");
		MyStore.Instance.BuyCoinsPack(1, BuyCoinPackSuccess);
	}
	
	void BuyCoinPack2()
	{
		textBuyComplete.text = BxAds.GetInstance().GetLanguageValue("text_Descrip_PackCoins2");
		MyStore.Instance.BuyCoinsPack(2, BuyCoinPackSuccess);
	}
	
	void BuyCoinPack3()
	{
		textBuyComplete.text = BxAds.GetInstance().GetLanguageValue("text_Descrip_PackCoins3");
		MyStore.Instance.BuyCoinsPack(3, BuyCoinPackSuccess);
	}
	
	void BuyCoinPack4()
	{
		textBuyComplete.text = BxAds.GetInstance().GetLanguageValue("text_Descrip_PackCoins4");
		MyStore.Instance.BuyCoinsPack(4, BuyCoinPackSuccess);
	}
	
	void BuyCoinPack5()
	{
		textBuyComplete.text = BxAds.GetInstance().GetLanguageValue("text_Descrip_PackCoins5");
		MyStore.Instance.BuyCoinsPack(5, BuyCoinPackSuccess);
	}
	
	/// <summary>
	/// On success, buttons and texts are refreshed, including the coin count through UpdateCoins, a
	/// sound plays and the purchase frame opens.
	/// </summary>
	void BuyCoinPackSuccess(AlbeTix.OpenIAB.TransactionOpenIAB transaction, bool success)
	{
		if(success)
		{
			SetBtnsToHide();
			SetTexts();
			Game.Instance.Sounds.PlayBuySuccess();
			frmPurchase.SetActive(true);
		}
	}
	
	void BuyPowerUpUpgrade(ePowerUpType powerUp)
	{
		MyStore.Instance.BuyPowerUpUpgrade(powerUp, BuyPowerUpCallback);
	}
	
	/// <summary>
	/// Shared by upgrades, boards and keys. On failure the player is offered a rewarded ad first,
	/// then the no-coins popup only if IAP is available, and nothing otherwise.
	/// </summary>
	void BuyPowerUpCallback(AlbeTix.Store.TransactionVirtual transaction, bool success)
	{
		if(success)
		{
			Game.Instance.Sounds.PlayBuySuccess();
			UpdateUpgradeLevels();
			SetTexts();
		}
		else
		{
			if(BxAds.GetInstance().IsRewardedAdAvailableToShow())
			{
				Game.Instance.addGui("GuiGetFreeCoins");
			}
			else if(isIapAvailable())
			{
				Game.Instance.addGui("GuiNoCoins");	
			}
		}
	}
			
	/// <summary>
	/// Lights bars 0 to stock-1 for each power-up, so a magnet level of 3 turns on its first three
	/// children. Bars are only switched on here, never off. Prices are refreshed afterwards
	/// whichever tab is shown.
	/// </summary>
	void UpdateUpgradeLevels()
	{
		for(int i = 0; i < MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.jetpack).stock; i++)
		{
			spr_progressJetpackBars[i].SetActive(true);
		}
		
		for(int i = 0; i < MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.magnet).stock; i++)
		{
			
			spr_progressMagnetBars[i].SetActive(true);
		}
		
		for(int i = 0; i < MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.shoes).stock; i++)
		{
			
			spr_progressShoesBars[i].SetActive(true);
		}
		
		for(int i = 0; i < MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.scoremultiplier).stock; i++)
		{
			
			spr_progressMultiplierBars[i].SetActive(true);
		}
		
		for(int i = 0; i < MyStore.Instance.FindProductPowerUpUpgrade(ePowerUpType.board).stock; i++)
		{
			
			spr_progressBoardBars[i].SetActive(true);
		}
		
		showPowerUpPrices();
	}
	
	/// <summary>
	/// Does nothing if the tab for the pressed button is already active, and nothing for any other
	/// object. Each switch rewrites the texts for the newly visible tab and re-checks the hidden
	/// buttons.
	/// </summary>
	void ChangeTab(GameObject button)
	{
		if(button.Equals(this.btn_tabStore))
		{
			if(tabStore.activeSelf)
				return;
			
			
			// The upgrades tab's local position is reset to zero before it is hidden, so it
			// returns to its origin when reopened.
			this.tabUpgrades.transform.localPosition = Vector3.zero;
			this.tabUpgrades.SetActive(false);
			this.tabStore.SetActive(true);
			this.SetTexts();
			SetBtnsToHide();
			
			
		}
		else if(button.Equals(this.btn_tabUpgrades))
		{	
			if(tabUpgrades.activeSelf)
				return;
			
			this.tabStore.SetActive(false);
			this.tabUpgrades.SetActive(true);
			this.SetTexts();
			SetBtnsToHide();
			
			
		}
	}
	
	/// <summary>
	/// Under "ru" every listed TextMesh gets the Russian font from the prefab list, otherwise the
	/// normal font. Each renderer's material is set to the chosen font's material as well, since a
	/// TextMesh draws with its renderer's material.
	/// </summary>
	void SetFontToTexts()
	{
		//cargar la fuente
		if(BxAds.GetInstance().GetApplicationLanguaje() == "ru")
		{
			this.text_coins.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_price_jetpack.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_price_magnet.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_price_shoes.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_price_multiplier.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_price_upgrade_board.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_name_jetpack.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_name_magnet.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_name_shoes.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_name_multiplier.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_name_board.font = Game.Instance.getPrefabsList().RussianFont;
			this.textBuyComplete.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_any_purchase.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_unlockall.font = Game.Instance.getPrefabsList().RussianFont;
			this.text_removeads.font = Game.Instance.getPrefabsList().RussianFont;
			//cargar materiales
			this.text_coins.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_price_jetpack.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_price_magnet.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_price_shoes.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_price_multiplier.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_price_upgrade_board.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_name_jetpack.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_name_magnet.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_name_shoes.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_name_multiplier.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_name_board.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.textBuyComplete.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_any_purchase.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_unlockall.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			this.text_removeads.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			
		}
		else
		{
			this.text_coins.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_price_jetpack.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_price_magnet.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_price_shoes.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_price_multiplier.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_price_upgrade_board.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_name_jetpack.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_name_magnet.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_name_shoes.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_name_multiplier.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_name_board.font = Game.Instance.getPrefabsList().NormalFont;
			this.textBuyComplete.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_any_purchase.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_unlockall.font = Game.Instance.getPrefabsList().NormalFont;
			this.text_removeads.font = Game.Instance.getPrefabsList().NormalFont;
			
			this.text_coins.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_price_jetpack.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_price_magnet.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_price_shoes.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_price_multiplier.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_price_upgrade_board.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_name_jetpack.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_name_magnet.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_name_shoes.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_name_multiplier.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_name_board.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.textBuyComplete.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_any_purchase.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_unlockall.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			this.text_removeads.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
		}
	}
	
	/// <summary>
	/// Public, so other objects can refresh the coin display. It also refreshes the free-coins
	/// button and runs CheckVideo on both video buttons, which SetTexts relies on for every
	/// refresh.
	/// </summary>
	public void UpdateCoins()
	{
		this.text_coins.text = Configuration.Instance.GetPointLanguage((int)MyStore.Instance.FindCoin().stock);
		checkFreecoinsButtons();
		this.btn_freecoinsVideo.GetComponent<ButtonVideo>().CheckVideo();
		this.btn_freecoinsIAPVideo.GetComponent<ButtonVideo>().CheckVideo();
	}
	
	
	/// <summary>
	/// The free-coins button is shown only while the ads layer reports the offer as available.
	/// </summary>
	private void checkFreecoinsButtons()
	{
		this.btn_freecoins.SetActive(BxAds.GetInstance().IsGetCoinsAvailable());
	}
}
