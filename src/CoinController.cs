/*
 * Drives one collectable coin: while active and inside a window around the player, it can enter a
 * magnet mode that moves it toward the player each frame, easing its height toward a surface just
 * above it or one up to 2.5 units higher. Magnet mode starts when the game reports a magnet, or
 * when the player's shoe timer is running and the coin is close and in line. Touching the player
 * reports the pickup to the game and hands the coin back to the pool, as does falling more than 10
 * units behind.
 */
using UnityEngine;

public class CoinController : MonoBehaviour {

	[SerializeField]
	LayerMask _layerObstacles;

	[SerializeField]
	Transform _destello;

	bool _magnet;
	float _velocity;


	Transform _player;
	Game _game;
	PlayerController _playerController;

	[SerializeField]
	bool _active;
	public bool Active
	{
		get{return _active;}
		// Clearing magnet mode on deactivation means the coin starts unattracted the next time it
		// is activated.
		set{_active = value; if(!_active){ _magnet = false; }}
	}


	// Use this for initialization
	void Start () {
		_game = Game.Instance;

		_player = _game.getPlayer().transform;
		if (_player != null)
		{
			_playerController = _game.getPlayerController();
		}

		_velocity = 20 * _game.getRunSpeedFactor();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(_active)
		{
			if(_player == null)
			{
				_player = _game.getPlayer().transform;
				if (_player != null)
				{
					_playerController = _game.getPlayerController();
				}
				return;
			}

			float deltaZ = transform.position.z - _player.position.z;
			float deltaY = Mathf.Abs(transform.position.y - _player.position.y);
			// The window runs from 4 units behind the player to 10 ahead in z, within 4 units of
			// height.
			if(deltaZ < 10f && deltaZ > -4f && deltaY < 4f)
			{
				if(_magnet)
				{
					float rayDist = 1;
					RaycastHit hitGround;
					Vector3 objetivo = _player.transform.position;
					// Once the player's z passes the coin's z minus 1, the target keeps the coin's
					// own z, so the coin moves only in x and y.
					if(_player.transform.position.z+1 > transform.position.z)
						objetivo.z = transform.position.z;

					// The first ray covers the unit just above the coin, and the second looks up
					// to 2.5 units and holds the coin 2.5 below whatever it hits; both ease y by 5
					// × deltaTime per frame.
					if(Physics.Raycast( new Ray(transform.position + Vector3.up, Vector3.down), out hitGround, rayDist, _layerObstacles))
					{
						objetivo.y = Mathf.Lerp (transform.position.y, hitGround.point.y, 5f * Time.deltaTime);
					}
					else
					{
						rayDist = 2.5f;
						if(Physics.Raycast( new Ray(transform.position, Vector3.up), out hitGround, rayDist, _layerObstacles))
						{
							objetivo.y = Mathf.Lerp (transform.position.y, hitGround.point.y - rayDist, 5f * Time.deltaTime);
						}
					}

					float velocity = 2f;
					if(_playerController.CharacterState == eCharacterState.JetPackJumping)
					{
						velocity *= 2;
					}
						
					// Step length is 20 × run-speed factor × 2 (× 4 while jet-pack jumping) ×
					// deltaTime.
					transform.position = Vector3.MoveTowards(transform.position, objetivo, _velocity * velocity * Time.deltaTime);
				}
				else if(_game.getMagnet())
				{					
					_magnet = true;
				}
				else if(_playerController.ShoesTimer > 0)
				{
					// The shoe pull needs the coin within 3 units ahead, 5 units of height and 1
					// unit in x.
					if(deltaZ < 3f && deltaY < 5f)
					{
						if(Mathf.Abs(_player.position.x - transform.position.x) < 1f)
						{
							_magnet = true;
						}
					}
				}
			}
			else
			{
				if(deltaZ < -10f)
				{
					// A coin more than 10 units behind the player is handed back to the pool.
					deActivate();
				}
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
		{
			Collide();
		}
	}

	public void Collide()
	{
		_game.setCollectableCollided(ePowerUpType.coin, transform.position, gameObject);

		deActivate();
	}
	private void deActivate()
	{
		_game.getCoinPool().deActivateCoin(gameObject);
	}

}
