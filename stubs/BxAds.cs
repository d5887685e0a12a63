// Stand-in for the maker's ads, remote settings and texts SDK (BxAds): a plain replacement so the game's scripts run here; not the SDK.
// No ad, offer wall or daily reward unless a test sets one; texts are their keys ("getfreecoins", the one text
// the scripts format with a value, keeps a {0} slot after its key), properties their defaults.
using System;
using System.Globalization;

public class BxAds
{
	static readonly BxAds s_instance = new BxAds();

	/// <summary>Test-set: a rewarded ad can be shown.</summary>
	public bool RewardedAdAvailable;
	/// <summary>Test-set: the offer wall is there.</summary>
	public bool GetCoinsAvailable;
	/// <summary>Test-set: today's daily reward id ("dia1" to "dia5").</summary>
	public string DailyRewardId;

	/// <summary>Raised when the ad shown on lose has closed.</summary>
	public event Action LoseAdClosed;

	public static BxAds GetInstance() { return s_instance; }

	public string GetApplicationLanguaje() { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
	public string GetLanguageValue(string key) { return key == "getfreecoins" ? key + " {0}" : key; }
	public int GetIntProperty(string key, int defaultValue) { return defaultValue; }
	public bool IsRewardedAdAvailableToShow() { return RewardedAdAvailable; }
	public bool IsGetCoinsAvailable() { return GetCoinsAvailable; }
	public string GetDailyRewardId() { return DailyRewardId; }

	/// <summary>Opens the offer wall, which answers at once with whether it is there.</summary>
	public void GetCoinsPressed(Action<bool> callback) { callback(GetCoinsAvailable); }

	/// <summary>Shows a rewarded ad, which completes at once.</summary>
	public void ShowRewardedAd(Action<bool> callback) { callback(RewardedAdAvailable); }

	/// <summary>Shows nothing and tells at once that the lose ad closed.</summary>
	public void OnLose() { if (LoseAdClosed != null) LoseAdClosed(); }

	/// <summary>Ads would stop after a purchase: nothing to do here.</summary>
	public void OnPurchaseCompleted() { }
}
