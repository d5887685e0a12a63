using UnityEngine;
using OnePF;

namespace AlbeTix.OpenIAB
{
    //
    // In-App Billing store: starts billing and queries the products' details.
    //
	public class StoreOpenIAB : MonoBehaviour
    {
        //
        // STOREOPENIAB MEMBERS
        //

        #region MEMBERS
        // Members (constants): the billing store names, in the order of IAPIdProvider.all.
        static readonly string[] STORE_NAMES = { "com.google.play", "appstore", "com.amazon.apps", "com.samsung.apps", "com.yandex.store", "com.nokia.nstore" };

        // Members (private).
        StoreOpenIAB.QueryDetailsDelegate m_queryCallback;
        #endregion

        //
        // STOREOPENIAB INTERFACE
        //

		#region INTERFACE
        /// <summary>Starts billing for the IAP products of the store.</summary>
        public void Initialize(AlbeTix.Store.Store store)
        {
            foreach (AlbeTix.Store.Product product in store.products)
            {
                // IsIAP refreshes the provider's ids.
                if (product.IsIAP())
                {
                    string[] ids = product.iapIdProvider.all;

                    for (int i = 0; i < ids.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(ids[i])) OnePF.OpenIAB.mapSku(product.id, STORE_NAMES[i], ids[i]);
                    }
                }
            }

            OnePF.OpenIAB.init(new Options());
        }

        /// <summary>Queries the details of the products and calls back with those found.</summary>
        public void QueryProductDetails(AlbeTix.Store.Product[] products, StoreOpenIAB.QueryDetailsDelegate callback)
        {
            System.Collections.Generic.List<string> skus = new System.Collections.Generic.List<string>();

            foreach (AlbeTix.Store.Product product in products)
            {
                if (product != null) skus.Add(product.id);
            }

            // Save reference.
            m_queryCallback = callback;

            // Register events.
            OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
            OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;

            // Launch the query.
            OnePF.OpenIAB.queryInventory(skus.ToArray());
        }
		#endregion

        //
        // STOREOPENIAB EVENTS
        //

        #region EVENTS
        /// <summary>Called when the details have been queried.</summary>
        void OnQueryInventorySucceeded(Inventory inventory)
        {
            AnswerQuery(inventory.GetAllAvailableSkus().ToArray());
        }

        /// <summary>Called when the query failed.</summary>
        void OnQueryInventoryFailed(string error)
        {
            AnswerQuery(new SkuDetails[0]);
        }

        void AnswerQuery(SkuDetails[] details)
        {
            // Unregister events.
            OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
            OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;

            // Call custom callback.
            if (m_queryCallback != null)
            {
                StoreOpenIAB.QueryDetailsDelegate callback = m_queryCallback;
                m_queryCallback = null;
                callback(details);
            }
        }
        #endregion

        //
        // DELEGATES
        //

        #region DELEGATES
        public delegate void QueryDetailsDelegate(OnePF.SkuDetails[] details);
        #endregion
    }
}
