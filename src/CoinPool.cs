/*
 * Supplies coins to spawners. Init records the spawner's coin container, picks the normal or test
 * coin prefab from configuration, and destroys every object tagged PowerUpCoin. getCoin
 * instantiates a fresh active coin parented to this object on each call, and deActivateCoin
 * destroys the given object.
 */
using UnityEngine;

public class CoinPool : MonoBehaviour {

	[SerializeField]
	int _quantity;
	
	GameObject coinPrefab;
	Transform _coinsParent;

	// Use this for initialization
	void Start () {
		Init();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init()
	{
		_coinsParent = GetComponent<ObjectSpawner>().Coins.transform;

		if(Configuration.Instance.UseCoinsTest)
			coinPrefab = Game.Instance.getPrefabsList().getCoinTest();
		else
			coinPrefab = Game.Instance.getPrefabsList().getCoin();
		
		//...desactivamos las monedas de poder de vida - shoe
		GameObject [] queryList = GameObject.FindGameObjectsWithTag("PowerUpCoin");
		for(int i = 0; i < queryList.Length; i++ )
		{
			Destroy (queryList[i]);
		}
	}

	CoinController createCoin()
	{
		// The coin is created 100 units above the origin, and callers then set its final position.
		GameObject GO = (GameObject) Instantiate( coinPrefab, Vector3.zero + Vector3.up*100, Quaternion.identity);
		CoinController COIN = GO.GetComponent<CoinController>();
		// Setting Active to false clears any magnet flag before getCoin switches the coin back on.
		COIN.Active = false;
		COIN.transform.parent = transform;
		return COIN;
	}

	public GameObject getCoin()
	{
		bool foundOne = true;

		GameObject coin = null;
		if(foundOne)
		{
			CoinController COIN = createCoin();
			COIN.Active = true;
			COIN.gameObject.SetActive(true);
			coin = COIN.gameObject;
		}
		return coin;
	}
	
	public void deActivateCoin(GameObject coin)
	{
		Destroy(coin);
	}	
}
