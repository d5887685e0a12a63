/*
 * Shows the character-unlocked screen. It places itself 10 units in front of the "Gui Camera",
 * spawns the configured character as a child playing its Reward animation, and fills three
 * localized texts. Each frame it reads input: a touch that begins and ends on btn_play switches to
 * the character selection GUI, and Escape closes the screen and returns to the main menu.
 */
using System;
using UnityEngine;

public class GuiUnlockCharacter : MonoBehaviour 
{
	[SerializeField] private LayerMask _layer;
	[SerializeField] private GameObject btn_play;
	[SerializeField] private TextMesh _text1;
	[SerializeField] private TextMesh _text2;
	[SerializeField] private TextMesh _textBtn;
	private Camera _camera;
	private GameObject _player;
	/// <summary>
	/// Object under the touch when it began; a release counts as a press only on this same object.
	/// </summary>
	private GameObject _buttonBeganPressed;
	// Use this for initialization
	void Start () {
		SetFontToTexts();
		foreach (Camera cam in Camera.allCameras)
		{
			if (cam.name == "Gui Camera")
			{
				_camera = cam;
			}
		}
		
		//posiciona el Gui
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10f);
		
		// The model stands 1.25 units below the screen root and 5 units nearer the camera. It is
		// turned 186 degrees about y so it faces the camera, and tilted 8 degrees.
		_player = (GameObject)Instantiate(Game.Instance.getPrefabsList().getPlayer(Configuration.Instance.getCharacterType()), transform.position - Vector3.up*1.25f - Vector3.forward*5f, Quaternion.Euler(8f, 186f, 0f));
	
		_player.transform.parent = transform;
		// Unity names instances "<prefab>(Clone)". Only the Player9 instance gets the smaller 2.5
		// scale; all others get 3.43.
		if(!_player.name.Equals("Player9(Clone)"))
		{
			_player.transform.localScale = new Vector3(3.43f, 3.43f, 3.43f);
		}else
		{
			_player.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
		}
		// Layer 8 is set on the whole model hierarchy, not only its root.
		SetLayerRecursively(_player, 8);
		_player.GetComponent<PlayerController>().setAnimate(eCharacterState.Reward);
		
		SetTexts();
	}
	
	private void SetTexts()
	{
		_text1.text = BxAds.GetInstance().GetLanguageValue("youunlock1_text");
		_text2.text = BxAds.GetInstance().GetLanguageValue("youunlock2_text");
		_textBtn.text = BxAds.GetInstance().GetLanguageValue("taptocontinue_text");
	}
	
	void Update()
	{
		leerTouch();
	}
	
	private void leerTouch()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Touches are still read in this frame after Destroy, because destruction happens at
			// the end of the frame.
			Destroy(gameObject);
			Game.Instance.setMainMenu();
		}
		
		foreach (Touch touch in Input.touches)
		{
			Vector3 pos = Vector3.zero;
			pos.x = touch.position.x;
			pos.y = touch.position.y;
			
			if (touch.phase == TouchPhase.Ended)
			{
				OnPointerEnded(pos);
			}
			
			if (touch.phase == TouchPhase.Began)
			{
				OnPointerBegan(pos);
			}
		}
	}
	
	void OnPointerBegan(Vector3 position)
	{
		// Cleared first, so a touch that starts on nothing cannot reuse an older hit.
		_buttonBeganPressed = null;
		RaycastHit hit = new RaycastHit();
		
		// Rays reach 20 units and only hit colliders on _layer.
		if (Physics.Raycast(_camera.ScreenPointToRay(position), out hit, 20, _layer))
		{
			_buttonBeganPressed = hit.transform.gameObject;
		}
	}

	void OnPointerEnded(Vector3 position)
	{
		RaycastHit hit = new RaycastHit();
		
		if (Physics.Raycast(_camera.ScreenPointToRay(position), out hit, 20, _layer))
		{
			GameObject _buttonPressed = hit.transform.gameObject;
			// Dragging from one object to another does nothing. With several fingers, the touch
			// that began last decides which object counts.
			if (_buttonPressed == _buttonBeganPressed)
			{
				if(_buttonPressed == btn_play)
				{
					Play();
				}
			}
		}
	}
	
	void SetLayerRecursively(GameObject obj, int newLayer) 
	{
	    obj.layer = newLayer;
	    
	    foreach (Transform child in obj.transform) {
	        // Recurses depth-first through every descendant.
	        SetLayerRecursively(child.gameObject, newLayer);
	    }
	}
	
	void Play()
	{
	    Game.Instance.changeGui("GuiCharacterSelection");

	}

	private void SetFontToTexts()
	{
		if(BxAds.GetInstance().GetApplicationLanguaje()=="ru"){
			_text1.font = Game.Instance.getPrefabsList().RussianFont;
			_text2.font = Game.Instance.getPrefabsList().RussianFont;
			_textBtn.font = Game.Instance.getPrefabsList().RussianFont;
			_text1.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_text2.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_textBtn.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
		}else{
			_text1.font = Game.Instance.getPrefabsList().NormalFont;
			_text2.font = Game.Instance.getPrefabsList().NormalFont;
			_textBtn.font = Game.Instance.getPrefabsList().NormalFont;
			_text1.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_text2.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_textBtn.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
		}
	}
}
