using UnityEngine;

/// <summary>
/// Settings and player progress. The screen-flow flags last while the program runs; what must outlive a restart
/// (best score, runs played, chosen character, rating, tutorial, double-coins offer) is kept in PlayerPrefs.
/// </summary>
public class Configuration
{
	static Configuration s_instance = null;
	public static Configuration Instance
	{
		get
		{
			if(s_instance == null)
				s_instance = new Configuration();
			return s_instance;
		}
	}

	eScene _initialGui = eScene.mainmenu;
	eScene _lastGui = eScene.mainmenu;
	bool _openStoreCoinsTab;
	bool _noShareInGameOver;

	// GET - SET //
	/// <summary>
	/// The test build hides the paid offers; this build is not one.
	/// </summary>
	public bool TestVersion { get { return false; } }

	/// <summary>
	/// The pool spawns the test coin instead of the normal one; off in this build.
	/// </summary>
	public bool UseCoinsTest { get { return false; } }

	/// <summary>
	/// The screen the in-game scene opens with.
	/// </summary>
	public eScene InitialGui { get { return _initialGui; } set { _initialGui = value; } }

	/// <summary>
	/// The screen another one was opened from.
	/// </summary>
	public eScene LastGui { get { return _lastGui; } set { _lastGui = value; } }

	/// <summary>
	/// Set by the game over screen's "more coins"; the store opens on its coins tab and clears it.
	/// </summary>
	public bool OpenStoreCoinsTab { get { return _openStoreCoinsTab; } set { _openStoreCoinsTab = value; } }

	public bool NoShareInGameOver { get { return _noShareInGameOver; } set { _noShareInGameOver = value; } }

	public int GuiRateShowedTimes
	{
		get { return PlayerPrefs.GetInt("GuiRateShowedTimes", 0); }
		set { setInt("GuiRateShowedTimes", value); }
	}

	/// <summary>
	/// Groups thousands with "#,#"; for es, ru and pt the comma is turned into a dot, as in
	/// GuiGameOver.GetPointLanguage. Zero gives an empty string.
	/// </summary>
	public string GetPointLanguage(int value)
	{
		string language = BxAds.GetInstance().GetApplicationLanguaje();
		if(language == "es" || language == "ru" || language == "pt")
			return value.ToString("#,#").Replace(",", ".");
		return value.ToString("#,#");
	}

	public int getBestScore()
	{
		return PlayerPrefs.GetInt("BestScore", 0);
	}

	public void setBestScore(int pScore)
	{
		setInt("BestScore", pScore);
	}

	public int getGameRun()
	{
		return PlayerPrefs.GetInt("GameRun", 0);
	}

	public void addGameRun()
	{
		setInt("GameRun", getGameRun() + 1);
	}

	/// <summary>
	/// The chosen character; character1 until one is chosen.
	/// </summary>
	public eCharacterType getCharacterType()
	{
		return (eCharacterType)PlayerPrefs.GetInt("CharacterType", (int)eCharacterType.character1);
	}

	/// <summary>
	/// The player's answer to the rate screen; none until rated.
	/// </summary>
	public ePlayerLikeState getPlayerLikeGame()
	{
		return (ePlayerLikeState)PlayerPrefs.GetInt("PlayerLikeGame", (int)ePlayerLikeState.none);
	}

	public bool getTutorialFinished()
	{
		return PlayerPrefs.GetInt("TutorialFinished", 0) == 1;
	}

	public void setTutorialFinished()
	{
		setInt("TutorialFinished", 1);
	}

	/// <summary>
	/// Whether this run may still offer double coins for a rewarded ad; each new run turns it on.
	/// </summary>
	public bool getShowRewardDoubleCoins()
	{
		return PlayerPrefs.GetInt("ShowRewardDoubleCoins", 0) == 1;
	}

	public void setShowRewardDoubleCoins()
	{
		setInt("ShowRewardDoubleCoins", 1);
	}

	public void resetShowRewardDouleCoins()
	{
		setInt("ShowRewardDoubleCoins", 0);
	}

	/// <summary>
	/// How many runs are played before double coins are offered.
	/// </summary>
	public int getCantRunRewardDoubleCoins()
	{
		return BxAds.GetInstance().GetIntProperty("cantRunRewardDoubleCoins", 3);
	}

	/// <summary>
	/// True while a screen opened with Game.addGui is still open.
	/// </summary>
	public bool getExistOtherGuis()
	{
		return Game.Instance != null && Game.Instance.existOtherGuis();
	}

	void setInt(string pKey, int pValue)
	{
		PlayerPrefs.SetInt(pKey, pValue);
		PlayerPrefs.Save();
	}
}
