using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-game controller: the run (state, score, run coins, run speed, power-up timers), the screens opened by
/// name, the restart and the game over, and the rewarded ads.
/// </summary>
public class Game : MonoBehaviour {

	static Game s_instance = null;
	public static Game Instance { get { return s_instance; } }

	[SerializeField] GameObject _player;
	[SerializeField] GuardController _guardController;
	[SerializeField] CoinPool _coinPool;
	[SerializeField] DestelloCoins _destelloCoins;
	[SerializeField] float _baseRunSpeed = 15f;
	[SerializeField] float _maxRunSpeed = 30f;
	[SerializeField] float _runAcceleration = 0.2f;
	[SerializeField] float _jumpHeight = 2f;
	[SerializeField] float _powerUpTime = 10f;

	eGameState _gameState;
	float _runSpeed;
	float _score;
	int _coinsCount;
	float _magnetTimer;
	float _boardTimer;
	float _scoreMultiplierTimer;
	float _jetPackTimer;
	bool _newRecord;
	PrefabsList _prefabsList;
	SoundManager _sounds;
	GameObject _currentGui;
	List<GameObject> _otherGuis = new List<GameObject>();

	// GET - SET //
	public eGameState GameState
	{
		get { return _gameState; }
		// Entering play opens the HUD in place of the screen that was open (the menu, the game over screen, or
		// the tutorial that has just finished).
		set
		{
			if(value == eGameState.play && _gameState != eGameState.play)
				changeGui("GuiHud");
			_gameState = value;
		}
	}

	public GuardController GuardController { get { return _guardController; } }
	public float MaxRunSpeed { get { return _maxRunSpeed; } }

	/// <summary>
	/// The last game over beat the saved best score.
	/// </summary>
	public bool NewRecord { get { return _newRecord; } }

	/// <summary>
	/// The "SoundManager" the loader keeps under Main.
	/// </summary>
	public SoundManager Sounds
	{
		get
		{
			if(_sounds == null)
				_sounds = GameObject.Find("SoundManager").GetComponent<SoundManager>();
			return _sounds;
		}
	}

	//------------------------------------------------------------------------------------------------//
	void Awake()
	{
		s_instance = this;
		_runSpeed = _baseRunSpeed;
		BxAds.GetInstance().LoseAdClosed += OnLoseAdClosed;
	}

	void Start()
	{
		_gameState = eGameState.menu;
		if(Configuration.Instance.OpenStoreCoinsTab || Configuration.Instance.InitialGui == eScene.store)
			changeGui("GuiStore");
		else
			setMainMenu();
	}

	void OnDestroy()
	{
		BxAds.GetInstance().LoseAdClosed -= OnLoseAdClosed;
	}

	void Update()
	{
		if(_gameState != eGameState.play)
			return;

		float deltaTime = Time.deltaTime;
		// The run speed rises toward MaxRunSpeed; the score follows the distance run, times the multiplier.
		_runSpeed = Mathf.Min(_maxRunSpeed, _runSpeed + _runAcceleration * deltaTime);
		_score += _runSpeed * deltaTime * getScoreMultiplier();

		_magnetTimer = Mathf.Max(0, _magnetTimer - deltaTime);
		_boardTimer = Mathf.Max(0, _boardTimer - deltaTime);
		_scoreMultiplierTimer = Mathf.Max(0, _scoreMultiplierTimer - deltaTime);
		_jetPackTimer = Mathf.Max(0, _jetPackTimer - deltaTime);
	}

	//------------------------------------------------------------------------------------------------//
	public GameObject getPlayer()
	{
		return _player;
	}

	public PlayerController getPlayerController()
	{
		return _player.GetComponent<PlayerController>();
	}

	public float getBaseRunSpeed()
	{
		return _baseRunSpeed;
	}

	public float getRunSpeedFactor()
	{
		return _runSpeed / _baseRunSpeed;
	}

	public float getJumpHeight()
	{
		return _jumpHeight;
	}

	public CoinPool getCoinPool()
	{
		return _coinPool;
	}

	/// <summary>
	/// The "PrefabsList" the loader keeps under Main.
	/// </summary>
	public PrefabsList getPrefabsList()
	{
		if(_prefabsList == null)
			_prefabsList = GameObject.Find("PrefabsList").GetComponent<PrefabsList>();
		return _prefabsList;
	}

	public int getScore()
	{
		return (int)_score;
	}

	public int getCoinsCount()
	{
		return _coinsCount;
	}

	public bool getMagnet()
	{
		return _magnetTimer > 0;
	}

	public float getMagnetTimer()
	{
		return _magnetTimer;
	}

	public float getBoardTimer()
	{
		return _boardTimer;
	}

	public float getScoreMultiplierTimer()
	{
		return _scoreMultiplierTimer;
	}

	public float getJetPackTimer()
	{
		return _jetPackTimer;
	}

	public float getShoesTimer()
	{
		return getPlayerController().ShoesTimer;
	}

	/// <summary>
	/// The score counts double while the multiplier power-up runs.
	/// </summary>
	public int getScoreMultiplier()
	{
		return _scoreMultiplierTimer > 0 ? 2 : 1;
	}

	/// <summary>
	/// A coin counts one run coin and shows the sparkle where it was; a power-up starts its timer.
	/// </summary>
	public void setCollectableCollided(ePowerUpType pType, Vector3 pPosition, GameObject pCollectable)
	{
		switch(pType)
		{
		case ePowerUpType.coin:
			_coinsCount++;
			_destelloCoins.transform.position = pPosition;
			_destelloCoins.Init();
			_destelloCoins.Reset();
			break;
		case ePowerUpType.magnet:
			_magnetTimer = _powerUpTime;
			break;
		case ePowerUpType.shoes:
			getPlayerController().ShoesTimer = _powerUpTime;
			break;
		case ePowerUpType.jetpack:
			_jetPackTimer = _powerUpTime;
			break;
		case ePowerUpType.scoremultiplier:
			_scoreMultiplierTimer = _powerUpTime;
			break;
		case ePowerUpType.board:
			_boardTimer = _powerUpTime;
			break;
		}
	}

	//------------------------------------------------------------------------------------------------//
	/// <summary>
	/// Closes the current screen and opens the prefab of that name.
	/// </summary>
	public void changeGui(string pName)
	{
		if(_currentGui != null)
			Destroy(_currentGui);
		_currentGui = (GameObject)Instantiate(Resources.Load(pName));
	}

	/// <summary>
	/// Opens the prefab of that name over the current screen.
	/// </summary>
	public GameObject addGui(string pName)
	{
		GameObject gui = (GameObject)Instantiate(Resources.Load(pName));
		_otherGuis.Add(gui);
		return gui;
	}

	public bool existOtherGuis()
	{
		_otherGuis.RemoveAll(gui => gui == null);
		return _otherGuis.Count > 0;
	}

	public void setMainMenu()
	{
		changeGui("GuiMainMenu");
	}

	public void setCharacterSelection()
	{
		changeGui("GuiCharacterSelection");
	}

	public void setBoardSelection()
	{
		changeGui("GuiBoardSelection");
	}

	/// <summary>
	/// Starts a new run: the tutorial until it has been finished once, else play.
	/// </summary>
	public void setRestart()
	{
		_score = 0;
		_coinsCount = 0;
		_runSpeed = _baseRunSpeed;
		_magnetTimer = 0;
		_boardTimer = 0;
		_scoreMultiplierTimer = 0;
		_jetPackTimer = 0;
		getPlayerController().ShoesTimer = 0;
		_newRecord = false;
		Configuration.Instance.addGameRun();
		Configuration.Instance.setShowRewardDoubleCoins();

		if(Configuration.Instance.getTutorialFinished())
		{
			GameState = eGameState.play;
		}
		else
		{
			GameState = eGameState.tutorial;
			changeGui("GuiTutorial");
		}
	}

	public void setTutorialNextState(eTutorialState pState)
	{
		if(_currentGui != null && _currentGui.GetComponent<GuiTutorial>() != null)
			_currentGui.GetComponent<GuiTutorial>().NextState(pState);
	}

	/// <summary>
	/// Ends the run: its coins go to the store, a better score is kept as the best, and the game over
	/// screen opens.
	/// </summary>
	public void setGameOver()
	{
		_gameState = eGameState.gameover;
		_newRecord = getScore() > Configuration.Instance.getBestScore();
		if(_newRecord)
			Configuration.Instance.setBestScore(getScore());
		giveRunCoins();
		changeGui("GuiGameOver");
	}

	void giveRunCoins()
	{
		MyStore.Instance.Give(MyStore.Instance.FindCoin(), _coinsCount);
		MyStore.Instance.Save();
	}

	/// <summary>
	/// Shows a rewarded ad; once rewarded, "GuiFreeCoins" opens the free coins reward and "setGameOver" gives
	/// the run's coins once more and shows the game over screen again.
	/// </summary>
	public void ShowRewardedAd(string pKey)
	{
		BxAds.GetInstance().ShowRewardedAd((bool rewarded) => {
			if(!rewarded)
				return;
			if(pKey == "GuiFreeCoins")
			{
				GuiFreeCoins reward = addGui("GuiFreeCoins").GetComponent<GuiFreeCoins>();
				reward.RewardCoinsQuantity = BxAds.GetInstance().GetIntProperty("freecoins", Mathf.FloorToInt(Common.cFreeCoinsVideo));
			}
			else if(pKey == "setGameOver")
			{
				giveRunCoins();
				changeGui("GuiGameOver");
			}
		});
	}

	public void LoadSceneIngame()
	{
		Application.LoadLevel("SceneIngame");
	}

	/// <summary>
	/// The lose ad has closed: the game over screen shows its buttons.
	/// </summary>
	void OnLoseAdClosed()
	{
		if(_currentGui != null && _currentGui.GetComponent<GuiGameOver>() != null)
			_currentGui.GetComponent<GuiGameOver>().ShowButtons();
	}
}
