// Stand-in for the Facebook SDK's sign-in (FB): a plain replacement so the game's scripts run here; not the SDK.
// Not logged in unless a test logs in.
using System;

public static class FB
{
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }
	public static string AccessToken { get; private set; }
	public static DateTime AccessTokenExpiresAt { get; private set; }

	// Test-only calls.
	public static void TestLogIn(string userId, string accessToken)
	{
		IsLoggedIn = true;
		UserId = userId;
		AccessToken = accessToken;
		AccessTokenExpiresAt = DateTime.Now.AddHours(1);
	}

	public static void TestLogOut()
	{
		IsLoggedIn = false;
		UserId = null;
		AccessToken = null;
		AccessTokenExpiresAt = DateTime.MinValue;
	}
}
