/*
 * Grants a product to a store without charging anything. Excecute first checks the buy-once rule
 * against the product's current stock, then asks the store to Give the configured amount, and
 * reports the result through an optional callback. The callback receives the transaction itself
 * plus a success flag, so one handler can serve several transactions.
 */
using UnityEngine;
using AlbeTix.Store;

namespace AlbeTix.Store
{
	/// <summary>
	/// Free transaction grants a ranonly amount of product to the store
	/// </summary>
	public class TransactionFree
	{
		/// <summary>
		/// The amount.
		/// </summary>
		float m_stock;
		/// <summary>
		/// The product.
		/// </summary>
		Product m_product;
		/// <summary>
		/// if this is one time transation this missbehaivour will buy only the first transaction
		/// </summary>
		bool m_buyOnce;

		public TransactionFree(float stock,Product product,bool buyOnce)
		{
			this.stock = stock;
			this.product = product;
			this.buyOnce = buyOnce;
		}

		/// <summary>
		/// Gets or sets the amount.
		/// </summary>
		/// <value>The amount.</value>
		public float stock
		{
			get{return m_stock;}
			set{m_stock = value;}
		}

		/// <summary>
		/// Gets or sets the product.
		/// </summary>
		/// <value>The product.</value>
		public Product product
		{
			get{return m_product;}
			set{m_product = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="AlbeTix.Store.TransactionFree"/> buy once.
		/// </summary>
		/// <value><c>true</c> if buy once; otherwise, <c>false</c>.</value>
		public bool buyOnce
		{
			get{return m_buyOnce;}
			set{m_buyOnce = value;}
		}

		/// <summary>
		/// Excecute the transaction in the store
		/// </summary>
		/// <param name="store">Store.</param>
		public void Excecute(Store store, ExcecuteDelegate callback)
		{
			// A buy-once grant is refused as soon as the product already has positive stock; false
			// is reported and Give is never called.
			if (buyOnce && product.IsBought ())
			{
				if(callback!=null)
					callback(this,false);
				return;
			}
			// Success depends only on what Store.Give returns; a null callback simply skips the
			// report in every branch.
			if (store.Give (product, this.stock))
			{
				if (callback != null)
					callback (this, true);
			}
			else if(callback != null)
				callback (this, false);
		}

		/// <summary>
		/// Excecutes the <see cref="AlbeTix.Store.TransactionFree"/>.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="success">If set to <c>true</c> success.</param>
		public delegate void ExcecuteDelegate(TransactionFree transaction,bool success);
	}
}
