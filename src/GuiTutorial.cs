/*
 * Drives the tutorial overlay. It sits 10 units in front of the camera named "Gui Camera", and
 * each tutorial state plays its animation clip and fills the three text meshes with localized
 * strings from BxAds. The state is advanced from outside through NextState, while the State setter
 * only stores the value. Reaching finish records the tutorial as done, removes the overlay and
 * switches the game to play.
 */
using UnityEngine;

public class GuiTutorial: MonoBehaviour 
{
	[SerializeField] private GameObject	_flecha;
	[SerializeField] private TextMesh _textUp;
	[SerializeField] private TextMesh _textDown;
	[SerializeField] private TextMesh _TextMid;
	[SerializeField] private AnimationClip _jump;
	[SerializeField] private AnimationClip _crouch;
	[SerializeField] private AnimationClip _turnleft;
	[SerializeField] private AnimationClip _turnright;
	[SerializeField] private AnimationClip _dobletap;
	private eTutorialState _state;
	private Camera _camera;
	
	public eTutorialState State {get { return _state; } set{ _state = value;}}

	// Use this for initialization
	void Start () {
		SetFontToTexts();
		foreach (Camera cam in Camera.allCameras)
		{
			// If several cameras carry this name, the last match in Camera.allCameras is kept.
			if (cam.name == "Gui Camera")
			{
				_camera = cam;
			}
		}
		
		//posiciona el Gui
		transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z + 10f);

	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Public way to advance the tutorial; unlike the State setter, it also updates the animation
	/// and the texts.
	/// </summary>
	public void NextState(eTutorialState pState)
	{
		PlayAnimation(pState);
	}
	
	private void PlayAnimation(eTutorialState pState)
	{
		// Stored before the switch, so State reports the new value even for finish.
		_state = pState;
		// The four direction states share one pattern: a single line in the middle text, with the
		// upper and lower texts cleared.
		switch(pState)
		{
			//jump
			case eTutorialState.jump:
				animation.Play(_jump.name);
				_TextMid.text = BxAds.GetInstance().GetLanguageValue("tutorialup_text");
				_textUp.text = string.Empty;
				_textDown.text = string.Empty;
				break;
			//crouch
			case eTutorialState.crouch:
				animation.Play(_crouch.name);
				_TextMid.text = BxAds.GetInstance().GetLanguageValue("tutorialdown_text");
				_textUp.text = string.Empty;
				_textDown.text = string.Empty;
				break;
			//left
			case eTutorialState.turnleft:
				animation.Play(_turnleft.name);
				_TextMid.text = BxAds.GetInstance().GetLanguageValue("tutorialleft_text");
				_textUp.text = string.Empty;
				_textDown.text = string.Empty;
				break;
			//right
			case eTutorialState.turnright:
				animation.Play(_turnright.name);
				_TextMid.text = BxAds.GetInstance().GetLanguageValue("tutorialright_text");
				_textUp.text = string.Empty;
				_textDown.text = string.Empty;
				break;
			//doble tap
			case eTutorialState.dobletap:
				// The double-tap step hides the arrow and splits its message over the upper and
				// lower texts.
				animation.Play(_dobletap.name);
				_flecha.SetActive(false);
				_TextMid.text = string.Empty;
				_textUp.text = BxAds.GetInstance().GetLanguageValue("tutorialtap1_text");
				_textDown.text = BxAds.GetInstance().GetLanguageValue("tutorialtap2_text");
				break;
			case eTutorialState.ready:
				// ready reuses the double-tap clip and shows a single closing message.
				animation.Play(_dobletap.name);
				_flecha.SetActive(false);
				_TextMid.text = BxAds.GetInstance().GetLanguageValue("tutorialfinish_text");
				_textUp.text = string.Empty;
				_textDown.text = string.Empty;
				break;
			case eTutorialState.finish:
				//finish
				//activo tutorialFinish
				Configuration.Instance.setTutorialFinished();
				// Destroy takes effect at the end of the frame, so the game state change below
				// still runs.
				Destroy(gameObject);
				Game.Instance.GameState = eGameState.play;
				break;
		}
	}

	private void SetFontToTexts()
	{
		// Russian uses its own font and every other language uses the normal one. Both the font
		// and the renderer material are set, because a TextMesh draws its glyphs with its
		// renderer's material.
		if(BxAds.GetInstance().GetApplicationLanguaje()=="ru"){
			_textUp.font = Game.Instance.getPrefabsList().RussianFont;
			_textDown.font = Game.Instance.getPrefabsList().RussianFont;
			_TextMid.font = Game.Instance.getPrefabsList().RussianFont;
			_textUp.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_textDown.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_TextMid.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
		}else{
			_textUp.font = Game.Instance.getPrefabsList().NormalFont;
			_textDown.font = Game.Instance.getPrefabsList().NormalFont;
			_TextMid.font = Game.Instance.getPrefabsList().NormalFont;
			_textUp.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_textDown.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_TextMid.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
		}
	}
}
