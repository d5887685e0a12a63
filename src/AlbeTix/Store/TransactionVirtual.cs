namespace AlbeTix.Store
{
	/// <summary>
	/// Virtual transaction buys a quantity of a product paying with a store currency
	/// </summary>
	public class TransactionVirtual
	{
		#region MEMBERS
		/// <summary>
		/// The price of one unit.
		/// </summary>
		float m_amount;
		/// <summary>
		/// The quantity to give.
		/// </summary>
		float m_quantity;
		/// <summary>
		/// The product.
		/// </summary>
		Product m_product;
		/// <summary>
		/// The currency that pays.
		/// </summary>
		Currency m_currency;
		/// <summary>
		/// if this is one time transation the product is bought only when not bought yet
		/// </summary>
		bool m_buyOnce;
		#endregion

		public TransactionVirtual(float amount, float quantity, Product product, Currency currency, bool buyOnce)
		{
			this.amount = amount;
			this.quantity = quantity;
			this.product = product;
			this.currency = currency;
			this.buyOnce = buyOnce;
		}

		#region PROPERTIES
		/// <summary>
		/// Gets or sets the price of one unit.
		/// </summary>
		/// <value>The amount.</value>
		public float amount
		{
			get{return m_amount;}
			set{m_amount = value;}
		}

		/// <summary>
		/// Gets or sets the quantity.
		/// </summary>
		/// <value>The quantity.</value>
		public float quantity
		{
			get{return m_quantity;}
			set{m_quantity = value;}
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
		/// Gets or sets the currency.
		/// </summary>
		/// <value>The currency.</value>
		public Currency currency
		{
			get{return m_currency;}
			set{m_currency = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="AlbeTix.Store.TransactionVirtual"/> buy once.
		/// </summary>
		/// <value><c>true</c> if buy once; otherwise, <c>false</c>.</value>
		public bool buyOnce
		{
			get{return m_buyOnce;}
			set{m_buyOnce = value;}
		}
		#endregion

		/// <summary>
		/// Excecute the transaction in the store: pays amount x quantity and gives the quantity
		/// </summary>
		/// <param name="store">Store.</param>
		/// <param name="callback">Callback.</param>
		public void Excecute(Store store, ExcecuteDelegate callback)
		{
			float total = amount * quantity;
			if (product == null || currency == null || (buyOnce && product.IsBought ()) || !store.Enough (currency, total))
			{
				if (callback != null)
					callback (this, false);
				return;
			}
			store.Take (currency, total);
			store.Give (product, quantity);
			if (callback != null)
				callback (this, true);
		}

		/// <summary>
		/// Excecutes the <see cref="AlbeTix.Store.TransactionVirtual"/>.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		/// <param name="success">If set to <c>true</c> success.</param>
		public delegate void ExcecuteDelegate(TransactionVirtual transaction, bool success);
	}
}
