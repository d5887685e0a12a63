/*
 * Shows a popup that offers free coins for watching a rewarded ad. It places itself in front of
 * the camera named "Gui Camera" and fills its text with the configured coin amount. Each frame it
 * reads taps, and a button fires only if the touch begins and ends on the same object. Closing or
 * taking the offer destroys the popup.
 */
using UnityEngine;

public class GuiGetFreeCoins : MonoBehaviour {

	[SerializeField]
	private LayerMask _layer;

	[SerializeField]
	private GameObject btn_close;
	
	[SerializeField]
	private GameObject btn_getfreecoins;

	[SerializeField]
	private TextMesh textgetfreecoins;

	private Camera _camera;
	private GameObject _buttonBeganPressed;

	// Use this for initialization
	void Start () {
		foreach (Camera item in Camera.allCameras) {
			if (item.name == "Gui Camera") {
				_camera = item;
			}
		}

		this.transform.position = new Vector3(_camera.transform.position.x,_camera.transform.position.y,_camera.transform.position.z+10);

		// The amount is the remote "freecoins" property, defaulting to Common.cFreeCoinsVideo
		// rounded down. It is grouped by language and inserted into the "getfreecoins" text
		// template.
		textgetfreecoins.text = string.Format(BxAds.GetInstance().GetLanguageValue("getfreecoins"),GetPointLanguage(BxAds.GetInstance().GetIntProperty("freecoins", Mathf.FloorToInt(Common.cFreeCoinsVideo))));
	}
	
	// Update is called once per frame
	void Update () {
		leerTouch();
	}

	private void leerTouch(){
		//For use back button of device
		if (Input.GetKeyDown(KeyCode.Escape)){
			Close();
		}

		foreach (Touch touch in Input.touches) {
			Vector3 position = Vector3.zero;
			position.x = touch.position.x;
			position.y = touch.position.y;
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
		// Cleared first, so a touch that misses every collider cannot trigger an earlier target.
		_buttonBeganPressed = null;
		RaycastHit rayCastHit = new RaycastHit();
		if (Physics.Raycast(_camera.ScreenPointToRay(position), out rayCastHit, 20f, _layer)){
			_buttonBeganPressed = rayCastHit.transform.gameObject;
		}
	}
	
	private void OnPointerEnded(Vector3 position)
	{
		RaycastHit rayCastHit = new RaycastHit();
		if (Physics.Raycast(_camera.ScreenPointToRay(position), out rayCastHit, 20f, _layer)){
			GameObject hitObject = rayCastHit.transform.gameObject;
			
			// A tap counts only when the object hit at release is the one hit when the same touch
			// began.
			if (hitObject == _buttonBeganPressed){
				if (hitObject == btn_close){			
					Close();
				}
				if (hitObject == btn_getfreecoins){			
					FreeCoins();
				}
			}
		}
	}

	//If the player wants close gui
	private void Close(){
		Destroy(this.gameObject);
	}

	//If the player wants to get get free coins
	private void FreeCoins(){
		// The ad is requested with the "GuiFreeCoins" key before the popup removes itself.
		Game.Instance.ShowRewardedAd("GuiFreeCoins");
		Destroy(this.gameObject);
	}

	//Change point for language
	private string GetPointLanguage(int value){
		// Same grouping as on the game-over screen: with a comma separator, 25000 becomes "25.000"
		// for es, ru and pt and "25,000" otherwise.
		string retorno = value.ToString ();
		if (BxAds.GetInstance ().GetApplicationLanguaje () == "es") {
			retorno = value.ToString ("#,#").Replace (",", ".");
		} else if (BxAds.GetInstance ().GetApplicationLanguaje () == "en") {
			retorno = value.ToString ("#,#");
		} else if (BxAds.GetInstance ().GetApplicationLanguaje () == "ru") {
			retorno = value.ToString ("#,#").Replace (",", ".");
		}else if (BxAds.GetInstance ().GetApplicationLanguaje () == "pt") {
			retorno = value.ToString ("#,#").Replace(",",".");	
		} else {
			retorno = value.ToString ("#,#");
		}
		return retorno;
	}
}
