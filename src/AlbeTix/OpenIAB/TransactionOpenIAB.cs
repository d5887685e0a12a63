using UnityEngine;
using OnePF;

namespace AlbeTix.OpenIAB
{
    //
    // Transaction In-App Billing
    //
	public class TransactionOpenIAB
    {
        //
        // TRANSACTIONOPENIAB MEMBERS
        //

        #region MEMBERS
		// Members (protected).
        protected float m_stock;
        protected AlbeTix.Store.Product m_product;

        // Members (private).
        private bool m_buyOnce;
        AlbeTix.Store.Store m_store;
        TransactionOpenIAB.ExcecuteDelegate m_callback;        
        #endregion

        //
        // TRANSACTIONOPENIAB INTERFACE
        //

		#region INTERFACE
        //
        // Constructor.
        //
		public TransactionOpenIAB(AlbeTix.Store.Product product, float stock, bool buyOnce)
        {
            // Assignment goes through the properties, so a subclass overriding nothing still sees
            // the same fields the handlers read later.
            this.product = product;
            this.buyOnce = buyOnce;
            this.stock = stock;
        }

        #region PROPERTIES
        /// <summary>Gets or set the stock.</summary>
        public float stock
        {
            get { return m_stock; }
            set { m_stock = value; }
        }

        /// <summary>Gets or set the product.</summary>
        public AlbeTix.Store.Product product
        {
            get { return m_product; }
            set { m_product = value; }
        }

        /// <summary>Whether the product can be only bought once.</summary>
        /// <remarks>
        /// The product will be excecuted only once so far.
        /// </remarks>
        public bool buyOnce
        {
            get { return m_buyOnce; }
            set { m_buyOnce = value; }
        }
        #endregion
		#endregion

        //
        // TRANSACTIONOPENIAB VIRTUALS
        //

        #region VIRTUALS
        /// <summary>Executes the transaction.</summary>
        public virtual void Excecute(AlbeTix.Store.Store store, TransactionOpenIAB.ExcecuteDelegate callback)
        {
            //
            // If product has been bought and we set 'buyOnce' flag, do nothing.
            //
            if (buyOnce && product.IsBought())
            {
                // If buyOnce is true the current product can't be bought.
                if (callback != null) callback(this, false);
                // The early return happens before any event is registered, so a refused buy-once
                // purchase reports false synchronously and leaves no handlers behind.
                return;
            }

            //
            // Check if the product is IAB, then comunicate with Store transaction controller.
            //
            if (product.IsIAP())
            {
                // Save references.
                m_callback = callback;
                // The store is kept for OnPurchaseSucceded, which needs it to deliver the product.
                // When the product is not IAP, nothing is registered and the callback is never
                // called.
                m_store = store;

                // Register events.
                OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
                // All three handlers are added together and every handler removes all three, so
                // whichever event arrives first ends this transaction's interest in the other two.
                OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
                OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;

                // Launch the purchase.
                OnePF.OpenIAB.purchaseProduct(product.id, string.Empty);
            }
        }

        /// <summary>Called when a product is succesfully billed.</summary>
        protected virtual void OnPurchaseSucceded(Purchase purchase)
        {
            // Unregister events.
            OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
            // Handlers are removed before Give runs, so this transaction is not notified again by
            // a later purchase event.
            OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;

            // Resolve the product request and give the customer its product.
            bool success = m_store.Give(product, stock);

            // Call custom callback.
            if (m_callback != null)
            {
                // The references are released only inside this branch, so with a null callback
                // m_store stays held until the next Excecute overwrites it.
                m_callback(this, success);
                m_callback = null;
                m_store = null;
            }
        }

        /// <summary>Called when an in-app purchasing process failed in some way.</summary>
        protected virtual void OnPurchaseFailed(int codError, string message)
        {
            // Unregister events.
            OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;

            // Call custom callback.
            if (m_callback != null)
            {
                // A failed purchase never calls Give; codError and message are not passed on, and
                // the callback only sees false.
                m_callback(this, false);
                m_callback = null;
                m_store = null;
            }
        }

        /// <summary>Called when the current billing system doesn't supports in-app billing.</summary>
        protected virtual void OnBillingNotSupported(string obj)
        {
            // Unregister events.
            OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;

            // Call custom callback.
            if (m_callback != null)
            {
                // The same teardown as a failed purchase: the caller cannot tell an unsupported
                // billing system from a purchase failure.
                m_callback(this, false);
                m_callback = null;
                m_store = null;
            }
        }        
        #endregion

        //
        // DELEGATES
        //

        #region DELEGATES
        public delegate void ExcecuteDelegate(TransactionOpenIAB transaction, bool success);
        #endregion
    }
}
