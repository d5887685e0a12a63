/*
 * Shows the game-over screen: on Start it puts itself in front of the GUI camera, fills in scores
 * and balances, and creates the chosen character posed for a new record or a loss. Touch input
 * stays blocked until ShowButtons clears _waitingAds, which Start sets before asking for the lose
 * ad one second later. Taps are matched by raycasting at touch begin and end, and a button fires
 * only when both hit the same object. When the double-coins reward cannot be offered,
 * relocatePanel removes that button and moves the panel and character.
 */
using UnityEngine;

public class GuiGameOver : MonoBehaviour {

	[SerializeField]
	private LayerMask _layer;
	
	[SerializeField]
	private GameObject  btn_restart;
	
	[SerializeField]
	private GameObject btn_mainmenu;

	[SerializeField]
	private GameObject btn_doublecoins;

	[SerializeField]
	private GameObject btn_morecoins;

	[SerializeField]
	private GameObject btn_facebook;
	
	[SerializeField]
	private TextMesh text_coins;

	[SerializeField]
	private TextMesh text_ruby;
	
	[SerializeField]
	private TextMesh text_score;
	
	[SerializeField]
	private TextMesh text_coinsRace;

	[SerializeField]
	private TextMesh text_scoreLabel;
	
	[SerializeField]
	private TextMesh text_share;

	[SerializeField]
	private GameObject AndroidObjects;

	[SerializeField]
	private GameObject Buttons;
	
	[SerializeField]
	private GameObject panelGameOver;

	/// <summary>
	/// Picked in Start as the last camera named "Gui Camera"; both the placement and every raycast
	/// use it, so such a camera must exist.
	/// </summary>
	private Camera _camera;
	private GameObject _player;
	/// <summary>
	/// Update reads touches only while this flag and _waitingAds are both false; activateTouch
	/// clears this one.
	/// </summary>
	private bool _waitingFacebookLogin;
	private bool _waitingAds;
	/// <summary>
	/// Object hit when a touch began; shared by all touches, so the latest Began in a frame
	/// overrides earlier ones.
	/// </summary>
	private GameObject _buttonBeganPressed;

	
	// Use this for initialization
	void Start () {
		foreach (Camera item in Camera.allCameras) {
			
			if (item.name == "Gui Camera") {
				_camera = item;
			}
		}
		
		// Ten units past the GUI camera along z so the screen sits in that camera's view.
		this.transform.position = new Vector3(_camera.transform.position.x,_camera.transform.position.y,_camera.transform.position.z+10);
		SetFontToTexts();
		SetTexts();
		// One unit below and three units toward the camera from the screen's origin, turned 186
		// degrees to face the viewer.
		_player = (GameObject)Instantiate(Game.Instance.getPrefabsList().getPlayer(Configuration.Instance.getCharacterType()), this.transform.position - Vector3.up - Vector3.forward*3, Quaternion.Euler(8, 186,0));
		_player.transform.parent = this.transform;
		// Layer 8 is set on the whole hierarchy so every child mesh is on the same layer as the
		// root.
		SetLayerRecursively(_player,8);

		if (Game.Instance.NewRecord) {
			_player.GetComponent<PlayerController>().setAnimate (eCharacterState.Idle);
			_player.transform.localPosition = new Vector3(_player.transform.localPosition.x,_player.transform.localPosition.y + 1.05f,_player.transform.localPosition.z);
			// Every character uses the same offset, but the prefab clone named "Player9(Clone)" is
			// scaled to 2.5 instead of 3.
			if (!_player.name.Equals ("Player9(Clone)")) {
				_player.transform.localScale = new Vector3 (3f, 3f, 3f);
			} else {
				_player.transform.localScale = new Vector3 (2.5f, 2.5f, 2.5f);
			}

		} else {
			_player.GetComponent<PlayerController>().setAnimate (eCharacterState.LoseGame);
			_player.transform.localPosition = new Vector3(_player.transform.localPosition.x,_player.transform.localPosition.y + 1.4f,_player.transform.localPosition.z);
			if (!_player.name.Equals ("Player9(Clone)")) {
				_player.transform.localScale = new Vector3 (3.43f, 3.43f, 3.43f);
			} else {
				_player.transform.localScale = new Vector3 (2.5f, 2.5f, 2.5f);
			}
		}

		bool withReward = BxAds.GetInstance().IsRewardedAdAvailableToShow();
		bool getRewardRun = !Configuration.Instance.getShowRewardDoubleCoins();
		// The double-coins offer is dropped if no rewarded ad is ready, no coins were picked up
		// this run, the run count has not passed the configured threshold, or the show flag is
		// off.
		if (!withReward || (Game.Instance.getCoinsCount() == 0) || (Configuration.Instance.getGameRun() <= Configuration.Instance.getCantRunRewardDoubleCoins()) || getRewardRun) {
			relocatePanel();
		}


		btn_facebook.SetActive(false);
		Buttons.SetActive (false);
		_waitingAds = true;
		// Buttons stay hidden until ShowButtons runs; the lose ad is requested after a one-second
		// delay.
		Invoke("ShowAds",1);
	}

	void ShowAds()
	{
		BxAds.GetInstance().OnLose();
	}

	public void ShowButtons(){
		Buttons.SetActive(true);
		_waitingAds = false;
	}

	void OnDestroy(){
		Configuration.Instance.NoShareInGameOver = false;
	}

	// Update is called once per frame
	void Update () {
		if (!_waitingFacebookLogin && !_waitingAds){
			leerTouch();
		}
	}

	//Set scene game over texts
	public void SetTexts(){

		if (!Configuration.Instance.TestVersion) {
			text_scoreLabel.text = BxAds.GetInstance().GetLanguageValue("score_text");
			text_share.text = BxAds.GetInstance().GetLanguageValue("share_title");
		}

		// Values above zero go through GetPointLanguage because the "#,#" format turns zero into
		// an empty string; zero and negatives use plain ToString.
		if (MyStore.Instance.FindProduct("keys").stock > 0){
			text_ruby.text = GetPointLanguage((int)MyStore.Instance.FindProduct("keys").stock);	
		}else{
			text_ruby.text = MyStore.Instance.FindProduct("keys").stock.ToString();	
		}
		
		if (MyStore.Instance.FindCoin().stock > 0){
			text_coins.text = GetPointLanguage((int)MyStore.Instance.FindCoin().stock);	
		}else{
			text_coins.text = MyStore.Instance.FindCoin().stock.ToString();	
		}
		
		if (Game.Instance.getScore() > 0){
			text_score.text = GetPointLanguage (Game.Instance.getScore ());	
		}else{
			text_score.text = Game.Instance.getScore().ToString();	
		}
		
		if (Game.Instance.getCoinsCount() > 0){
			text_coinsRace.text = GetPointLanguage (Game.Instance.getCoinsCount());	
		}else{
			text_coinsRace.text = Game.Instance.getCoinsCount().ToString();	
		}
	}

	/// <summary>
	/// "#,#" inserts the culture's group separator, and a comma is then swapped for a dot for es,
	/// ru and pt. With a comma separator, 1234567 gives "1.234.567" in es and "1,234,567" in en or
	/// any other language.
	/// </summary>
	private string GetPointLanguage(int value){
		string retorno = value.ToString ();
		if (BxAds.GetInstance ().GetApplicationLanguaje () == "es") {
			retorno = value.ToString ("#,#").Replace (",", ".");
		} else if (BxAds.GetInstance ().GetApplicationLanguaje () == "en") {
			retorno = value.ToString ("#,#");
		} else if (BxAds.GetInstance ().GetApplicationLanguaje () == "ru") {
			retorno = value.ToString ("#,#").Replace (",", ".");
		}else if (BxAds.GetInstance ().GetApplicationLanguaje () == "pt") {
			retorno = value.ToString ("#,#").Replace (",", ".");	
		} else {
			retorno = value.ToString ("#,#");
		}
		return retorno;
	}
	
	//Verify the touch of button
	private void leerTouch(){
		//For use back button of device
		if (Input.GetKeyDown(KeyCode.Escape)){
			Game.Instance.LoadSceneIngame();
		}

		foreach (Touch touch in Input.touches) {
			Vector3 position = Vector3.zero;
			position.x = touch.position.x;
			position.y = touch.position.y;
			// Ended is checked before Began for each touch, so a touch that ends compares against
			// the object saved when it began.
			if(touch.phase == TouchPhase.Ended) {
				OnPointerEnded(position);
			}
			if(touch.phase == TouchPhase.Began) {
				OnPointerBegan(position);
			}
		}
	}

	private void OnPointerBegan(Vector3 position)
	{
		// Reset first, so a touch that hits nothing cannot fire a button saved from an earlier
		// touch.
		_buttonBeganPressed = null;
		RaycastHit rayCastHit = new RaycastHit();
		// Only colliders in _layer within 20 units of the GUI camera count.
		if (Physics.Raycast(_camera.ScreenPointToRay(position), out rayCastHit, 20f, _layer)){
			_buttonBeganPressed = rayCastHit.transform.gameObject;
		}
	}

	private void OnPointerEnded(Vector3 position)
	{
		RaycastHit rayCastHit = new RaycastHit();
		if (Physics.Raycast(_camera.ScreenPointToRay(position), out rayCastHit, 20f, _layer)){
			GameObject hitObject = rayCastHit.transform.gameObject;
			
			if (hitObject == _buttonBeganPressed){
				if (hitObject == btn_restart){			
					Restart();
				}
				if (hitObject == btn_mainmenu){			
					MainMenu();
				}
				if (hitObject == btn_doublecoins){			
					DoubleCoins();
				}
				// The more-coins button does nothing in the test version.
				if (!Configuration.Instance.TestVersion && hitObject == btn_morecoins){			
					MoreCoins();
				}
			}
		}
	}
	
	//If the player wants to play again
	private void Restart(){
		Game.Instance.setRestart();
	}

	//If the player wants to get back to the menu
	private void MainMenu(){
		ePlayerLikeState playerLikeState = Configuration.Instance.getPlayerLikeGame();
		bool showRate = false; 
		
		// Both counts come from remote properties with defaults. With the default ShowRateCount of
		// 1, the check passes while the shown count is 0 or 1, so the rate screen can appear
		// twice.
		if (playerLikeState == ePlayerLikeState.none && Configuration.Instance.getGameRun() >=BxAds.GetInstance().GetIntProperty("showRateRuns", 6) && Configuration.Instance.GuiRateShowedTimes <= BxAds.GetInstance().GetIntProperty("ShowRateCount", 1)){
			showRate = true;
		}
		
		if (showRate){
			Game.Instance.changeGui("GuiRate");
			// Records this screen as the one the rate screen came from.
			Configuration.Instance.LastGui = eScene.gameover;
			Configuration.Instance.GuiRateShowedTimes ++;
		}else{
			Game.Instance.LoadSceneIngame();
		}
	}

	//If the player wants to get double coin
	public void DoubleCoins(){
		Game.Instance.ShowRewardedAd("setGameOver");
		Configuration.Instance.resetShowRewardDouleCoins();
		// The button is destroyed so the reward can be asked for only once on this screen.
		Destroy(btn_doublecoins);
	}

	private bool isIapAvailable(){
		// The non-short-circuit & always calls both sides; the remote flag defaults to 1, which
		// means enabled.
		return MyStore.Instance.IAPDetailsLoadedSuccessfully() & (BxAds.GetInstance().GetIntProperty("iapguiavailable", 1) == 1);
	}

	//If the player wants to get more coin
	private void MoreCoins(){
		if (isIapAvailable()){
			// The flag is set before the scene loads so the store opens on its coins tab.
			Configuration.Instance.OpenStoreCoinsTab = true;
			Game.Instance.LoadSceneIngame();
		}
	}

	//Callback for Show character In Facebook
	private void sharedCallBack(bool shared){
		GuiFacebookSharedSuccess _guiFacebookSharedSuccess = (Game.Instance.addGui("GuiFacebookSharedSuccess")).GetComponent<GuiFacebookSharedSuccess>();
		_guiFacebookSharedSuccess.Failed = !shared; 
		// Touch comes back one second after the result screen is added.
		Invoke("activateTouch",1);
	}

	//Return the touch 
	private void activateTouch(){
		_waitingFacebookLogin = false;
	}

	//Se verifica si se puede desbloquear el personaje por Facebook
	private bool unlockFacebookCharacter(){
		// The character counts as not owned when its stock is 0; the method returns true only when
		// it grants it.
		ProductCharacter _productCharacter = MyStore.Instance.FindProductCharacter(eCharacterType.character5);
		if (_productCharacter.stock == 0){
			MyStore.Instance.GiveFacebookCharacter(); 
			return true;
		}
		return false;
	}

	private void SetLayerRecursively(GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		
		// Depth-first over direct children, so every descendant gets the layer.
		foreach (Transform child in obj.transform) {
			SetLayerRecursively(child.gameObject,newLayer);
		}
	}

	private void SetFontToTexts(){
		if (BxAds.GetInstance ().GetApplicationLanguaje () == "ru") {
			text_coins.font = Game.Instance.getPrefabsList().RussianFont;
			text_ruby.font = Game.Instance.getPrefabsList().RussianFont;
			text_score.font = Game.Instance.getPrefabsList().RussianFont;
			text_coinsRace.font = Game.Instance.getPrefabsList().RussianFont;
			text_scoreLabel.font = Game.Instance.getPrefabsList().RussianFont;
			text_share.font = Game.Instance.getPrefabsList().RussianFont;
			
			// The renderer material is swapped along with the font so the glyphs draw from the new
			// font's texture.
			text_coins.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			text_ruby.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			text_score.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			text_coinsRace.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			text_scoreLabel.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			text_share.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
		} else {
			text_coins.font = Game.Instance.getPrefabsList().NormalFont;
			text_ruby.font = Game.Instance.getPrefabsList().NormalFont;
			text_score.font = Game.Instance.getPrefabsList().NormalFont;
			text_coinsRace.font = Game.Instance.getPrefabsList().NormalFont;
			text_scoreLabel.font = Game.Instance.getPrefabsList().NormalFont;
			text_share.font = Game.Instance.getPrefabsList().NormalFont;
			
			text_coins.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			text_ruby.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			text_score.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			text_coinsRace.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			text_scoreLabel.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			text_share.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
		}
	}

	private void relocatePanel(){
		Vector3 _newPosition = panelGameOver.transform.position;
		// Fixed world-space heights take up the space left by the destroyed double-coins button;
		// the character must already exist, as Start makes it before calling this.
		_newPosition.y = -1.699563f;
		panelGameOver.transform.position = _newPosition;

		_newPosition = _player.transform.position;
		_newPosition.y = -0.02092421f;
		_player.transform.position = _newPosition;
		Destroy(btn_doublecoins);
	}
}
