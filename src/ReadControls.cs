/*
 * Turns touch input into one-shot flags on cControls. A swipe longer than MinTouchDesplazamiento
 * pixels sets right, left, up or down by its dominant axis, and two taps within
 * MaxTouchDoubleTapTimer seconds set doubleTap. All touches share one start point and one set of
 * flags, so the swipe state belongs to whichever touch began last. leerKeys and leerEjes set the
 * same flags from keys and input axes.
 */
using UnityEngine;

public class ReadControls: MonoBehaviour 
{
	private Camera _camera;
	
	private float _firstX;
	private float _firstY;
	
	[SerializeField] private int MinTouchDesplazamiento = 50;
	
	[SerializeField] private float MaxTouchDoubleTapTimer = 0.5f;
	private float _doubleTapTimer;
	private bool _doubleTapAvailable;
	private bool _firstTouched;
	
	// Use this for initialization
	void Start () 
	{
		foreach (Camera cam in Camera.allCameras)
		{
			if (cam.name == "Gui Camera")
			{
				_camera = cam;
			}
		}
		_firstTouched = false;
		_doubleTapTimer = 0f;
		_doubleTapAvailable = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		leerTouch();
	}

	private void leerTouch()
	{
		// Counts the double-tap window down to 0; 0 means no first tap is waiting.
		if(_doubleTapTimer > 0)
		{
			_doubleTapTimer = Mathf.Max(0, _doubleTapTimer - Time.deltaTime);
		}else
		{
			_doubleTapTimer = 0;
		}
		
		foreach (Touch touch in Input.touches)
		{
			Vector3 pos = Vector3.zero;
			pos.x = touch.position.x;
			pos.y = touch.position.y;

			if (touch.phase == TouchPhase.Began)
			{
				OnPointerBegan(pos);
			}
			
			if (touch.phase == TouchPhase.Ended)
			{
				OnPointerEnded(pos);
			}
			
			// Runs for every touch on every frame, so a swipe fires as soon as it passes the
			// distance, before the finger lifts.
			OnPointerDown(pos);
		}
	}

	void OnPointerBegan(Vector3 position)
	{
		_firstX = position.x;
		_firstY = position.y;
		_firstTouched = true;
	}
	
	void OnPointerEnded(Vector3 position)
	{
		// The release point is checked for a swipe first. If a swipe fires, _doubleTapAvailable
		// becomes false and this release is not counted as a tap.
		OnPointerDown(position); 
		// A first tap opens the window and a second tap inside it sets doubleTap. A tap at 0 s
		// sets 0.5; a tap at 0.3 s finds 0.2 left and fires.
		if(_doubleTapTimer == 0 && _doubleTapAvailable)
		{
			_doubleTapTimer = MaxTouchDoubleTapTimer;
		}else if(_doubleTapAvailable)
		{
			_doubleTapTimer = 0;
			cControls.doubleTap = true;
		}
		_doubleTapAvailable = true;
		_firstTouched = false;
	}
	
	void OnPointerDown(Vector3 position)
	{
		// Distance is in screen pixels. From (100,100) to (160,120) it is about 63, over 50, and
		// |dx| 60 beats |dy| 20, so the rise in x gives right. Clearing _firstTouched allows one
		// swipe per touch.
		if(_firstTouched && Vector3.Distance(new Vector3(_firstX, _firstY, 0), position) > MinTouchDesplazamiento)
		{
			_firstTouched = false;
			_doubleTapAvailable = false;
			if (Mathf.Abs(_firstX - position.x) > Mathf.Abs(_firstY - position.y))
			{
				if(_firstX < position.x)
				{
					cControls.right = true;
				}
				else
				{
					cControls.left = true;
				}   
			}
			else
			{
				if (_firstY < position.y)
				{
					cControls.up = true;
				}
				else
				{
					cControls.down = true;
				}   
			}
		}
	}
	
	private void leerKeys()
	{
		//flecha derecha
		if (Input.GetKeyDown (KeyCode.RightArrow)) 
		{
			// Right wins over left, and up over down, when both keys are pressed in the same
			// frame.
			cControls.right = true;
		//flecha izquierda
		}else if (Input.GetKeyDown (KeyCode.LeftArrow)) 
		{
			cControls.left = true;
		}
		
		if (Input.GetKeyDown (KeyCode.UpArrow)) 
		{
			cControls.up = true;
		}else if (Input.GetKeyDown (KeyCode.DownArrow)) 
		{
			cControls.down = true;
		}
		
		if(Input.GetKeyDown (KeyCode.Space))
		{
			cControls.doubleTap = true;
		}
	}
	
	private void leerEjes()
	{
		//flecha derecha
		if (Input.GetAxis("Horizontal") > 0)
		{
			cControls.right = true;
		}
		//flecha izquierda
		else if (Input.GetAxis("Horizontal") < 0) 
		{
			cControls.left = true;
		}
		
		if (Input.GetAxis("Vertical") > 0)
		{
			cControls.up = true;
		}
		else if (Input.GetAxis("Vertical") < 0)
		{
			cControls.down = true;
		}
	}
}
