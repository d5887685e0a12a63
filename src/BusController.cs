/*
 * Moves an obstacle bus toward -z through its rigidbody and spins its wheels to match. Awake
 * either destroys the object or drops it onto the ground below and snaps its x to one of three
 * positions. Start scales the configured speed by the game's run-speed factor, with a cap. Each
 * physics step takes its speed from the shared game state: a pull toward the guard's hand after a
 * collision, the scaled speed while playing, and zero otherwise.
 */
using UnityEngine;

public class BusController : MonoBehaviour 
{
	[SerializeField] float		_velocity;
	[SerializeField] Transform [] _wheels;

	bool _active;
	bool _collided;
	Transform _guardHand;
	float _deltaTime;
	Transform _player;


	// GET - SET //
	public float Velocity 
	{
		get { return _velocity; }
		set { _velocity = value; }
	}

	public bool Collided
	{
		get { return _collided; }
		// Setting Collided also caches the guard's hand transform, which FixedUpdate reads on the
		// collided path, so assigning _collided directly would leave it null.
		set { _collided = value; _guardHand = Game.Instance.GuardController.HandTransform; }
	}

	//------------------------------------------------------------------------------------------------//
	void Awake()
	{
		if (Game.Instance.GameState != eGameState.tutorial || _velocity <= 0)
		{
			_active = false;
			Vector3 endPosition = transform.position;
			RaycastHit hit;
			
			// The ray starts one unit above the pivot and is two units long, so it finds ground up
			// to one unit below the pivot; on a miss y is left unchanged.
			if (Physics.Raycast( new Ray(endPosition + Vector3.up, Vector3.down), out hit , 2) )
			{
				endPosition.y = hit.point.y;
			}
			else {
				endPosition.y = transform.position.y;
			}

			// An x within ±1.5833334 (half the side offset) snaps to 0, and anything beyond snaps
			// to ±3.1666667.
			if (endPosition.x < -1.5833334f)
			{
				endPosition.x = -3.1666667f;
			}
			else if (endPosition.x > 1.5833334f)
			{
				endPosition.x = 3.1666667f;
			}
			else
			{
				endPosition.x = 0;
			}

			transform.position = endPosition;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	//------------------------------------------------------------------------------------------------//
	void Start()
	{
		_player = Game.Instance.getPlayer().transform;
		// For example, velocity 10, MaxRunSpeed 30 and base speed 15 give vMax 20, so a run-speed
		// factor of 3 would give 30, which is capped to 20.
		float vMax = (_velocity * (Game.Instance.MaxRunSpeed / Game.Instance.getBaseRunSpeed()));

		_velocity *= Game.Instance.getRunSpeedFactor();
		if(_velocity > vMax)
			_velocity = vMax;
	}

	//------------------------------------------------------------------------------------------------//
	void FixedUpdate()
	{
		_deltaTime = Time.fixedDeltaTime;

		float velocity = 0;
		
		if (_player == null)
		{
			_player = Game.Instance.getPlayer().transform;
			return;
		}

		_active = Game.Instance.GameState == eGameState.play;
		if(_collided)
		{
			// This is the gap between the bus's -z face and the guard's hand, and speed is five
			// times that gap, so the bus slows as its face nears the hand and reverses past it.
			float dist = transform.position.z - ((BoxCollider)collider).size.z * 0.5f - _guardHand.position.z;
			velocity = dist * 5;
		}
		else if(_active)
		{
			velocity = _velocity;
		}
		else
		{
			velocity = 0;
		}

		rigidbody.velocity = -Vector3.forward * velocity;

		foreach(Transform wheel in _wheels)
		{
			// Each wheel turns velocity × 180 × fixedDeltaTime degrees per step.
			wheel.Rotate(Vector3.right * velocity * 180 * _deltaTime );
		}
	}

	void OnCollisionEnter(Collision collision) 
	{
	}
}
