/*
 * Keeps the in-run HUD up to date. Every frame it copies score, coins, board stock from MyStore,
 * the score multiplier and five power-up timers into text meshes. A best-score label counts down
 * the distance still needed to beat the stored best; once the score passes it, the label's panel
 * hides and a one-time celebration plays. Large numbers are grouped with a separator that depends
 * on the language picked once in Start.
 */
using System;
using UnityEngine;

public class LabelsHud : MonoBehaviour 
{
	[SerializeField] private TextMesh _labelDistance;
	[SerializeField] private TextMesh _labelCoinsCount;
	[SerializeField] private TextMesh _labelBoards;
	[SerializeField] private TextMesh _labelMultiplier;
	[SerializeField] private TextMesh _labelMagnetTimer;
	[SerializeField] private TextMesh _labelBoardTimer;
	[SerializeField] private TextMesh _labelMultiplierTimer;
	[SerializeField] private TextMesh _labelJetPackTimer;
	[SerializeField] private TextMesh _labelShoesTimer;
	[SerializeField] private TextMesh _labelBestScore;
	[SerializeField] private GameObject	prefab;
	
	private Game _game;
	private int _bestScore;
	/// <summary>
	/// Language code cached in Start: es, en, ru or pt.
	/// </summary>
	private string languaje; 
	// Use this for initialization
	void Start () {
		languaje = GetLanguage();
		SetFontToTexts();
		_game = Game.Instance;
		_bestScore = Configuration.Instance.getBestScore();
		// With no stored best (0 or less), the countdown panel is hidden.
		if(_bestScore <= 0)
		{
			_labelBestScore.text = string.Empty;
			_labelBestScore.transform.parent.gameObject.SetActive(false);
		}
		// The panel is also hidden when the score already reaches the best at start. A panel
		// hidden here means the celebration in Update never plays for this HUD.
		if(_bestScore <= _game.getScore())
		{
			_labelBestScore.transform.parent.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Zero is written as "0" because the "#,#" format in GetPointLanguage turns 0 into an
		// empty string.
		if(_game.getScore() > 0)
		{
			_labelDistance.text = GetPointLanguage(_game.getScore());
		}else
		{
			_labelDistance.text = "0";
		}
		
		if(_game.getCoinsCount() > 0)
		{
			_labelCoinsCount.text = GetPointLanguage(_game.getCoinsCount());
		}else
		{
			_labelCoinsCount.text = "0";
		}

		// "n0" gives whole numbers with the current culture's group separators; 4.6 becomes "5".
		_labelMagnetTimer.text = _game.getMagnetTimer().ToString("n0");
		_labelBoardTimer.text = _game.getBoardTimer().ToString("n0");
		_labelMultiplierTimer.text = _game.getScoreMultiplierTimer().ToString("n0");
		_labelJetPackTimer.text = _game.getJetPackTimer().ToString("n0");
		_labelShoesTimer.text = _game.getShoesTimer().ToString("n0");
		
		// The board count comes from the store stock, cast to int before formatting.
		if((int)MyStore.Instance.FindProduct("boards").stock > 0)
		{
			_labelBoards.text = GetPointLanguage((int)MyStore.Instance.FindProduct("boards").stock);
		}else
		{
			_labelBoards.text = "0";
		}
		// A multiplier of 3 shows as "x3".
		_labelMultiplier.text = "x"+_game.getScoreMultiplier().ToString();
		// While the score is at or below the best, the label shows the remaining distance. Best
		// 5000 and score 3200 show 1,800, or 1.800 for es, ru and pt.
		if(_bestScore >= _game.getScore())
		{
			_labelBestScore.text = GetPointLanguage(_bestScore - _game.getScore());
		}else if(_labelBestScore.transform.parent.gameObject.activeSelf)
		{
			// Runs once: the panel is deactivated at the end, so activeSelf is false on later
			// frames. The BestScore animation lives on the distance label's parent.
			_labelDistance.transform.parent.gameObject.animation.Play("BestScore");
			Stars();
			// Two star effects: one now and one 0.3 seconds later.
			Invoke("Stars", 0.3f);
			_labelBestScore.text = string.Empty;
			_labelBestScore.transform.parent.gameObject.SetActive(false);
		}

	}

	private void Stars()
	{
		// The int overload of Random.Range excludes its maximum, so the angle is a whole number
		// from 0 to 358.
		float randomZ = UnityEngine.Random.Range(0,359);
		
		// Spawned 0.7 units left of and 0.2 below the distance label.
		Instantiate(prefab, _labelDistance.transform.position - Vector3.right*0.7f - Vector3.up*0.2f, Quaternion.Euler(0, 0, randomZ));
	}
	
	private void SetFontToTexts()
	{
		// Russian uses its own font and every other language the normal font. Each label gets both
		// the font and that font's material on its renderer.
		if(BxAds.GetInstance().GetApplicationLanguaje()=="ru"){
			_labelDistance.font = Game.Instance.getPrefabsList().RussianFont;
			_labelCoinsCount.font = Game.Instance.getPrefabsList().RussianFont;
			_labelBoards.font = Game.Instance.getPrefabsList().RussianFont;
			_labelMultiplier.font = Game.Instance.getPrefabsList().RussianFont;
			_labelMagnetTimer.font = Game.Instance.getPrefabsList().RussianFont;
			_labelBoardTimer.font = Game.Instance.getPrefabsList().RussianFont;
			_labelMultiplierTimer.font = Game.Instance.getPrefabsList().RussianFont;
			_labelJetPackTimer.font = Game.Instance.getPrefabsList().RussianFont;
			_labelShoesTimer.font = Game.Instance.getPrefabsList().RussianFont;
			_labelBestScore.font = Game.Instance.getPrefabsList().RussianFont;
			
			_labelDistance.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_labelCoinsCount.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_labelBoards.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_labelMultiplier.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_labelBoardTimer.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_labelMultiplierTimer.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_labelJetPackTimer.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_labelShoesTimer.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_labelBestScore.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
			_labelMagnetTimer.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
		}else{
			_labelDistance.font = Game.Instance.getPrefabsList().NormalFont;
			_labelCoinsCount.font = Game.Instance.getPrefabsList().NormalFont;
			_labelBoards.font = Game.Instance.getPrefabsList().NormalFont;
			_labelMultiplier.font = Game.Instance.getPrefabsList().NormalFont;
			_labelBoardTimer.font = Game.Instance.getPrefabsList().NormalFont;
			_labelMultiplierTimer.font = Game.Instance.getPrefabsList().NormalFont;
			_labelJetPackTimer.font = Game.Instance.getPrefabsList().NormalFont;
			_labelShoesTimer.font = Game.Instance.getPrefabsList().NormalFont;
			_labelBestScore.font = Game.Instance.getPrefabsList().NormalFont;
			_labelMagnetTimer.font = Game.Instance.getPrefabsList().NormalFont;
			
			_labelDistance.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_labelCoinsCount.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_labelBoards.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_labelMultiplier.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_labelBoardTimer.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_labelMultiplierTimer.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_labelJetPackTimer.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_labelShoesTimer.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_labelBestScore.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
			_labelMagnetTimer.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
		}
	}
	
	private string GetPointLanguage(int value)
	{
		string stringValue = value.ToString();
		
		if(languaje == "es")
		{
			// "#,#" inserts group separators; es, ru and pt then turn the commas into dots. So
			// 1234567 gives "1,234,567" in en and "1.234.567" in es.
			stringValue = value.ToString("#,#").Replace(",",".");
		}else if(languaje == "en")
		{
			stringValue = value.ToString("#,#");
		}else if(languaje == "ru")
		{
			stringValue = value.ToString("#,#").Replace(",",".");
		}
		else if(languaje == "pt")
		{
			stringValue = value.ToString("#,#").Replace(",",".");
		}else
		{
			stringValue = value.ToString("#,#");
		}
		
		return stringValue;
	}
	
	private string GetLanguage()
	{
		string _languaje;
		// Any code other than es, en, ru or pt falls back to en, so numbers use comma grouping.
		if(BxAds.GetInstance().GetApplicationLanguaje()=="es")
		{
			_languaje = "es";
		}else if(BxAds.GetInstance().GetApplicationLanguaje()=="en")
		{
			_languaje = "en";
		}else if(BxAds.GetInstance().GetApplicationLanguaje()=="ru")
		{
			_languaje = "ru";
		}
		else if(BxAds.GetInstance().GetApplicationLanguaje()=="pt")
		{
			_languaje = "pt";
		}else
		{
			_languaje = "en";
		}
		return _languaje;
	}
}
