using UnityEngine;

public class ObjectSpawner : MonoBehaviour {

	// The parent of the spawned coins.
	[SerializeField]
	GameObject _coins;

	public GameObject Coins
	{
		get { return _coins; }
	}
}
