/*
 * Checks that Parser and ParseStoreStorage keep data in the cloud. Each test logs a Parser in,
 * writes values and saves, then logs a second, new instance in and reads the values back. Parse
 * calls its callbacks on other threads, so every step that ends in a callback flag is followed by
 * WaitFor before the next step relies on it.
 */
using System.Threading;
using AlbeTix.Parse;
using UnityEngine;
using Xunit;

/// <summary>
/// Cloud storage through Parse, signed in with Facebook.
/// </summary>
public class CloudStorageTests : EngineTest
{
	// Parse answers on other threads: wait until the condition holds.
	static void WaitFor(System.Func<bool> condition)
	{
		// Polls up to 200 times with 10 ms sleeps, about two seconds in all, and stops early once
		// the condition holds. The final assert fails the test if the condition never became true.
		for(int i = 0; i < 200 && !condition(); i++)
			Thread.Sleep(10);
		Assert.True(condition());
	}

	static Parser LogIn(Parser parser)
	{
		bool loggedIn = false;
		parser.Login((storage, result) => loggedIn = result);
		// Both the parser's available flag and the callback result must be true before the parser
		// is handed back. Returning it lets a caller log in and assign in one expression.
		WaitFor(() => parser.available && loggedIn);
		return parser;
	}

	[Fact]
	public void KeyValuesAreSavedAndReadBackByANewParser()
	{
		Harness.Fresh();
		bool? loggedOut = null;
		new Parser().Login((storage, result) => loggedOut = result);
		// The flag is read at once, without WaitFor, so a login with no signed-in user must call
		// back false before Login returns.
		Assert.False(loggedOut);
		FB.TestLogIn("fb-1", "token");
		Parser parser = LogIn(new Parser());
		parser.Set("best", 1200);
		bool saved = false;
		parser.Save((storage, result) => saved = result);
		WaitFor(() => saved);

		Parser again = LogIn(new Parser());
		Assert.Equal(1200, again.GetInt("best", 0));
		// A key that was never saved yields the default passed in, here 7.
		Assert.Equal(7, again.GetInt("missing", 7));
	}

	[Fact]
	public void StoreProductsAndCurrenciesAreKeptInTheCloud()
	{
		Harness.Fresh();
		FB.TestLogIn("fb-2", "token");
		ParseStoreStorage storage = new GameObject("Cloud").AddComponent<ParseStoreStorage>();
		// Kept before the log-in too.
		storage.SetProduct("boards", new System.Collections.Generic.Dictionary<string, string> { { "Stock", "4" } });
		LogIn(storage.parser);
		storage.SetCurrency("coin", new System.Collections.Generic.Dictionary<string, string> { { "Stock", "250" } });
		bool saved = false;
		Assert.True(storage.Save((s, result) => saved = result));
		WaitFor(() => saved);

		ParseStoreStorage other = new GameObject("Cloud2").AddComponent<ParseStoreStorage>();
		other.parser = LogIn(new Parser());
		bool read = false;
		other.Read((s, result) => read = result);
		WaitFor(() => read);
		var stock = new System.Collections.Generic.Dictionary<string, string> { { "Stock", "0" } };
		// The default dictionary only stands in for missing ids; saved products and currencies
		// come back with their own Stock values.
		Assert.Equal("4", other.GetProduct("boards", stock)["Stock"]);
		Assert.Equal("250", other.GetCurrency("coin", stock)["Stock"]);
		Assert.Null(other.GetProduct("keys", stock));
	}
}
