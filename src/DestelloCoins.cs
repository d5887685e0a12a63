/*
 * Plays a one-second scale pulse on a child render: Init hides it at zero scale, Reset starts the
 * timer, and Update scales it uniformly by the curve value until the timer passes 1.
 */
using UnityEngine;

public class DestelloCoins : MonoBehaviour {

	[SerializeField]
	AnimationCurve _curva;

	[SerializeField]
	Transform _render;

	bool _active;
	float _value;	
	float _timer = 0;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// The check runs before the timer advances, so the last frame can evaluate the curve
		// slightly past 1.
		if(_timer > 1)
		{
			_active = false;
		}


		if(_active)
		{
			_timer += Time.deltaTime;
			_value = _curva.Evaluate(_timer);
			_render.transform.localScale =  new Vector3(1, 1, 1)*_value;
		}
	}


	void destroy()
	{
		Destroy(gameObject);
	}


	public void Reset()
	{
		_active = true;
		_timer = 0;
	}

	public void Init()
	{
		_render.transform.localScale =  new Vector3(0, 0, 0);
	}
}
