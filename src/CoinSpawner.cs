/*
 * Lays out a line of coins from its own position, one spawn step per frame until MaxCoins + 1
 * steps are done. setSpawnCoins resets the run: it drops the start point onto the surface below,
 * may reparent the spawner to what it hit, and snaps x to one of three positions. Each step moves
 * the point forward by a fixed distance, along a jump arc and sideways if configured, then places
 * one coin, or three side by side when AllLanes is set, all taken from the game's coin pool and
 * parented to this object.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour {

	private enum eDirection{forward, left, right};

	[SerializeField]	private bool Jump;
	[SerializeField]	private bool AllLanes;
	float _avanceDelta = 0.1f;

	[SerializeField]	public	int MaxCoins;
	[SerializeField]	private eDirection _direccion;

	GameObject _coins;
	float _forwardSpeed;
	bool _spawnCoins;
	float _verticalSpeedJump;

	Vector3 _coinsPosition;
	int _coinsCount;
	Vector3 _rotation;


	public float AvanceDelta
	{
		get{return _avanceDelta;}
	}

	// Use this for initialization
	void Start () {
		_coins = gameObject;
		_rotation = Vector3.zero;

		setSpawnCoins();
	}
	
	// Update is called once per frame
	void Update () {
		if(_spawnCoins)
		{
			spawnCoins();
		}
	}

	void spawnCoins()
	{
		if(_coinsCount > 0 && Jump)
		{
			// The arc starts at sqrt(2 × jumpHeight × 36) and loses 36 × 0.1 per coin, so it peaks
			// at roughly the jump height; for a jump height of 2 it starts at 12 and drops 3.6 per
			// step.
			_verticalSpeedJump -= 36f * _avanceDelta;
			_coinsPosition += new Vector3(0, _verticalSpeedJump * _avanceDelta, _forwardSpeed * _avanceDelta);
		}
		else
		{
			_coinsPosition += new Vector3(0, 0, _forwardSpeed * _avanceDelta);
		}

		if(_coinsCount > 0)
		{
			if(_direccion == eDirection.left)
				_coinsPosition.x -= 3.1666667f / MaxCoins;
			else if(_direccion == eDirection.right)
				_coinsPosition.x += 3.1666667f / MaxCoins;
		}

		
		GameObject coin;
		if(AllLanes)
		{
			coin = Game.Instance.getCoinPool().getCoin();
			coin.transform.position = _coinsPosition;
			coin.transform.eulerAngles = _rotation;
			coin.transform.parent = _coins.transform;

			coin = Game.Instance.getCoinPool().getCoin();
			coin.transform.position = _coinsPosition + Vector3.left * 3.1666667f;
			coin.transform.eulerAngles = _rotation;
			coin.transform.parent = _coins.transform;

			coin = Game.Instance.getCoinPool().getCoin();
			coin.transform.position = _coinsPosition + Vector3.right * 3.1666667f;
			coin.transform.eulerAngles = _rotation;
			coin.transform.parent = _coins.transform;
		}
		else
		{
			coin = Game.Instance.getCoinPool().getCoin();
			coin.transform.position = _coinsPosition;
			coin.transform.eulerAngles = _rotation;
			coin.transform.parent = _coins.transform;
		}

		
		_coinsCount++;
		// For example, MaxCoins 5 runs steps for counts 0 through 5, which is six steps; the first
		// step already moves 2 units forward.
		if(_coinsCount > MaxCoins)
		{
			_spawnCoins = false;
		}
	}

	public void setSpawnCoins()
	{
		_spawnCoins = true;
		_coinsCount = 0;
		_verticalSpeedJump = Mathf.Sqrt(2 * Game.Instance.getJumpHeight() * 36f);
		_coinsPosition = transform.position;

		// The ray starts half a unit up and a quarter unit forward and reaches 5 units down.
		Vector3 start = transform.position + Vector3.up * 0.5f + Vector3.forward * 0.25f;
		RaycastHit hit;
		if( Physics.Raycast( new Ray( start, Vector3.down), out hit, maxDistance:5f ) )
		{
			_coinsPosition = hit.point;

			// Unless the hit is on the Collectable layer or tagged Street, the spawner becomes a
			// child of the hit object and moves with it.
			if(hit.collider.gameObject.layer != LayerMask.NameToLayer("Collectable") && hit.collider.tag != "Street")
			{
				transform.parent = hit.transform;
			}
		}	

		if(AllLanes)
		{
			// With AllLanes the center coin sits at 0 and the side coins at ±3.1666667.
			_coinsPosition.x = 0;
		}
		else if(_coinsPosition.x < -1.5833334f)
		{
			_coinsPosition.x = -3.1666667f;
		}
		else if(_coinsPosition.x > 1.5833334f)
		{
			_coinsPosition.x = 3.1666667f;
		}
		else
		{
			_coinsPosition.x = 0;
		}
		

		_forwardSpeed = 20;
	}
}
