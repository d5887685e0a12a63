using UnityEngine;

/// <summary>
/// On each player prefab: its animation state, the shoes power-up's time left and its skins.
/// </summary>
public class PlayerController : MonoBehaviour {

	// The character's skins.
	[SerializeField]
	eSkinType[] _orderSkin;

	eCharacterState _characterState;
	float _shoesTimer;

	public eCharacterState CharacterState
	{
		get { return _characterState; }
	}

	public float ShoesTimer
	{
		get { return _shoesTimer; }
		set { _shoesTimer = value; }
	}

	public eSkinType[] OrderSkin
	{
		get { return _orderSkin; }
	}

	// Update is called once per frame
	void Update () {
		// The shoes timer runs down to 0.
		_shoesTimer = Mathf.Max(0f, _shoesTimer - Time.deltaTime);
	}

	// Sets the state and plays the clip of the same name.
	public void setAnimate(eCharacterState state)
	{
		_characterState = state;
		animation.Play(state.ToString());
	}
}
