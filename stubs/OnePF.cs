// Stand-in for the OpenIAB billing plugin (OnePF): a plain replacement so the game's scripts run here; not the plugin.
// Purchases answer unpaid; a restore restores nothing; a details query answers only SKUs a test listed.
using System;
using System.Collections.Generic;

namespace OnePF
{
	/// <summary>What billing is started with.</summary>
	public class Options
	{
	}

	/// <summary>Billing calls; each answers at once through OpenIABEventManager.</summary>
	public static class OpenIAB
	{
		static bool s_paid;
		static readonly Dictionary<string, SkuDetails> s_details = new Dictionary<string, SkuDetails>();
		static readonly List<string> s_owned = new List<string>();

		/// <summary>Starts billing.</summary>
		public static void init(Options options)
		{
		}

		/// <summary>Maps a SKU to its id in a store.</summary>
		public static void mapSku(string sku, string storeName, string storeSku)
		{
			// The stand-in has one store: SKUs are their own ids.
		}

		/// <summary>Answers the details listed for those SKUs.</summary>
		public static void queryInventory(string[] skus)
		{
			List<SkuDetails> found = new List<SkuDetails>();
			foreach (string sku in skus)
			{
				if (s_details.ContainsKey(sku)) found.Add(s_details[sku]);
			}
			OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(found));
		}

		/// <summary>Buys a SKU: fails as unpaid unless a test made it answer paid.</summary>
		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			if (s_paid) OpenIABEventManager.RaisePurchaseSucceeded(new Purchase());
			else OpenIABEventManager.RaisePurchaseFailed(-1005, "Purchase not paid");
		}

		/// <summary>Restores the SKUs a test listed as owned.</summary>
		public static void restoreTransactions()
		{
			foreach (string sku in s_owned) OpenIABEventManager.RaiseTransactionRestored(sku);
			OpenIABEventManager.RaiseRestoreSucceeded();
		}

		// Test-only calls.
		public static void TestAnswerPaid(bool paid) { s_paid = paid; }
		public static void TestListDetails(params SkuDetails[] details) { foreach (SkuDetails d in details) s_details[d.Sku] = d; }
		public static void TestListOwned(params string[] skus) { s_owned.AddRange(skus); }
		public static void TestReset() { s_paid = false; s_details.Clear(); s_owned.Clear(); }
	}

	/// <summary>Billing answers.</summary>
	public static class OpenIABEventManager
	{
#pragma warning disable 0067 // failures other than an unpaid purchase never happen here
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<string> transactionRestoredEvent;
		public static event Action restoreSucceededEvent;
		public static event Action<string> restoreFailedEvent;
#pragma warning restore 0067

		internal static void RaiseQueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
		internal static void RaisePurchaseSucceeded(Purchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
		internal static void RaisePurchaseFailed(int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
		internal static void RaiseTransactionRestored(string sku) { if (transactionRestoredEvent != null) transactionRestoredEvent(sku); }
		internal static void RaiseRestoreSucceeded() { if (restoreSucceededEvent != null) restoreSucceededEvent(); }
	}

	/// <summary>A paid purchase.</summary>
	public class Purchase
	{
	}

	/// <summary>A SKU's details as the store shows them.</summary>
	public class SkuDetails
	{
		public SkuDetails(string sku, string price) { Sku = sku; Price = price; }
		public string Sku { get; private set; }
		public string Price { get; private set; }
	}

	/// <summary>The details a query found.</summary>
	public class Inventory
	{
		readonly List<SkuDetails> m_details;

		internal Inventory(List<SkuDetails> details) { m_details = details; }

		public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(m_details); }
	}
}
