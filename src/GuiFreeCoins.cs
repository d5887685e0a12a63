using UnityEngine;

/// <summary>
/// Reward screen: gives RewardCoinsQuantity coins when it starts, shows the amount and closes on
/// its close button.
/// </summary>
public class GuiFreeCoins : MonoBehaviour {

	[SerializeField]
	private LayerMask _layer;

	[SerializeField]
	private GameObject btn_close;

	[SerializeField]
	private TextMesh text_coins;

	private Camera _camera;
	private GameObject _buttonBeganPressed;

	// Set by the opener right after addGui, before Start runs.
	public int RewardCoinsQuantity { get; set; }

	// Use this for initialization
	void Start () {
		foreach (Camera item in Camera.allCameras) {
			if (item.name == "Gui Camera") {
				_camera = item;
			}
		}

		// Placed 10 units in front of the GUI camera, within the 20-unit raycast range.
		this.transform.position = new Vector3(_camera.transform.position.x,_camera.transform.position.y,_camera.transform.position.z+10);

		MyStore.Instance.Give(MyStore.Instance.FindCoin(), RewardCoinsQuantity);
		MyStore.Instance.Save();
		text_coins.text = Configuration.Instance.GetPointLanguage(RewardCoinsQuantity);

		// An open store shows the new coin count at once.
		GuiStore store = FindObjectOfType<GuiStore>();
		if (store != null)
			store.UpdateCoins();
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

			// A button fires only when the touch starts and ends on the same object.
			if (hitObject == _buttonBeganPressed && hitObject == btn_close){
				Close();
			}
		}
	}

	private void Close(){
		Destroy(this.gameObject);
	}
}
