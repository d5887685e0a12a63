using UnityEngine;

/// <summary>
/// The prefabs and fonts the game loads from the "PrefabsList" resource.
/// </summary>
public class PrefabsList : MonoBehaviour {

	[SerializeField]
	Font _russianFont;
	[SerializeField]
	Font _normalFont;

	[SerializeField]
	GameObject _coin;
	[SerializeField]
	GameObject _coinTest;

	// The player prefabs in eCharacterType order (character1 first).
	[SerializeField]
	GameObject[] _players;

	public Font RussianFont
	{
		get { return _russianFont; }
	}

	public Font NormalFont
	{
		get { return _normalFont; }
	}

	public GameObject getCoin()
	{
		return _coin;
	}

	public GameObject getCoinTest()
	{
		return _coinTest;
	}

	public GameObject getPlayer(eCharacterType type)
	{
		return _players[(int)type - 1];
	}

	public GameObject[] getPlayers()
	{
		return _players;
	}
}
